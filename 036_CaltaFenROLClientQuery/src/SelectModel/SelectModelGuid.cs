/*
 * Runs a three-step selection wizard and turns its results into a query block. The first
 * constructor opens TaskSelect modally, copies the chosen task ids, then chains InitEntitySelect
 * and InitFieldSelect, each of which shows one dialog. A Cancel at any step sets IsCancle and
 * closes the form, so the later steps never run. The entity and field steps read SelectedTasks[0],
 * so at least one task id must be set before they start. The results land in the bound properties,
 * and GenerateQueryBlockItem runs the model's Submit action over them to get QueryItemBlock, while
 * the private delegate methods feed the field chooser with definitions read from CacheMgr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.Client.FieldSelector;
using CaltaFen.ROL.Client.FieldSelector.CommonClass;
using CaltaFen.ROL.UI.QueryPanel.CS;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.CS.EntityDataManager;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.UI.Window.Part;
using CaltaFen.ROL.UI.Window;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.QueryPanel.Common.QueryCondition;
using CaltaFen.CommonDialog;
using System.Xml.Serialization;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.CS.Cache;
using System.Text.RegularExpressions;
using System.Collections;
using CaltaFen.ROL.CS.Formula;
using CaltaFen.ROL.CS.Formula.Operator;

namespace CaltaFen.ROL.Client.Query.SelectModel
{
    /// <summary>
    /// 向导用程序集窗体
    /// </summary>
    public partial class SelectModelGuid : UIControl
    {
        /// <summary>
        /// Created anew on each InitFieldSelect call, which runs only after the task and entity
        /// steps end with OK; until then it stays null.
        /// </summary>
        ChooseFieldFrm _chooseFieldGuide = null;
        
        /// <summary>
        /// The whole wizard runs inside this constructor. A caller should check IsCancle once it
        /// returns, because a cancel at any step closes the form and leaves the later properties
        /// unset.
        /// </summary>
        public SelectModelGuid(int modelType, int opeType)
        {
            this.InitializeComponent();
            this.ModelType = modelType;
            this.OpeType = opeType;
            // The _taskSelectGuide field initializer runs before this body, so the task dialog
            // already exists here. Task ids are copied before InitEntitySelect because that step
            // reads SelectedTasks[0].
            if (base.OpenModalForm(_taskSelectGuide, "多任务选择", FormBorderStyle.FixedSingle) == DialogResult.OK)
            {
                IsCancle = false;
                SetTaskSelectData();
                InitEntitySelect();

            }
            else
            {
                IsCancle = true;
                base.FormClose();
            }
        }


        /// <summary>
        /// Builds the control and its bindings without opening any dialog. This suits callers that
        /// already hold tasks, entities and fields and pass them to GenerateQueryBlockItem.
        /// </summary>
        public SelectModelGuid(bool IsShow)
        {
            InitializeComponent();
        }
        /// <summary>
        /// 任务组合窗体
        /// </summary>
        TaskSelect _taskSelectGuide = new TaskSelect();

        /// <summary>
        /// InitEntitySelect sets this selector's task, operation name, period and data area before
        /// showing it.
        /// </summary>
        EntitySelectControl _entitySelectGuide = new EntitySelectControl();

        int _entityViewId;

        #region ToJson
        /// <summary>
        /// Each property in this region is named as a Member in the designer's providerSource1
        /// bindings. Renaming one detaches it from the ModelNSelectModel model.
        /// </summary>
        public int[] SelectedTasks
        {
            get;
            set;
        }
        public int ModelType
        {
            get;
            set;
        }

        public List<ReturnFieldsInfo> ReturnFieldsInfoList
        {
            get;
            set;
        }

        public MSGSelectEntitys EntitySelectKeyDatas
        {
            get;
            set;
        }
        public int OpeType
        {
            get;
            set;
        }
        public List<QuerySelectFieldItem> FieldAccesses
        {
            get;
            set;
        }
        public QueryBlockItem QueryItemBlock
        {
            get;
            set;
        }
        ///返回值
        public QueryBlockItem GenerateQueryBlockItem(int[] tasks, MSGSelectEntitys entitys, List<QuerySelectFieldItem> fieldAccesses, int modeltype)
        {
            // All four inputs are written to bound properties before the action, so the Submit
            // action can reach them through the bindings. QueryItemBlock, also bound, is read back
            // afterwards. ModelType is overwritten here even if a constructor already set it.
            this.SelectedTasks = tasks;
            this.EntitySelectKeyDatas = entitys;
            this.FieldAccesses = fieldAccesses;
            this.ModelType = modeltype;
            this.Action("ModelNSelectModel.Submit");
            return this.QueryItemBlock;
        }
        string OperateName;
        bool IsAllChecked;

        #endregion

        /// <summary>
        /// 操作名,此字符串的作用就是同一种控件可能会在不同的场合下使用，但根据不同的场合使用是不一样的，然后设计器里面只能弄一个名称，那这里名字就不一样了。用字符串区别开来。
        /// </summary>
        string IdentifyFlags = "wwwwww";

        #region Form委托实现

        /// <summary>
        /// 是否点击了取消按钮
        /// </summary>
        public bool IsCancle = false;

        /// <summary>
        /// 获取公式的委托
        /// </summary>
        /// <returns></returns>
        private List<string> GetCreateFormmulaDelegate()
        {
            FormulaBuilder fb = new FormulaBuilder();
            // The formula dialog is scoped to the first selected task only. A cancelled formula
            // dialog yields null rather than an empty list.
            if (fb.getFormulaForm(SelectedTasks[0], CheckExprType.CE_DEFAULT, ""))
            {
                return fb.GetReturn();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 是否为数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsNumber(string str)
        {
            return Regex.IsMatch(str, @"^\d*[.]?\d*$");
        }


        /// <summary>
        /// 获取表单【二级】下的字段字段
        /// </summary>
        /// <param name="formid"></param>
        /// <returns></returns>
        private List<FieldDefine> GetAllFieldsInFormDelegate(int formid)
        {
            List<FieldDefine> FieldList = new List<FieldDefine>();
            FieldList = CacheMgr.RuntimeDataController.GetAllFieldsInForm(formid);
            return FieldList;
        }

        /// <summary>
        /// 查询已选任务下的表单根组[三级]用于【基础数据下的维度字段】
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns></returns>
        private List<FormGroup> QueryRootGroupByTaskDelegate(int taskid)
        {
            // Runs the same cache query as QueryRootGroupsByTaskDelegate and returns the groups in
            // a new list.
            List<FormGroup> FormGroupList = new List<FormGroup>();
            FormGroupList.AddRange(CacheMgr.RuntimeFormController.QueryRootGroupsByTask(taskid));
            return FormGroupList;
        }

        /// <summary>
        /// 查询所有任务下的表单根组[三级]
        /// </summary>
        /// <returns></returns>
        private List<FormGroup> QueryRootGroupsDelegate()
        {
            List<FormGroup> FormGroupList = new List<FormGroup>();
            FormGroupList.AddRange(CacheMgr.RuntimeFormController.QueryRootGroups());
            return FormGroupList;
        }

        /// <summary>
        /// 查询已选任务下的表单根组[三级]用于【报表数据下的维度字段】
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns></returns>
        private List<FormGroup> QueryRootGroupsByTaskDelegate(int taskid)
        {
            List<FormGroup> FormGroupList = new List<FormGroup>();
            FormGroupList.AddRange(CacheMgr.RuntimeFormController.QueryRootGroupsByTask(taskid));
            return FormGroupList;
        }

        /// <summary>
        /// 根据表id获取表下的字段集合
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        private List<FieldDefine> GetAllFieldsInTableDelegate(int tableId)
        {
            List<FieldDefine> fieldList = new List<FieldDefine>();
            // Copies the cache result into a fresh list, so the chooser can add to or remove from
            // what it gets back without changing the collection the cache returned.
            var fieldLists = CacheMgr.RuntimeDataController.GetAllFieldsInTable(tableId);
            fieldList.AddRange(fieldLists);
            return fieldList;
        }

        /// <summary>
        /// 查询所有的表单分组[二级]
        /// </summary>
        /// <returns></returns>
        private IList<FieldGroup> QueryAllFieldGroupsDelegate()
        {
            // Enumerates the cache result into a List, so the chooser gets an IList whatever
            // collection type the cache returns.
            List<FieldGroup> fieldGroupList = new List<FieldGroup>();
            var fieldGroups = CacheMgr.RuntimeDataController.QueryAllFieldGroups();
            foreach (FieldGroup fg in fieldGroups)
            {
                fieldGroupList.Add(fg);
            }
            return fieldGroupList;
        }

        /// <summary>
        /// 获取所有表Table集合
        /// </summary>
        /// <returns></returns>
        private IList<TableDefine> QueryAllTableDefineDelegate()
        {
            List<TableDefine> tableDefineList = new List<TableDefine>();
            var tableDefines = CacheMgr.RuntimeDataController.GetAllTableDefine();
            foreach (TableDefine tb in tableDefines)
            {
                tableDefineList.Add(tb);
            }
            return tableDefineList;
        }

        /// <summary>
        /// 查询表单【二级】分组下的字段字段
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private List<FieldDefine> GetAllFieldsInGroupDelegate(int id)
        {
            List<FieldDefine> FieldList = new List<FieldDefine>();
            var fieldLists = CacheMgr.RuntimeDataController.GetAllFieldsInGroup(id);
            foreach (FieldDefine fd in fieldLists)
            {
                FieldList.Add(fd);
            }
            return FieldList;
        }

        #endregion

        #region 后台传值处理

        /// <summary>
        /// 选择Task任务
        /// </summary>
        private void SetTaskSelectData()
        {
              // Takes the array the task dialog built in its OK handler. That handler refuses OK
              // when no task is checked, so the array is not empty here.
              this.SelectedTasks = this._taskSelectGuide.SelectedTasks;
        }

        /// <summary>
        /// 实体选择组件数据抽取
        /// </summary>
        private void SetEntitySelectData()
        {
            // A new MSGSelectEntitys is built on each call, so a repeated run shares no state with
            // an earlier one.
            this.EntitySelectKeyDatas = new MSGSelectEntitys();
            this.EntitySelectKeyDatas.OperateName = this._entitySelectGuide.EntitySelect.OperateName;
            this.EntitySelectKeyDatas.IsAllChecked = this._entitySelectGuide.EntitySelect.IsAllCheckedMember;
            this.EntitySelectKeyDatas.EntityViewId = this._entitySelectGuide.EntitySelect.EntityViewIdMember;
            // ToArray takes a snapshot of the selected keys, so later changes to the selector's
            // list do not reach EntitySelectKeyDatas.
            this.EntitySelectKeyDatas.SelectedEntityKeyDatas = this._entitySelectGuide.EntitySelect.SelectedEntityKeyDatasMember.ToArray();
        }

        #endregion

        #region 后台业务方法

        #region 【一】任务选择接口

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectModelGuid_Load(object sender, EventArgs e)
        {
            // Closes the form as soon as it loads. By then the wizard dialogs have already run in
            // the constructor.
            base.FormClose();
        }

        #endregion

        #region 【二】实体选择

        /// <summary>
        /// 初始化实体选择窗体
        /// </summary>
        private void InitEntitySelect()
        {
            // Like the field step, the entity step uses only the first selected task. Any other
            // selected tasks reach the query only through SelectedTasks.
            this._entitySelectGuide.EntitySelect.TaskIdMember = Convert.ToInt32(this.SelectedTasks[0]);
            this._entitySelectGuide.EntitySelect.OperateName = "globalbase_selectunit";
            this._entitySelectGuide.EntitySelect.PeriodStrMember = "";
            this._entitySelectGuide.EntitySelect.DataAreaCodeMember = "";
            int entityViewId = CacheMgr.PeriodCache.GetEntityViewIdOfEntity(this._entitySelectGuide.EntitySelect.TaskIdMember);
            // The entity cache is reset before the selector opens. It uses this task's entity
            // view, empty period and data-area strings, and all date versions, so the selector
            // lists entities for the current task.
            CacheMgr.EntityCache.Reset(entityViewId, _entitySelectGuide.EntitySelect.TaskIdMember, this._entitySelectGuide.EntitySelect.PeriodStrMember, this._entitySelectGuide.EntitySelect.DataAreaCodeMember, TableDefine.DateVersionForAll, false);
            // OK copies the selection and moves on to the field step. Any other result marks the
            // wizard cancelled and closes it.
            if (base.OpenModalForm(this._entitySelectGuide, "实体选择", FormBorderStyle.FixedSingle) == DialogResult.OK)
            {
                IsCancle = false;
                SetEntitySelectData();
                InitFieldSelect();
            }
            else
            {
                IsCancle = true;
                base.FormClose();
            }

        }

        #endregion

        #region 【三】指标选择

        /// <summary>
        /// 初始化指标选择窗体：选中的指标存入ReturnFieldsInfoList，并转成FieldAccesses供Submit使用
        /// </summary>
        private void InitFieldSelect()
        {
            // Kept in a local because the mapping below uses it as the Id of every formula field.
            int taskId = this.SelectedTasks[0];
            this._chooseFieldGuide = new ChooseFieldFrm(taskId, false);
            // Every lookup is wired before ShowDialog, since the chooser calls them while it is
            // open. The first eight wrap CacheMgr calls in this class; the last four pass
            // CacheMgr.RuntimeFormController methods directly.
            this._chooseFieldGuide.GetCreateFormmula = GetCreateFormmulaDelegate;
            this._chooseFieldGuide.GetAllFieldsInForm = GetAllFieldsInFormDelegate;
            this._chooseFieldGuide.GetAllFieldsInTable = GetAllFieldsInTableDelegate;
            this._chooseFieldGuide.GetAllFieldsInGroup = GetAllFieldsInGroupDelegate;
            this._chooseFieldGuide.QueryAllFieldGroups = QueryAllFieldGroupsDelegate;
            this._chooseFieldGuide.QueryAllTableDefine = QueryAllTableDefineDelegate;
            this._chooseFieldGuide.QueryRootGroups = QueryRootGroupsDelegate;
            this._chooseFieldGuide.QueryRootGroupsByTask = QueryRootGroupsByTaskDelegate;
            this._chooseFieldGuide.GetAllFormsInGroup = CacheMgr.RuntimeFormController.GetAllFormsInGroup;
            this._chooseFieldGuide.QueryAllFormDefines = CacheMgr.RuntimeFormController.QueryAllFormDefines;
            this._chooseFieldGuide.QueryAllFormDefinesByTask = CacheMgr.RuntimeFormController.QueryAllFormDefinesByTask;
            this._chooseFieldGuide.GetAllLinksInForm = CacheMgr.RuntimeFormController.GetAllLinksInForm;
            if (this._chooseFieldGuide.ShowDialog() == DialogResult.OK)
            {
                IsCancle = false;
                // Example: with task 12, a formula entry whose FieldCode is E becomes a
                // CustomField with Id 12, Code E and Title from FieldCodeStr. An ordinary field
                // with FieldId 305 becomes a Field with Id 305 and Title from FieldName. The order
                // follows GetAllFieldsSelectedInfo.
                this.ReturnFieldsInfoList = this._chooseFieldGuide.GetAllFieldsSelectedInfo();
                // 公式指标按自定义指标传递：Id为任务，Code为表达式（与DataQuery.CreateSelectItems一致）
                this.FieldAccesses = this.ReturnFieldsInfoList.Select(f => f.FieldOwner == FieldsOwnerType.fot_Formula
                    ? new QuerySelectFieldItem { FieldType = QuerySelectFieldType.CustomField, Id = taskId, Code = f.FieldCode, Title = f.FieldCodeStr }
                    : new QuerySelectFieldItem { FieldType = QuerySelectFieldType.Field, Id = f.FieldId, Code = f.FieldCode, Title = f.FieldName }).ToList();
            }
            else
            {
                // A cancelled field dialog leaves ReturnFieldsInfoList and FieldAccesses as they
                // were, even though the entity selection was already stored.
                IsCancle = true;
                base.FormClose();
            }
        }

        #endregion

        #endregion


    }
}
