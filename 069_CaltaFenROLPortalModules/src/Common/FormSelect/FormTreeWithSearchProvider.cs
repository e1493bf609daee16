/*
 * Provider that holds the picker page's state: the URL settings, the JSON form list filled on
 * first load, and the CloseWindow flag that Command sets.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.MultiChoiceTree;
using CaltaFen.ROL.UI.MultiChoiceTree.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    public class FormTreeWithSearchProvider : WebFromProvider, IFormTreeWithSearchFormProvider
    {
        public int TaskId { get; set; }
        public string InitFormGuid { get; set; }
        public string FormInfos { get; set; }
        public bool CloseWindow { get; set; }
        public bool IsMultipleChoice { get; set; }
        public string Prefix { get; set; }
        public string TreeQueryStr { get; set; }
    }
}
