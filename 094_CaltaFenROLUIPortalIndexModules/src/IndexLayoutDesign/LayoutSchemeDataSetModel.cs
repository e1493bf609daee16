/*
 * Serves the layout scheme list as a data set. GetScriptObjects reads all schemes and yields one
 * item per scheme, with the title as HTML and the id as name, followed by a success marker.
 */
using System.Collections.Generic;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    [ModelAttribute]
    public class LayoutSchemeDataSetModel : WebDataSet
    {
        public LayoutSchemeDataSetModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        /// <summary>
        /// This is an iterator, so the controller is called only when the caller starts
        /// enumerating, and again on each new enumeration.
        /// </summary>
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            List<CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme> schemeList = controller.GetAllLayoutScheme();
            foreach (CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme scheme in schemeList)
            {
                WebListItem item = new WebListItem();
                item.Html = scheme.Title;
                item.Name = scheme.ID.ToString();
                yield return item;
            }
            // The success marker follows the items even when there are no schemes.
            yield return DataItem.ON_SUCCESS;
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
        }
    }
}
