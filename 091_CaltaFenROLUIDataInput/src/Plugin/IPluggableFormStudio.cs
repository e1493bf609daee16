/*
 * Entry point a studio hands to plugins. It bundles services, the entity selector, the toolbar,
 * the form selector, the current form editor and the information viewer as read-only properties.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    public interface IPluggableFormStudio : IStudio
    {
        IPFSServices Services { get; }

        IEntitySelector EntitySelector { get; }

        IPFSToolBar ToolBar { get; }

        IFormSelector FormSelector { get; }

        IPFSFormEditor CurFormEditor { get; }

        IInformationViewer InfoViewer { get; }

    }
}
