/*
 * Plugin form editor for attachments that exposes a single read-only file index.
 */
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Plugin;


namespace CaltaFen.ROL.UI.DataInput.Plugin {
    public interface IAttachmentsFormEditor : IPFSFormEditor, IPluginModel { 

        int FileIndex { get; }

    }
}
