/*
 * Supplies the paged rows for the module preview table and declares the row and table types it
 * uses. ModuleTableDsModel reads the list and the style-path and model-name pair that a set-form
 * model stores in its provider Tag. It emits the page count first and then up to six ModuleItemM
 * rows, each holding a title, a description and HTML for move-up and move-down buttons. Rendering
 * happens once per reload: the shared "ModuleDsLoadTimes" flag must be 0 on entry and is set to 2
 * on exit.
 */
using CaltaFen.ROL.UI.Controls;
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
    public class ModuleTableDsModel : WebPageDataSet
    {
        private const int PageSize = 6;

        public ModuleTableDsModel(string name, ScopeCode scope)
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
            if (Provider.Tag != null && Convert.ToInt32(Domain.UserState["ModuleDsLoadTimes"]) == 0)
            {
                IDictionary<string, object> dictionaryValue = (IDictionary<string, object>)Provider.Tag;
                IList moduleItems = (IList)dictionaryValue["ItemValue"];

                int pageIndex = PageIndex;
                int pageCount = moduleItems.Count / PageSize;
                if (moduleItems.Count % PageSize != 0) pageCount++;

                yield return new PageCount(pageCount);

                // startPos is the zero-based index of the first row on the current page, so page
                // index 1 starts at item 6.
                int startPos = (PageSize * pageIndex);
                IList otherParams = (IList)dictionaryValue["ModuleParam"];

                for (int i = startPos; i < startPos + PageSize && i < moduleItems.Count; i++)
                {
                    // The 1-based list position doubles as the row id; the set forms subtract 1
                    // from it to index their session list in move, delete and edit commands.
                    var moduleId = Convert.ToString(i + 1);//模块ID，在Session中存储的下标为规定的键
                    var navModuleConfig = (NavigationModel)moduleItems[i];
                    // otherParams[0] is the style path put in front of the image file, and
                    // otherParams[1] is the model name the client script passes to $.m, in the
                    // order LoadNavModuleList adds them.
                    var imgUp = "<span class='querymodal_tablespan'><img src='" + otherParams[0] + "images/icon-shangyi.gif'   class='querymodal_tableimg' onclick=\"$.m('" + otherParams[1] + "').MoveModuleUp(" + moduleId + ",this);\" gid='" + moduleId + "' ></span>";
                    var imgDown = "<span class='querymodal_tablespan' ><img src='" + otherParams[0] + "images/icon-xiayi.gif'   class='querymodal_tableimg' onclick=\"$.m('" + otherParams[1] + "').MoveModuleDown(" + moduleId + ",this);\"  gid='" + moduleId + "'></span>";
                    var imgNull = "<span class='querymodal_tablespan'>---</span>";

                    var item = new ModuleItemM();
                    item.Gid = moduleId;
                    item.title = navModuleConfig.NavName;

                    // The first row of each page gets a "---" placeholder instead of a move-up
                    // button, and the row in the page's last slot or at the list's end gets one
                    // instead of move-down; with 13 items, row 13 alone on page 3 shows neither.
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
            // The success marker is yielded in every case, including when rendering was skipped.
            yield return DataItem.ON_SUCCESS;
        }


        public override void OnLoad(HttpContext context)
        {

        }
    }

    [Model]
    public class ModuleItemM : WebTableItem
    {
        public ModuleItemM()
        {
        }

        public ModuleItemM(string title, string description)
        {
            this.description = description;
            this.title = title;
        }

        public string title
        {
            get;
            set;
        }

        public string imgup
        {
            get;
            set;
        }

        public string imgdown
        {
            get;
            set;
        }

        public string description { get; set; }
    }

    [Model]
    public class ModuleTableModel : WebTable
    {
        public ModuleTableModel(string name, ScopeCode scope)
            : base(name, scope)
        {

        }

        public override void OnLoad(HttpContext context)
        {

        }
    }
}
