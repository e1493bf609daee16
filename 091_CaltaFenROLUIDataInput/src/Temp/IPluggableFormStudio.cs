/*
 * Studio contract for the Temp parts. It offers three toolbars (title, main and form) alongside
 * services, the entity and form selectors, the current editor and the info viewer.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public interface IPluggableFormStudio
    {
        IPFSServices Services { get; }

        IEntitySelector EntitySelector { get; }

        IPFSToolBar TitleToolBar { get; }

        IPFSToolBar MainToolBar { get; }

        IPFSToolBar FormToolBar { get; }

        IFormSelector FormSelector { get; }

        IPFSFormEditor CurFormEditor { get; }

        IInformationViewer InfoViewer { get; }
    }
}
