/*
 * Supplies the module types as client script data. Each XmlNode returned by GetAllModuleType
 * becomes a WebListItem: its "text" attribute becomes Html, "id" becomes Name and "editsrc"
 * becomes Tag. The items are followed by a DataItem.ON_SUCCESS marker, and a null or empty list
 * yields only that marker.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.Html.ScriptObjects;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Binding;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Operations;
using System.Web;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using System.Xml;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    [Model]
    public class WindowTypeDataSetModel : WebDataSet
    {
        public WindowTypeDataSetModel(string name, Model.Model.ScopeCode scope)
            : base(name, scope)
        {
        }

        

       
        /// <summary>
        /// This is an iterator, so the controller is queried only when the result is enumerated.
        /// </summary>
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            LayoutTypeController controller = new LayoutTypeController();

            List<XmlNode> list = controller.GetAllModuleType();


            if (list != null && list.Count > 0)
            {
                foreach (XmlNode item in list)
                {
                    // A node that lacks any of the three attributes gets null from the Attributes
                    // indexer, and reading .Value then throws NullReferenceException.
                    WebListItem listitem = new WebListItem {Html = item.Attributes["text"].Value,  Name = item.Attributes["id"].Value, Tag = item.Attributes["editsrc"].Value};

                    yield return listitem;
                }
            
                yield return DataItem.ON_SUCCESS;

            }
            else  yield return DataItem.ON_SUCCESS;

         
        }


        public override void OnLoad(HttpContext context)
        {

        }
    }
}
