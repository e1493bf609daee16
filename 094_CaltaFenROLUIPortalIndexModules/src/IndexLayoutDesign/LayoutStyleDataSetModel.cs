/*
 * Serves the layout style options as a data set. It reads style nodes through LayoutTypeController
 * and yields each node's id as the item name and its value as both the HTML and the tooltip, then
 * a success marker.
 */
using System.Collections.Generic;
using System.Xml;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    [ModelAttribute]
    public class LayoutStyleDataSetModel : WebDataSet
    {
        public LayoutStyleDataSetModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            LayoutTypeController controller = new LayoutTypeController();

            List<XmlNode> layoutType = controller.GetAllLayoutStyle();
            if (layoutType.Count > 0)
            {
                for (int i = 0; i < layoutType.Count; i++)
                {
                    WebListItem item = new WebListItem();
                    // Each node needs "id" and "value" attributes; a missing one yields null, and
                    // reading .Value then throws NullReferenceException.
                    item.Name = layoutType[i].Attributes["id"].Value;
                    item.Html = layoutType[i].Attributes["value"].Value;
                    item.ToolTip = layoutType[i].Attributes["value"].Value;
                    yield return item;
                }
            }
            // The success marker is yielded even when no style nodes exist.
            yield return DataItem.ON_SUCCESS;
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
        }
    }
}
