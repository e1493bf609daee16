/*
 * Builds the tab strip above the data input tree and reports tab changes as
 * DataInputTreeTabChangeMsg. On the first request it always offers the unit tree tab and adds the
 * form tree tab when DataOptions.ShowFormTree is set. With both tabs it selects the first; with
 * one it asks listeners to hide the strip. Each click sends the selected index.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 数据填报中树列表上面的选项卡（右侧树列表，有双层级时选择表单树和树形结构）.
    /// </summary>
    [Model]
    public class TreeTabModel : WebTab, IWebTab, IClick
    {
        public TreeTabModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                List<WebTabItem> webTabItemList = new List<WebTabItem>();
                webTabItemList.Add(new WebTabItem("单位树形结构", "树形结构", true));
                if (DataOptions.ShowFormTree)
                {
                    webTabItemList.Add(new WebTabItem("表单树形结构", "填报内容", true));
                }
                // With ShowFormTree off the list holds one item, so no items are assigned and a
                // HiddenTab message is sent instead.
                if (webTabItemList.Count > 1)
                {
                    Provider.Items = webTabItemList.ToArray();
                    Provider.SelectedIndex = 0;
                }
                else
                {
                    DataInputTreeTabChangeMsg msg = new DataInputTreeTabChangeMsg();
                    msg.HiddenTab = true;
                    this.SendMessage(msg);
                }
            }
            // Subscribed on every load, postbacks included, not only when the items are built.
            this.OnClick += new EventHandler<WebTabEventArgs>(TreeTab_OnClick);
        }

        private void TreeTab_OnClick(object sender, WebTabEventArgs e)
        {
            DataInputTreeTabChangeMsg msg = new DataInputTreeTabChangeMsg();
            msg.TabIndex = Provider.SelectedIndex;
            SendMessage(msg);
        }
    }
}
