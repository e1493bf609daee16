/*
 * Produces the list of layout types read from the LayoutType config file. Each child node becomes
 * a WebListItem whose Name is its "id" attribute and whose Html and ToolTip are both its "value"
 * attribute. Items come in file order, followed by ON_SUCCESS. OnLoad does nothing.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    [ModelAttribute]
    public class LayoutTypeDataSetModel : WebDataSet
    {
        public LayoutTypeDataSetModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope) : base(name, scope) { }
        #region IWebDataSetProvider 成员

        public override IEnumerable<CaltaFen.ROL.UI.Model.ResultData> GetScriptObjects()
        {
            // The file is read again on each enumeration, and items are produced lazily as the
            // caller iterates.
            LayoutTypeController controller = new LayoutTypeController();
            List<System.Xml.XmlNode> layoutType = controller.GetAllLayoutType();
            // With no child nodes only ON_SUCCESS is produced.
            if (layoutType.Count > 0)
            {
                for (int i = 0; i < layoutType.Count; i++)
                {
                    WebListItem item = new WebListItem();
                    item.Name = layoutType[i].Attributes["id"].Value;
                    item.Html = layoutType[i].Attributes["value"].Value;
                    item.ToolTip = layoutType[i].Attributes["value"].Value;
                    yield return item;
                }
            }
            yield return CaltaFen.ROL.UI.Controls.Data.DataItem.ON_SUCCESS;
        }
        #endregion
        public override void OnLoad(System.Web.HttpContext context)
        {
        }
    }
}
