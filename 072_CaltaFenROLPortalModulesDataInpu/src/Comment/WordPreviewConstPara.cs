/*
 * Holds internal string constants: eight item names whose values repeat their own identifiers, two
 * model names, and one bracketed domain string.
 */
namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment
{
    internal class WordPreviewConstPara
    {
        internal const string ItemName_SaveCopy = "ItemName_SaveCopy";
        internal const string ItemName_EditCopy = "ItemName_EditCopy";
        internal const string ItemName_DelCopy = "ItemName_DelCopy";
        internal const string ItemName_Export = "ItemName_Export";
        internal const string ItemName_Close = "ItemName_Close";
        internal const string ItemName_EditConfirm = "ItemName_EditConfirm";
        internal const string ItemName_EditCancel = "ItemName_EditCancel";
        internal const string ItemName_Print = "ItemName_Print";
        /// <summary>
        /// These two values differ from their identifiers, ending in Model rather than Name.
        /// </summary>
        internal const string WordPreviewModelName = "WordPreviewModel";
        internal const string WordPreviewToolbarName = "WordPreviewToolbarModel";
        /// <summary>
        /// Only this value wraps its text in square brackets and single quotes.
        /// </summary>
        internal const string WordPreviewDomain = "['WordPreview']";
    }
}
