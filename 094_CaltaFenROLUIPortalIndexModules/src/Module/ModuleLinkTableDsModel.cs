/*
 * Turns the navigation list a form stores in the provider Tag into one page of table rows with
 * move buttons. The form puts the list under "ItemValue" and a two-entry array under
 * "ModuleParam", then sets the "ModuleDsLoadTimes" user-state flag to 0. GetScriptObjects renders
 * only while that flag is 0 and sets it to 2 afterwards. Until the form reloads the data, a
 * repeated call yields nothing but the success marker.
 */
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    [Model]
    public class ModuleLinkTableDsModel : WebPageDataSet
    {
        private const int PageSize = 6;
        public ModuleLinkTableDsModel(string name, ScopeCode scope)
            : base(name, scope)
        {

        }
        /// 其它参数；图片路径 和 党组织运控标识
        public string OtherParams
        {
            get;
            set;
        }


        /// 页面加载完之后，进行的数据表格的数据呈现
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // Both conditions are needed: without a Tag there is nothing to page, and a flag other
            // than 0 means the current list was already rendered.
            if (Provider.Tag != null && Convert.ToInt32(Domain.UserState["ModuleDsLoadTimes"]) == 0)
            {
                IDictionary<string, object> dictionaryValue = (IDictionary<string, object>)Provider.Tag;
                IList moduleItems = (IList)dictionaryValue["ItemValue"];

                int pageIndex = this.PageIndex;
                // The page count is a ceiling division: 13 items give 13 / 6 = 2 with remainder 1,
                // so 3 pages, while 0 items give 0 pages.
                int pageCount = moduleItems.Count / PageSize;
                if (moduleItems.Count % PageSize != 0) pageCount++;

                yield return new PageCount(pageCount);

                int startPos = (PageSize * pageIndex);
                IList otherParams = (IList)dictionaryValue["ModuleParam"];

                // The loop stops at the page end or the list end, whichever comes first; on page
                // index 2 of 13 items only i = 12 runs.
                for (int i = startPos; i < startPos + PageSize && i < moduleItems.Count; i++)
                {
                    var moduleId = Convert.ToString(i + 1);//模块ID，在Session中存储的下标为规定的键
                    var navModuleConfig = (NavigationModel)moduleItems[i];
                    var imgUp = "<span class='querymodal_tablespan'><img src='" + otherParams[0] + "images/icon-shangyi.gif'   class='querymodal_tableimg' onclick=\"$.m('" + otherParams[1] + "').MoveModuleUp(" + moduleId + ",this);\" gid='" + moduleId + "' ></span>";
                    var imgDown = "<span class='querymodal_tablespan' ><img src='" + otherParams[0] + "images/icon-xiayi.gif'   class='querymodal_tableimg' onclick=\"$.m('" + otherParams[1] + "').MoveModuleDown(" + moduleId + ",this);\"  gid='" + moduleId + "'></span>";
                    var imgNull = "<span class='querymodal_tablespan'>---</span>";

                    var item = new ModuleItemM();
                    item.Gid = moduleId;
                    item.title = navModuleConfig.NavName;

                    if (i == startPos)
                    {
                        imgUp = imgNull;
                    }
                    if (i == startPos + PageSize - 1 || i == moduleItems.Count - 1)
                    {
                        imgDown = imgNull;
                    }

                    item.imgup = imgUp;
                    item.imgdown = imgDown;
                    item.description = navModuleConfig.NavDesc;

                    yield return item;
                }
                Domain.UserState["ModuleDsLoadTimes"] = 2;
            }
            yield return DataItem.ON_SUCCESS;
        }


        public override void OnLoad(HttpContext context)
        {

        }
    }
}
