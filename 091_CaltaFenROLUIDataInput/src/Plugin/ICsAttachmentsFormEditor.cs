/*
 * Plugin attachment editor whose read-only FileIndex is an array of indexes.
 */
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Plugin;


namespace CaltaFen.ROL.UI.DataInput.Plugin {
    public interface ICsAttachmentsFormEditor : IPFSFormEditor, IPluginModel { 

        int[] FileIndex { get; }

    }
}
