using CaltaFen.ROL.UI.Plugin;

namespace CaltaFen.ROL.UI.DataInput.Plugin {

    /// <summary>
    /// Form editor of document and analysis forms (DocumentEditorBase, AnalysisFormEditorBase, the
    /// client's FormAnalysisEditorCtrl): a form editor plugin with no grid cells of its own.
    /// </summary>
    public interface IDocumentFormEditor : IPFSFormEditor, IPluginModel {
    }
}
