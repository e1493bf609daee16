/*
 * Declares a presenter for the detail query view, with fields for the view and a CttSIHandler.
 */
using CaltaFen.ROL.Client.CFS;
using CaltaFen.ROL.Client.CFS.Presentation.View;
using CaltaFen.ROL.Client.CFS.Task.Task;

namespace CaltaFen.ROL.Client.CFS.Presentation.Presenter
{
    public class DetailQueryPresenter
    {
        private IDetailQueryView detailQueryView;
        private CttSIHandler cttsiHandler;

        public DetailQueryPresenter(IDetailQueryView aView)
        {
        }
    }
}
