/*
 * Adds per-dimension selectors to the data-entry studio toolbar and keeps them in step with the
 * form editor. On a form change it loads the form's MultiDimItem list into the form selector
 * provider under "MultiDimSet", builds one toolbar item per dimension plus add and delete buttons,
 * and installs a fresh new-record mark dictionary in the form editor provider. Load, save, delete
 * and entity-selection handlers then initialize or store dimension options through MultiDimHelper,
 * lock the affected data links, and push current values or option lists back into the toolbar.
 * Picking a toolbar value writes it into the matching item and reloads the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Plugin;

[assembly: CaltaFen.ROL.UI.Plugin.PluginDefine(typeof(CaltaFen.ROL.UI.DataInput.Plugin.IPluggableFormStudio), typeof(CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS.CsMultiDimInputPlugin))]

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS
{
    /// <summary>
    /// Initialize reads the studio stored by PlugIn, so PlugIn has to run first or _studio is still
    /// null when the handlers are registered.
    /// </summary>
    public class CsMultiDimInputPlugin : IPlugin
    {
        /// <summary>
        /// Each dimension's toolbar item is named this prefix plus its DimCode, and
        /// OnDimValueChange strips the prefix again to find the dimension.
        /// </summary>
        private const string TOOLITEM_CODE_PREFIX = "DataInput_MultiDim_";
        private const string TOOLITEM_CODE_NEWITEM = "DataInput_MultiDim_AddOption";
        private const string TOOLITEM_CODE_DELITEM = "DataInput_MultiDim_DelOption";

        private IContext _context;
        private IPluggableFormStudio _studio;
        /// <summary>
        /// Set by the add button and cleared at the end of UpdateItemData, so it only affects the
        /// next toolbar refresh, where GenerateOptionsHtml blanks the selected value.
        /// </summary>
        private bool isNewData = false;

        #region 属性
        /// <summary>
        /// Looked up again on every access; null when the studio's model domain is not an IDomain.
        /// Its provider holds the shared "MultiDimSet" list.
        /// </summary>
        private IProvider FormSelectorProvider
        {
            get
            {
                var domain = _studio.Services.ModelDomain as IDomain;
                if (domain == null)
                {
                    return null;
                }
                return domain.FindProvider("ModelNFormSelectorBase");
            }
        }

        private IProvider FormEditorProvider
        {
            get
            {
                var domain = _studio.Services.ModelDomain as IDomain;
                if (domain == null)
                {
                    return null;
                }
                return domain.FindProvider("ModelNFormEditor");
            }
        }

        private int TaskId
        {
            get { return _studio.Services.WorkingTask.ID; }
        }

        private string Period
        {
            get { return _studio.Services.WorkPeriod; }
        }

        private string DataArea
        {
            get { return _studio.Services.DataAreaCode; }
        }

        /// <summary>
        /// Key of the currently selected entity for the task's entity dimension, or null when there
        /// is no entity selector or no key for that dimension.
        /// </summary>
        private string EntityKey
        {
            get
            {
                string entityKeyData = null;
                string entityDimName = DataInputCommon.GetEntityDimName(_context, TaskId, false);
                if (_studio.EntitySelector != null && _studio.EntitySelector.EntityKeys[entityDimName] != null)
                {
                    entityKeyData = _studio.EntitySelector.EntityKeys[entityDimName].ToString();
                }
                return entityKeyData;
            }
        }

        /// <summary>
        /// Active form id, or 0 when the studio has no form selector.
        /// </summary>
        private int FormId
        {
            get
            {
                return _studio.FormSelector != null ? _studio.FormSelector.ActiveFormId : 0;
            }
        }
        #endregion 属性

        public void PlugIn(IContext context, IStudio studio)
        {
            _context = context;
            _studio = (IPluggableFormStudio)studio;
            // Without an active form (id below 1) no toolbar items are added at plug-in time.
            if (_studio.FormSelector.ActiveFormId < 1)
            {
                return;
            }
            AddToolBarItem(true);
        }

        /// <summary>
        /// Registers the handlers on whichever of the form selector, current form editor and entity
        /// selector exist; a missing component just gets no handlers.
        /// </summary>
        public void Initialize(IContext context, IStudio studio)
        {
            //注册绑定方法
            if (_studio.FormSelector != null)
            {
                _studio.FormSelector.BeforeFormChange.Add(OnBeforeFormChange);
            }

            if (_studio.CurFormEditor != null)
            {
                _studio.CurFormEditor.BeforeDataLoad.Add(OnBeforeDataLoad);
                _studio.CurFormEditor.AfterDataLoad.Add(OnAfterDataLoad);
                _studio.CurFormEditor.AfterDataSave.Add(OnAfterDataSave);
                _studio.CurFormEditor.AfterDataDelete.Add(OnAfterDataDelete);
            }
            if (_studio.EntitySelector != null)
            {
                _studio.EntitySelector.OnEntitySelect.Add(OnEntitySelect);
            }
        }

        public void PlugOut(IContext context, IStudio studio)
        {

        }

        #region 事件
        /// <summary>
        /// 表单切换之间事件――加载表单对于的多维属性（初始化动态维度列表），然后进行表单选择，数据加载
        /// </summary>
        private void OnBeforeFormChange(int oldFormId, int newFormId)
        {
            // No valid target form or no selector provider: clear the toolbar's dimension items by
            // publishing an empty array.
            if (newFormId < 1 || FormSelectorProvider == null)
            {
                SetMultiDimProvider(new ToolItem[0]);
                return;
            }
            IList<MultiDimItem> multiItems = MultiDimHelper.GetFormMultiDimSet(newFormId, _context, TaskId);
            // Stored before the emptiness check, so a form without settings replaces the previous
            // form's list instead of leaving it behind.
            FormSelectorProvider["MultiDimSet"] = multiItems;
            if (multiItems == null || multiItems.Count < 1)
            {
                SetMultiDimProvider(new ToolItem[0]);
                return;
            }
            // isInit false makes AddToolBarItem also publish the new items to the toolbar model.
            AddToolBarItem(false);

            //多维维度新增的数据，需要记录在Session中
            if (FormEditorProvider != null)
            {
                // A new empty mark dictionary per form change; ResetRecordMark later sets its
                // values to false and OnEntitySelect empties it.
                var rrnm=new Dictionary<int,bool>();
                FormEditorProvider["RegNewRecordMark"] = rrnm;
            }
        }

        /// <summary>
        /// 更新表单编辑器模型Provider的多维相关属性
        /// </summary>
        /// <param name="toolItems"></param>
        private void SetMultiDimProvider(ToolItem[] toolItems)
        {
            // Writes to the toolbar model's provider; when the model domain is not an IDomain
            // nothing is written.
            var domain = _studio.Services.ModelDomain as IDomain;
            if (domain != null)
            {
                IModel toolBarModel = domain.FindModel<IPFSToolBar>();
                IProvider toolBarProvider = toolBarModel.Provider;
                toolBarProvider["MultiDimItems"] = toolItems;
            }
        }

        /// <summary>
        /// 加载前
        /// </summary>
        private void OnBeforeDataLoad(int formId, NameValueSet masterKeys)
        {
            // Marks are reset before a load unless the add button set the "AddMultiDimOption"
            // user-data flag; OnAfterDataLoad removes that flag.
            if (!_studio.Services.UserData.ContainsKey("AddMultiDimOption") || !(bool)_studio.Services.UserData["AddMultiDimOption"])
            {
                ResetRecordMark();
            }
            //先初始化工具栏远程数据
            IList<MultiDimItem> multiItems = FormSelectorProvider["MultiDimSet"] as List<MultiDimItem>;
            // Fills the dimension options for the current task, period, data area and entity
            // before the editor loads its data.
            MultiDimHelper.InitDimItemOption(formId, multiItems, _context, TaskId, Period, DataArea, EntityKey);

            SetMultiDimLinkReadOnly();
        }

        /// <summary>
        /// 设置维度设置区域为只读状态，不让手动输入
        /// </summary>
        private void SetMultiDimLinkReadOnly()
        {
            if (FormSelectorProvider == null || FormSelectorProvider["MultiDimSet"] == null)
            {
                return;
            }

            IRunTimeViewController rtvCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            //将多维属性所在数据区域的链接设为只读，只能通过工具栏选择器修改‘多维值’，不可手动修改
            List<MultiDimItem> multiItems = FormSelectorProvider["MultiDimSet"] as List<MultiDimItem>;
            if (multiItems == null)
            {
                return;
            }
            foreach (MultiDimItem dimItem in multiItems)
            {
                // GetOwnerRegInfo maps each data region id to the ids of its leaf data links; a
                // null link list counts as empty.
                var regIds = dimItem.GetOwnerRegInfo();
                foreach (var regInfo in regIds)
                {
                    var region = rtvCtrl.QueryDataRegionDefine(regInfo.Key);
                    //末端数据链接编号
                    IList<int> leafLinkIds = regIds[regInfo.Key] ?? new List<int>();
                    foreach (int linkId in leafLinkIds)
                    {
                        //将上级连接设置为只读
                        bool readOly = (dimItem.DefValues.Count > 0 || dimItem.ReferViewId > 0 || region.RegionKind != DataRegionKind.DataRegionSimple);
                        if (readOly)
                        {
                            _studio.CurFormEditor.SetDataLinkReadOnly(linkId, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载后
        /// </summary>
        private void OnAfterDataLoad(int formId, NameValueSet masterKeys)
        {
            if (FormSelectorProvider == null || FormSelectorProvider["MultiDimSet"] == null)
            {
                return;
            }
            //数据加载只会涉及修改数据（编辑、添加、删除），因此不会出现新数据
            UpdateItemData();

            // The add and delete flags last for one load only.
            _studio.Services.UserData.Remove("AddMultiDimOption");
            _studio.Services.UserData.Remove("DelMultiDimOption");
        }

        /// <summary>
        /// 保存后
        /// </summary>
        private void OnAfterDataSave(int formId, NameValueSet masterKeys)
        {
            ResetRecordMark();
            // Clears the editor's modified flag after the save, alongside resetting the new-record
            // marks.
            FormEditorProvider["DataModified"] = false;
            // Hands the dimension items to MultiDimHelper together with the saved context,
            // including the current form id.
            MultiDimHelper.UpdateDimItemOption(FormSelectorProvider["MultiDimSet"] as List<MultiDimItem>, _context, TaskId, Period, DataArea, EntityKey, FormId);
        }

        /// <summary>
        /// 删除后
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="masterKeys"></param>
        private void OnAfterDataDelete(int formId, NameValueSet masterKeys)
        {
            UpdateItemData();
        }

        /// <summary>
        /// 工具栏中实体选择器发生切换事件
        /// </summary>
        private void OnEntitySelect(NameValueSet allEntityKeys, int entityTableId, Object newEntityKey, string title)
        {
            if (FormEditorProvider != null && FormEditorProvider["RegNewRecordMark"] != null)
            {
                var regNewRecordMark = FormEditorProvider["RegNewRecordMark"] as Dictionary<int, bool>;
                if (regNewRecordMark == null) { return; }
                // Unlike ResetRecordMark, this drops every entry, so no mark carries over to the
                // newly selected entity.
                regNewRecordMark.Clear();
            }

            // EntityKey already returns the newly selected key here, so the options are handled
            // against the new entity.
            MultiDimHelper.UpdateDimItemOption(FormSelectorProvider["MultiDimSet"] as List<MultiDimItem>, _context, TaskId, Period, DataArea, EntityKey, FormId);
        }
        #endregion 事件

        #region 内部方法
        /// <summary>
        /// 增加工具栏维度项
        /// </summary>
        /// <param name="isInit"></param>
        private void AddToolBarItem(bool isInit)
        {
            // Needs "MultiDimSet" to hold a List<MultiDimItem>; anything else makes the as-cast
            // below yield null and no toolbar items are added.
            if (FormSelectorProvider == null || FormSelectorProvider["MultiDimSet"] == null)
            {
                return;
            }

            List<MultiDimItem> dimItems = FormSelectorProvider["MultiDimSet"] as List<MultiDimItem>;
            if (dimItems == null)
            {
                return;
            }
            List<ToolItem> toolItems = new List<ToolItem>();
            ToolItem toolItem;

            //用来控制是否允许添加新的维度数据
            bool canAddNew = false;
            foreach (MultiDimItem item in dimItems)
            {
                // One "select"-style dimension is enough to enable the add button.
                if (!canAddNew && item.ItemStyle == "select")
                {
                    canAddNew = true;//下拉框样式的工具栏类型，允许添加新的维度数据
                }

                toolItem = new ToolItem();
                // Example: DimCode "AREA" gives the item name "DataInput_MultiDim_AREA", which
                // OnDimValueChange and UpdateItemData use to find it.
                toolItem.Name = TOOLITEM_CODE_PREFIX + item.DimCode;
                toolItem.Title = item.DimName;
                toolItem.Target = "data";
                toolItem.Style = item.ItemStyle;
                toolItem.Group = "Group_SelectDim";
                toolItem.Width = 90;
                toolItem.Order = "-1";
                toolItem.CanClick = false;
                // Each dimension item reports changes to OnDimValueChange.
                _studio.ToolBar.AddItem(toolItem, OnDimValueChange);
                toolItems.Add(toolItem);
                //选项：1.列表工具栏，2.文本录入工具栏，3.右侧下拉框工具
                _studio.ToolBar.UpdateItemState(toolItem.Name, true, true);
            }

            if (canAddNew)//允许添加新的维度数据时，需要生成新增的工具栏项
            {
                toolItem = new ToolItem();
                toolItem.Name = TOOLITEM_CODE_NEWITEM;
                toolItem.Title = "新增";
                toolItem.ImageCssClass = "Icon_New_Item";
                toolItem.Target = "data";
                toolItem.Style = "none";
                toolItem.Order = "1";
                toolItem.Group = "Group_SelectDim";
                _studio.ToolBar.AddItem(toolItem, OnAddMultiDimItem);
                toolItems.Add(toolItem);
            }

            // The delete button is added whatever the item styles are and has no click handler
            // here.
            toolItem = new ToolItem();
            toolItem.Name = TOOLITEM_CODE_DELITEM;
            toolItem.Title = "删除";
            toolItem.ImageCssClass = "Icon_DeleteItem";
            toolItem.Target = "data";
            toolItem.Style = "none";
            toolItem.Order = "2";
            toolItem.Group = "Group_SelectDim";
            _studio.ToolBar.AddItem(toolItem, null);
            toolItems.Add(toolItem);

            // At plug-in time the items are not published to the toolbar model; only a form change
            // (isInit false) does that.
            if (isInit)
            {
                return;
            }
            //不是初始化的情况，首先需要重新设置ModelNFormEditor模型里的MultiDimItems属性
            SetMultiDimProvider(toolItems.ToArray());
        }

        /// <summary>
        /// 更新工具栏的数据，使得能获取最新的维度数据
        /// </summary>
        private void UpdateItemData()
        {
            if (FormSelectorProvider == null || FormSelectorProvider["MultiDimSet"] == null)
            {
                return;
            }

            List<MultiDimItem> dimItems = FormSelectorProvider["MultiDimSet"] as List<MultiDimItem>;
            if (dimItems == null)
            {
                return;
            }
            foreach (MultiDimItem item in dimItems)
            {
                object value = null;
                // Toolbar data per style: "text" gets the first default value or else DimValue,
                // "select" gets the option list, "statictree" gets [ReferViewId, DimValue,
                // DimTitle]; any other style gets null.
                if (item.ItemStyle == "text")
                {
                    value = item.DefValues.Count > 0 ? item.DefValues.ElementAt(0) : item.DimValue;
                }
                if (item.ItemStyle == "select")
                {
                    value = GenerateOptionsHtml(item);

                }
                if (item.ItemStyle == "statictree")
                {
                    // Same three-part layout that OnDimValueChange expects back for non-text
                    // items.
                    value = new[] { item.ReferViewId.ToString(), item.DimValue, item.DimTitle };
                }

                _studio.ToolBar.UpdateItemData(TOOLITEM_CODE_PREFIX + item.DimCode, value);

            }
            // Ends the one refresh in which an add blanks the select options.
            isNewData = false;
        }

        /// <summary>
        /// Builds one dictionary per option string with Selected, Code, Title and Value, the last
        /// three all equal to the option; returns null when there are no options. Example: options
        /// ["A","B"], DimValue "B", not adding gives A unselected and B selected. While adding,
        /// every option is unselected and DimValue is set to empty, so the item starts without a
        /// value.
        /// </summary>
        public List<Dictionary<string,object>> GenerateOptionsHtml(MultiDimItem dimItem)
        {
            IList<string> items = dimItem.DimOptions;
            if (items == null || items.Count == 0)
            {
                return null;
            }

            var options = new List<Dictionary<string, object>>();
            foreach (var key in items)
            {
                var option = new Dictionary<string, object>(4);
                //直接通过判断isNewData 来设置selected的值
                if (isNewData)
                {
                    dimItem.DimValue = string.Empty;
                    option.Add("Selected",false);
                }
                else if (key.Equals(dimItem.DimValue))
                {
                    option.Add("Selected", true);
                }
                else
                {
                    option.Add("Selected", false);
                }


                option.Add("Code", key);
                option.Add("Title", key);
                option.Add("Value", key);

                options.Add(option);
            }
            return options;
        }
        #endregion 内部方法

        #region 工具栏点击等事件
        /// <summary>
        /// 维度改变
        /// </summary>
        private void OnDimValueChange(string itemCode)
        {
            // The toolbar returns either a plain string for text items or a three-part array of
            // view id, value and display text.
            object value = _studio.ToolBar.GetItemData(itemCode);
            if (value == null)
            {
                return;
            }

            //摘要值（字符类型:selectedText/链接值对象link:['viewid', value, disVal]）
            string selectedText;
            string disVal = null;
            //第一次无数据时，value=Object类型， 非静态树类型value=viewid,其它类型value=text

            string[] links = value as string[];
            if (value is string)
            {
                // A plain string carries no display text, so DimTitle becomes null below.
                selectedText = value.ToString();
            }
            else
            {
                // Arrays need a non-null view id and value and exactly three parts, else the
                // change is ignored.
                if (links == null || links[0] == null || links[1] == null || links.Length != 3) { return; }
                selectedText = links[1];
                disVal = links[2];
            }

            //加载多维属性
            int linkPrefix = TOOLITEM_CODE_PREFIX.Length;
            // Strips the 19-character prefix, e.g. "DataInput_MultiDim_AREA" gives "AREA".
            string dimCode = itemCode.Substring(linkPrefix);

            if (FormSelectorProvider == null || FormSelectorProvider["MultiDimSet"] == null)
            {
                return;
            }

            List<MultiDimItem> multiItems = FormSelectorProvider["MultiDimSet"] as List<MultiDimItem>;
            if (multiItems == null)
            {
                return;
            }
            foreach (MultiDimItem item in multiItems)
            {
                // Only the first item with the matching DimCode is updated; with no match every
                // item stays unchanged but the editor is still reloaded.
                if (!item.DimCode.Equals(dimCode))
                {
                    continue;
                }

                item.DimValue = selectedText;
                item.DimTitle = disVal;
                break;
            }

            // Reset the marks, reload the editor with the updated items, then refresh the toolbar
            // from them.
            ResetRecordMark();
            _studio.CurFormEditor.LoadData();
            UpdateItemData();
        }

        /// <summary>
        /// Sets every mark to false but keeps the keys; does nothing when the editor provider holds
        /// no Dictionary&lt;int, bool&gt; under "RegNewRecordMark".
        /// </summary>
        private void ResetRecordMark()
        {
            var regNewRecordMark = FormEditorProvider["RegNewRecordMark"] as Dictionary<int, bool>;
            if (regNewRecordMark == null) { return; }
            // Keys are copied first so the dictionary is not written while its own key collection
            // is being enumerated.
            var keys = regNewRecordMark.Keys.ToList();
            foreach (var key in keys)
            {
                regNewRecordMark[key] = false;
            }
        }

        /// <summary>
        /// 新增维度数据项
        /// </summary>
        private void OnAddMultiDimItem(string itemCode)
        {
            if (FormEditorProvider == null)
            {
                return;
            }

            // isNewData blanks the select options on the next toolbar refresh, and the user-data
            // flag keeps OnBeforeDataLoad from resetting the marks; OnAfterDataLoad removes the
            // flag.
            isNewData = true;
            _studio.Services.UserData["AddMultiDimOption"] = true;
            _studio.CurFormEditor.LoadData();
        }
        #endregion 工具栏点击等事件
    }
}
