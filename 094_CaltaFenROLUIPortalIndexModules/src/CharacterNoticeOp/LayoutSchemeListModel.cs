/*
 * Fills a scheme picker with every layout scheme plus an all-schemes entry, and on selection
 * broadcasts the chosen scheme id as a LayoutSchemeSelectedMsg, which WaitSelectLeftListModel
 * listens for to reload its window list.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.PortalIndexModules.Controller;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.PortalIndexModules.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.DifferencesMarking;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    [ModelAttribute]
    public class LayoutSchemeListModel : WebList
    {
        /// <summary>
        /// 初始化 LayoutSchemeListModel 类的新实例.
        /// </summary>
        /// <param name="name">字符串类型的模型名称</param>
        /// <param name="scope">模型的作用域</param>
        public LayoutSchemeListModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// 处理页面的加载逻辑.
        /// </summary>
        /// <param name="context">Http 请求的上下文</param>
        public override void OnLoad(HttpContext context)
        {
            // The list is built and preset only on the first load; postbacks leave the items and
            // selection as they are.
            if (!base.IsPostBack)
            {
                IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                //获取所有首页方案
                List<CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme> layoutSchemeList = controller.GetAllLayoutScheme();
                List<WebListItem> allItems = new List<WebListItem>();
                // Key "0" stands for all schemes, and WaitSelectLeftListModel treats scheme id 0
                // as that case; real schemes follow in the order GetAllLayoutScheme returns them.
                allItems.Add(new WebListItem("0", "所有首页方案"));

                for (int i = 0; i < layoutSchemeList.Count; i++)
                {
                    allItems.Add(new WebListItem(layoutSchemeList[i].ID.ToString(), layoutSchemeList[i].Title));
                }

                base.Provider.Items = allItems.ToArray();
                // Preselects the all-schemes entry.
                base.Provider.SelectedKeys = new string[1] { "0" };
            }
        }

        //通过选择方案，信使选中的记录id
        public void Select()
        {
            // With nothing selected no message is sent; otherwise only the first selected item
            // counts, and its Name is converted to the scheme id, so choosing the all-schemes
            // entry sends 0.
            if (base.Provider.SelectedItems.Length > 0)
            {
                WebListItem item = base.Provider.SelectedItems[0];
                LayoutSchemeSelectedMsg layoutMsg = new LayoutSchemeSelectedMsg(Convert.ToInt32(item.Name));

                SendMessage(layoutMsg);
            }
        }
    }
}
