/*
 * Supplies the page-picker tree. TabTreeDSModel answers each request with the tree nodes for one
 * level, chosen by ParentId. TabTreeModel sets up the tree control so that the synthetic RootTab
 * node starts unfolded and nothing is selected. Tab data comes from PortalResourceManager, and
 * each node's HasChildren flag is worked out by asking for that tab's children.
 * FileUploadOverModel adds no behaviour of its own to WebFileUpload.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;
using Portal;
using Tab = Portal.PortalDefinition.Tab;
using Portal.API.Authority;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// tabparameter项配置树
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelAttribute]
    public class TabTreeDSModel : WebTreeDataSet
    {
        #region override

        public override void OnLoad(HttpContext context)
        {

        }

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // An empty ParentId returns only the synthetic RootTab node, flagged as having
            // children so that it can be expanded.
            if (string.IsNullOrEmpty(ParentId))
            {
                TreeItem rootTabTreeItem = new TreeItem
                {
                    Key = "RootTab",
                    HasChildren = true,
                    Title = string.Format("全部系统页面", new object[0])
                };
                yield return rootTabTreeItem;
            }
            else if (ParentId == "RootTab")
            {
                //根
                IEnumerator tabEnumrator = PortalResourceManager.GenerateInstance(AppUtils.CurrentContext).GetRootTabs().GetEnumerator();
                // Each root tab becomes a node keyed by its reference. HasChildren costs one extra
                // GetChildTabs lookup per tab.
                while (tabEnumrator.MoveNext())
                {
                    Tab tab = (Tab)tabEnumrator.Current;
                    // The tooltip is HTML with three div lines: the page code, the page title and
                    // the number of modules on the tab.
                    TreeItem rootTreeItem = new TreeItem
                    {
                        Key = tab.reference,
                        HasChildren = (PortalResourceManager.GenerateInstance(AppUtils.CurrentContext).GetChildTabs(tab.reference).Count > 0),
                        Title = tab.Title,
                        ToolTip = "<div>页面代码：" + tab.reference +
                                    "</div><div>页面标题：" + tab.Title +
                                    "</div><div>模 块 数：" + tab.modules.Count + "</div>"
                    };
                    yield return rootTreeItem;
                }
            }
            else
            {
                //非根
                IEnumerator tabEnumrator = PortalResourceManager.GenerateInstance(AppUtils.CurrentContext).GetChildTabs(ParentId).GetEnumerator();
                // Any other ParentId is treated as a tab reference, and its direct children are
                // listed the same way as the root tabs.
                while (tabEnumrator.MoveNext())
                {
                    Tab tab = (Tab)tabEnumrator.Current;
                    TreeItem rootTreeItem = new TreeItem
                    {
                        Key = tab.reference,
                        HasChildren = (PortalResourceManager.GenerateInstance(AppUtils.CurrentContext).GetChildTabs(tab.reference).Count > 0),
                        Title = tab.Title,
                        ToolTip = "<div>页面代码：" + tab.reference +
                                    "</div><div>页面标题：" + tab.Title +
                                    "</div><div>模 块 数：" + tab.modules.Count + "</div>"
                    };
                    yield return rootTreeItem;
                }
            }
            // The success marker is yielded after the items in every branch, so a consumer reads
            // it last.
            yield return DataItem.ON_SUCCESS;
        }

        /// <summary>
        /// 生成树根节点
        /// </summary>
        /// <returns></returns>
        private WebTreeItem GenerateRootTabItem()
        {
            string tabCode = "RootTab";
            string tabName = string.Format("全部系统页面", new object[0]);
            // Builds the same RootTab key and title as the first branch of GetScriptObjects, but
            // as a WebTreeItem.
            return new WebTreeItem(tabCode, tabName);
        }

        #endregion
    }
}

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// tabparameter项配置树部件
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelAttribute]
    public class TabTreeModel : Model<ITreeProvider>
    {
        public TabTreeModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope) { }


        public override void OnInit(HttpContext context)
        {
            base.OnInit(context);

            //设置Provider
            if (!IsPostBack)
            {
                // Only on first load, the selection map gets key "0" with an empty key array, so
                // the tree starts with nothing selected.
                Dictionary<string, string[]> selectedKeys = new Dictionary<string, string[]>();
                selectedKeys.Add("0", new string[] {  });

                Provider.SelectedKeys = selectedKeys;
            }
            // This runs on every request, postbacks included, so RootTab is always unfolded.
            Provider.UnfoldedKeys = new string[][] { new string[] { "RootTab" } };
        }
    }

    /// <summary>
    /// Adds nothing to WebFileUpload beyond carrying ModelAttribute like the other models here.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelAttribute]
    public class FileUploadOverModel : CaltaFen.ROL.UI.Controls.WebFileUpload
    {

    }
}
