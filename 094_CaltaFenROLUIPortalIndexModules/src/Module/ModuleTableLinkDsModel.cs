/*
 * Pages the link entries for the list table. It reads the items and the [style path, model name]
 * parameters from Provider.Tag and yields a PageCount first, then one row per entry on the current
 * page, then ON_SUCCESS. Rows are produced only while UserState["linkModuleDsLoadTimes"] is 0.
 * That flag is then set to 2, so later loads yield only ON_SUCCESS until LoadLinkModuleList resets
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;


namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    [Model]
    public class ModuleTableLinkDsModel : WebPageDataSet
    {
        public ModuleTableLinkDsModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        private const int PageSize = 6;

        public string OtherParams { get; set; }

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            if (this.Provider.Tag != null && Convert.ToInt32(this.Domain.UserState["linkModuleDsLoadTimes"]) == 0)
            {
                IDictionary<string, object> dictionaryValue = (IDictionary<string, object>)this.Provider.Tag;
                IList moduleItems = (IList)dictionaryValue["ItemValue"];
                int pageIndex = this.PageIndex;
                // Rounds up. For example, 13 items give 13/6 = 2 pages plus 1 for the remainder,
                // so 3 pages; 0 items give 0 pages.
                int pageCount = moduleItems.Count / PageSize;
                if (moduleItems.Count % PageSize != 0)
                {
                    pageCount++;
                }
                yield return new PageCount(pageCount);
                // PageIndex is zero-based, so page 1 starts at item 6.
                int startPos = PageSize * pageIndex;
                IList otherParams = (IList)dictionaryValue["ModuleParam"];
                for (int i = startPos; i < (startPos + PageSize) && i < moduleItems.Count; i++)
                {
                    // Gid is the 1-based position in the whole list, not within the page, so
                    // commands from any page address the right entry.
                    string moduleId = Convert.ToString(i + 1);
                    LinkModel navModuleConfig = (LinkModel)moduleItems[i];
                    string imgUp = @"<span class='querymodal_tablespan'><img src='" + otherParams[0] + @"images/icon-shangyi.gif'   class='querymodal_tableimg' onclick=""$.m('" + otherParams[1] + @"').MoveModuleUp(" + moduleId + @",this);"" gid='" + moduleId + "' ></span>";
                    string imgDown = @"<span class='querymodal_tablespan' ><img src='" + otherParams[0] + @"images/icon-xiayi.gif'   class='querymodal_tableimg' onclick=""$.m('" + otherParams[1] + @"').MoveModuleDown(" + moduleId + @",this);""  gid='" + moduleId + "'></span>";
                    string imgNull = @"<span class='querymodal_tablespan'>---</span>";
                    ModuleItemM item = new ModuleItemM();
                    item.Gid = moduleId;
                    item.title = HttpUtility.HtmlEncode(navModuleConfig.LinkName);
                    // The first row of a page has no up arrow. The last row of a page, or the last
                    // item overall, has no down arrow. Example: 8 items on page 1 give Gids 7 and
                    // 8, where 7 has no up arrow and 8 has no down arrow.
                    if (i == startPos)
                    {
                        imgUp = imgNull;
                    }
                    if (i == (startPos + PageSize - 1) || i == moduleItems.Count - 1)
                    {
                        imgDown = imgNull;
                    }
                    item.imgup = imgUp;
                    item.imgdown = imgDown;
                    // The name and description are HTML-encoded before being placed in the row.
                    item.description = HttpUtility.HtmlEncode(navModuleConfig.LinkDesc);
                    yield return item;
                }
                this.Domain.UserState["linkModuleDsLoadTimes"] = 2;
            }

            yield return DataItem.ON_SUCCESS;
        }
        public override void OnLoad(HttpContext context)
        {
        }

    }
}
