/*
 * Information viewer model with one parameterless Command operation.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.InformationViewer {
    [ModelAttribute]
    public interface IInformationViewer {
        void Command(); 
    }
}
