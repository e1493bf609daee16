using System;
using CaltaFen.ROL.UI.Model;
using com.miletra.grid;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// A web grid form with the plain grid provider.
    /// </summary>
    public class GridForm : GridForm<IGridProvider>
    {
        public GridForm()
        {
        }

        public GridForm(GridHtmlConvertor.ModeCode mode)
            : base(mode)
        {
        }

        public GridForm(String name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
