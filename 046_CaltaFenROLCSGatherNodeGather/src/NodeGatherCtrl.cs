/*
 * Hosts a node-gather window that totals data up an entity tree, with an entity tree on the left
 * and gather options on the right. On load the tree is filled in one of two ways: a
 * caller-supplied DelegateInitTree, or a task-selection dialog whose task, period and area come
 * back through CheckTaskPeriodValid. Picking a tree node records its entity keys and level, and
 * enables the action buttons only for nodes that have children. The Gather and Check handlers copy
 * the radio-button choices into GatherCondition, then invoke named model actions via Action. The
 * two providers defined in InitializeComponent bind this control's properties to those models, and
 * the code reads ReturnObj and the other bound properties after each Action call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.Gather;
using CaltaFen.CommonControl;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Client.GuideCommon;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlRun.CS;
using static CaltaFen.ROL.Gather.CS.GatherModel;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using AxJQGridViewControl;
using CaltaFen.ROL.UI.Window.DataBind;
using System.Drawing;
using CaltaFen.ROL.UI.Window.Registory;

// 主界面"节点汇总"菜单(NodeGather)打开的窗口
[assembly: Window("NodeGather", typeof(CaltaFen.ROL.CS.Gather.NodeGather.NodeGatherCtrl))]

namespace CaltaFen.ROL.CS.Gather.NodeGather
{
    public class NodeGatherCtrl : UIControl
    {
        /// <summary>
        /// OnLoad compares exception messages against this text; an exception carrying it is
        /// rethrown, while any other exception becomes a warning and the window closes.
        /// </summary>
        const string TaskCancelErr = "Oops,something wrong!";

        #region Properties

    
        /// <summary>
        /// The constructors default this to 1 unless given a value. ActiveFormId appends form ids
        /// only when it is 0. btnFormSelect_Click sets it to 3. It is passed to every FormSelector
        /// this control creates.
        /// </summary>
        public int GatherType { get; set; }

        public int CurTaskId { get; set; }

        public string CurPeriodStr { get; set; }

        public string SourceDataArea { get; set; }

        /// <summary>
        /// A public field rather than a property. When it is false and DelegateInitTree is unset,
        /// InitTree closes the window instead of offering task selection.
        /// </summary>
        public bool TaskSelectEnable;

        /// <summary>
        /// Bound to the gather model under the name "EntityKeys". It is set from the selected tree
        /// node's data item.
        /// </summary>
        public string CurEntityKeys { get; set; }

        public int TreeLevel { get; set; }

        public bool BChildUpLoad { get; set; }

        public string ErrorStr { get; set; }

        private List<string> formList = new List<string>();

        /// <summary>
        /// Write-only. When GatherType is 0 each value is appended with a trailing ';' (setting
        /// "12" then "15" gives "12;15;"). Any other GatherType clears the list. It relies on
        /// GatherCondition, which both constructors create.
        /// </summary>
        public string ActiveFormId
        {
            set
            {
                if (GatherType == 0)
                {
                    GatherCondition.GatherFormIdList += value + ";";
                }
                else
                {
                    GatherCondition.GatherFormIdList = null;
                }
            }
        }

        /// <summary>
        /// Bound to GatherNModel. It carries the form id list, the recursion flag, the direction
        /// and the period list that UI2Condition and the form-selection handlers fill in.
        /// </summary>
        public GatherCondition GatherCondition { get; set; }

        public string AlterMessage { get; set; }



        public int GatherTaskId { get; set; }

        /// <summary>
        /// Bound under the name "ActionResult". After Action calls, its HasErr, ErrMessage and
        /// ExtInfo are read to decide whether to stop, warn or ask the user.
        /// </summary>
        public ReturnObject ReturnObj { get; set; }

        public string GatherProcessId { get; set; }

        /// <summary>
        /// Bound to the helper model. ShowTaskSelect resets it to false before CheckCFSTable, and
        /// the checkbox is shown only if it comes back true.
        /// </summary>
        public bool ShowGatherCfsTable { get; set; }

        /// <summary>
        /// Kept apart from GatherCondition.GatherFormIdList. In btnGather_Click it carries the
        /// current list into GetCFSFormList and carries the replacement list back out.
        /// </summary>
        public string GatherFormIdList { get; set; }

        #endregion


        private string _currentTitle;
        private EntityTree _entityTree;
        /// <summary>
        /// The total form count reported by FormSelector. btnGather_Click uses it to treat a
        /// selection covering every form as no form filter at all.
        /// </summary>
        private int _AllFormCount;
        private System.ComponentModel.IContainer components;
        public delegate void OnInitTree(EntityTree entityTree);
        /// <summary>
        /// When this is set before the control loads, the caller initializes the tree itself, and
        /// the task, period and area are read back from the tree instead of being asked for.
        /// </summary>
        public OnInitTree DelegateInitTree { get; set; }

        /// <summary>
        /// UI控件构造函数
        /// </summary>
        public NodeGatherCtrl()
        {
            InitializeComponent();
            GatherType = 1;
            Text = "节点汇总";
            TaskSelectEnable = true;
            GatherCondition = new GatherCondition();
        }

        public NodeGatherCtrl(int gatherType)
        {
            InitializeComponent();
            GatherType = gatherType;
            Text = "节点汇总";
            TaskSelectEnable = true;
            GatherCondition = new GatherCondition();
        }

        /// <summary>
        /// Set to true as soon as the Gather action has run, even when that action then reports an
        /// error.
        /// </summary>
        public bool HasGathered { private set; get; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                InitTree();

                if (ParentForm != null)
                {
                    this.ParentForm.MaximizeBox = this.ParentForm.MinimizeBox = false;
                }

                // Any value other than "ToGroup" checks rbMinus, which overrides rbGroup being
                // checked by default in the designer.
                string direction = GatherOption.DefaultGatherDirection;
                if (direction == "ToGroup")
                {
                    rbGroup.Checked = true;
                }
                else
                {
                    rbMinus.Checked = true;
                }



            }
            catch (Exception ex)
            {
                // Exceptions raised from InitTree, including those from task selection, land here.
                if (ex.Message == TaskCancelErr)
                {
                    throw new Exception(ex.Message);
                }
                CommonMsgDlg.WarnDlg(ex.Message);
                this.FormClose();
            }
        }

        private void InitTree()
        {

            _entityTree = new EntityTree();
            _entityTree.ModelNameBaseMember = "DataInputEntityTree";
            // The handler is attached before the tree is filled by either DelegateInitTree or task
            // selection.
            _entityTree.UserTreeMember.TreeViewAfterSelect += UserTreeMember_TreeViewAfterSelect;
            _entityTree.UserTreeMember.SetSearchPanel(false);
            _entityTree.UserTreeMember.SetFilterResultPanel(false);
            plTree.Controls.Add(_entityTree);

            if (DelegateInitTree != null)
            {
                DelegateInitTree.Invoke(_entityTree);
                CurTaskId = _entityTree.TaskIdMember;
                CurPeriodStr = _entityTree.PeriodIdMember;
                SourceDataArea = _entityTree.AreaCodeMember;
            }
            else if (TaskSelectEnable)
            {
                // Cancelling task selection calls FormClose, but execution then continues with the
                // remaining steps of this method.
                if (ShowTaskSelect() != DialogResult.OK)
                {
                    FormClose();
                }
            }
            else
            {
                FormClose();
            }

            // If a node is already selected, the handler is called by hand so that the button
            // states, entity keys and level match that node.
            if (_entityTree.UserTreeMember.TreeView.SelectedNode != null)
            {
                UserTreeMember_TreeViewAfterSelect(null,
                    new TreeViewEventArgs(_entityTree.UserTreeMember.TreeView.SelectedNode));
            }

            _entityTree.Dock = DockStyle.Fill;

         
            // This selector is not shown to the user. It is built and initialized only so that
            // _AllFormCount can be read for the current task.
            FormSelector form = new FormSelector(GatherType);
            form.TaskId = CurTaskId;
            form.GroupId = -1;
            form.HasDocument = true;
            form.HasTextInfoForm = true;
            form.DomainName = "FormSelect";
            form.InitData();
            _AllFormCount = form.AllFormCount;
        }

        /// <summary>
        /// 选择任务
        /// </summary>
        /// <returns></returns>
        private DialogResult ShowTaskSelect()
        {
            TaskSelect frm = new TaskSelect();
            // The dialog receives CheckTaskPeriodValid as its OnTaskSelected callback.
            frm.OnTaskSelected = CheckTaskPeriodValid;

            DialogResult result = OpenModalForm(frm, "任务选择", FormBorderStyle.FixedSingle);
            if (result == DialogResult.OK)
            {
                ShowGIFProc.Start("", "正在加载数据，请稍候");
                try
                {
                    // Int32.Parse throws on a non-numeric task id. The finally block still runs,
                    // and the exception then reaches OnLoad's catch.
                    CurTaskId = Int32.Parse(frm.TaskSelectControl.TaskIdMember);

                    // Resetting both the flag and the checkbox first means a stale true value from
                    // an earlier task cannot leave the checkbox visible.
                    ShowGatherCfsTable = chkShowCfsTable.Visible = false;
                    Action("NodeGatherHelperNModel.CheckCFSTable");

                    if (ShowGatherCfsTable)
                    {
                        chkShowCfsTable.Visible = ShowGatherCfsTable;
                    }

                    SourceDataArea = frm.TaskSelectControl.DataAreaCodeMember;
                    CurPeriodStr = frm.TaskSelectControl.PeriodKeyDataMember;

                    _entityTree.Init(CurTaskId, CurPeriodStr, SourceDataArea);

                }
                finally
                {
                    // Runs on both success and exception, so the loading animation always ends and
                    // the parent window is reactivated.
                    if (ParentForm != null)
                    {
                        ParentForm.Activate();
                    }
                    ShowGIFProc.End();
                }
            }
            return result;
        }

        /// <summary>
        /// 检查任务是否可采集
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="period"></param>
        /// <param name="areacode"></param>
        /// <param name="errstr"></param>
        /// <returns></returns>
        private bool CheckTaskPeriodValid(int taskid, string period, string areacode, out string errstr)
        {
            // The values are stored first so the bound gather model sees them when CheckTaskPeriod
            // runs. Only this one exact error message rejects the task; any other ReturnObj
            // content counts as valid.
            this.CurTaskId = taskid;
            this.CurPeriodStr = period;
            this.SourceDataArea = areacode;
            Action("GatherNModel.CheckTaskPeriod");
            if (ReturnObj != null && ReturnObj.ErrMessage == "当前任务在此时期下填报功能关闭，不能进行汇总")
            {
                errstr = ReturnObj.ErrMessage;
                return false;
            }
            errstr = "";
            return true;
        }

        /// <summary>
        /// 树的选中节点变化
        /// </summary>
        private void UserTreeMember_TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Leaf nodes and a null node disable Gather, Check and both option groups, because
            // there is nothing beneath them to total.
            bool isHaveChilds = e.Node != null && e.Node.Nodes.Count > 0;

            btnGather.Enabled = btnCheck.Enabled = gbGatherDirection.Enabled = gbGatherRange.Enabled = isHaveChilds;

            if (e.Node == null || e.Node.Tag == null)
            {
                return;
            }

            TreeNodeDataItem dataItem = e.Node.Tag as TreeNodeDataItem;
            // The keys, level and title change only when the node's data item has a Tag; otherwise
            // the previous node's values remain in place.
            if (dataItem != null && dataItem.Tag != null)
            {
                CurEntityKeys = dataItem.EntityKeyData;
                TreeLevel = dataItem.Level;
                _currentTitle = e.Node.Text;
            }


        }

        /// <summary>
        /// 将界面上的选择到汇总条件
        /// </summary>
        private void UI2Condition()
        {
            // Choosing direct children makes the gather non-recursive; otherwise it is recursive.
            // Direction is ToMinus when rbMinus is checked and ToGroup otherwise.
            GatherCondition.IsRecursive = !rbDiectChild.Checked;
            GatherCondition.GatherDirection = rbMinus.Checked ? GatherDirection.ToMinus : GatherDirection.ToGroup;
            GatherCondition.PeriodList = CurPeriodStr;
        }

        /// <summary>
        /// 检查目标节点是否已上报，若已上报，提示是否继续汇总
        /// </summary>
        /// <returns>检查成功返回true,并进行其他汇总操作 ，返回false,方法结束 </returns>
        private bool CheckUpload()
        {
            UI2Condition();
            // ExtInfo is cast to MessageBoxType. Message shows a warning and stops the gather.
            // Confirm asks Yes/No with No as the default, and continues only on Yes. A null
            // ExtInfo, or any other type, shows ErrMessage and stops.
            Action("GatherNModel.CheckTargetUploaded");
            if (ReturnObj.HasErr)
            {
                if (ReturnObj.ExtInfo != null)
                {
                    switch ((CaltaFen.ROL.Gather.CS.GatherModel.MessageBoxType)ReturnObj.ExtInfo)
                    {
                        case CaltaFen.ROL.Gather.CS.GatherModel.MessageBoxType.Message: //提示性信时 确定框
                            CommonMsgDlg.WarnDlg(ReturnObj.ErrMessage);
                            return false;

                        case CaltaFen.ROL.Gather.CS.GatherModel.MessageBoxType.Confirm:  //提示确认时 确认框
                            return  CommonMsgDlg.YesNoDlg(ReturnObj.ErrMessage,MessageBoxDefaultButton.Button2) == DialogResult.Yes;
                    }
                }
                CommonMsgDlg.MsgDlg(ReturnObj.ErrMessage);
                return false;
            }
            return true;
        }

        #region  event handler

      


        private void btnGather_Click(object sender, EventArgs e)
        {
            //检查上报状态 用于弹窗提示
            Action("GatherNModel.CheckChildUpLoad");
            // BChildUpLoad and ErrorStr are filled through the provider bindings by
            // CheckChildUpLoad. ErrorStr is placed into the prompt as the unit name.
            if (!BChildUpLoad)
            {
                var msg = "单位：" + ErrorStr + "在总任务中没有上报，是否继续汇总？";
                if (CaltaFen.CommonControl.CommonMsgDlg.YesNoDlg(msg) == DialogResult.No)
                {
                    return;
                }
            }

          

            // The summary dialog appears when either range option is checked. Cancelling it ends
            // the click without gathering.
            if (rbDiectChild.Checked || radioButton2.Checked)
            {
                MsgFrm msgDlg = new MsgFrm();
                if (!string.IsNullOrEmpty(GatherCondition.GatherFormIdList))
                {
                    var  gatherFormIdList = GatherCondition.GatherFormIdList;
                    var  formIdList = gatherFormIdList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    // Example: with _AllFormCount 5 and the list "1;2;3;4;5;", the split gives 5
                    // ids, so the list is set to null and treated as all forms. A list made only
                    // of separators, such as ";;", splits to 0 ids and is cleared the same way.
                    if (_AllFormCount != 0)
                    {
                        if (formIdList.Length == _AllFormCount || formIdList.Length == 0)
                        {
                            GatherCondition.GatherFormIdList = null;
                            msgDlg.CurrentForm = null;
                        }
                        else
                        {
                            msgDlg.CurrentForm = GatherCondition.GatherFormIdList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        }
                    }
                    else
                    {
                        msgDlg.CurrentForm = GatherCondition.GatherFormIdList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
                else
                {
                    // An empty string is turned into null so the models never receive "".
                    GatherCondition.GatherFormIdList = null;
                }
                msgDlg.AllFormCount = _AllFormCount;
                msgDlg.CurrentEntity = _currentTitle;
                // Type is true for direct children only. Direction is true for gathering to the
                // group.
                msgDlg.Type = rbDiectChild.Checked;
                msgDlg.Direction = rbGroup.Checked;


                msgDlg.StartPosition = FormStartPosition.CenterScreen;
                msgDlg.FormBorderStyle = FormBorderStyle.FixedSingle;
                DialogResult result = CommonControl.FormUtil.ShowModalForm(ParentForm, msgDlg);
                if (result != DialogResult.OK)
                {
                    return;
                }
            }


            if (!CheckUpload())
            {
                return;
            }

            // The current list is saved because the CFS step below can replace
            // GatherCondition.GatherFormIdList for this run.
            var formids = GatherCondition.GatherFormIdList;
            // This step applies when the CFS option is available but unchecked. The helper model
            // receives the list in GatherFormIdList and returns the list to use in the same
            // property.
            if (ShowGatherCfsTable && chkShowCfsTable.Checked == false)
            {
                GatherFormIdList = GatherCondition.GatherFormIdList;
                Action("NodeGatherHelperNModel.GetCFSFormList");
                GatherCondition.GatherFormIdList = GatherFormIdList;
            }
            Action("GatherNModel.Gather");
            HasGathered = true;
            if (ReturnObj.HasErr)
            {
                CommonMsgDlg.MsgDlg(ReturnObj.ErrMessage);
                return;
            }

            // GatherProcessId comes through the binding from the Gather action that has just run.
            ProgressDlg.RunProgress(GatherProcessId, true, "节点汇总进度提示", "节点汇总完成");

            Action("GatherNModel.GatherError");

            // The saved list is restored only on this path. The return after a Gather error keeps
            // the list that GetCFSFormList produced.
            GatherCondition.GatherFormIdList = formids;
            if (ReturnObj.HasErr)
            {
                CommonMsgDlg.MsgDlg(ReturnObj.ErrMessage);
                return;
            }
        }

        private void btnCheck_Click(object sender, EventArgs e)
        {
            
            UI2Condition();
            // Unlike Gather, Check runs without the child-upload check, the summary dialog or
            // CheckUpload.
            Action("GatherNModel.Check");

            if (ReturnObj.HasErr)
            {

                CommonMsgDlg.MsgDlg(ReturnObj.ErrMessage);
                return;
            }

            

            ProgressDlg.RunProgress(GatherProcessId, true, "节点检查进度提示", "节点检查完成");
            // GatherTaskId is filled by the Check action through the binding.
            ShowCheckErrors(GatherTaskId);

        }

        /// <summary>
        /// 显示检查错误信息
        /// </summary>
        /// <param name="gatherTaskId"></param>
        private void ShowCheckErrors(int gatherTaskId)
        {
            var oCheckErrorRs = new CheckErrorViewCtrl();
            oCheckErrorRs.GetherTaskId = gatherTaskId.ToString();//查询条件
            oCheckErrorRs.ShowDialog();
        }

        private void btnFormSelect_Click(object sender, EventArgs e)
        {
            // The selector is pre-filled from the current list. Each id is looked up in the
            // runtime form cache, and Convert.ToInt32 throws on an id that is not numeric.
            FormSelector form = new FormSelector(GatherType);
            form.TaskId = CurTaskId;
            form.GroupId = -1;
            form.HasDocument = true;
            form.HasTextInfoForm = true;
            if (!string.IsNullOrEmpty(GatherCondition.GatherFormIdList))
            {
                var listFormId = GatherCondition.GatherFormIdList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                form.FormSelectResult = new Dictionary<int, ListBoxFormItem>();
                foreach (var s in listFormId)
                {
                    if (s != string.Empty)
                    {
                        FormDefine define = CacheMgr.RuntimeFormController.QueryFormById(Convert.ToInt32(s));

                        ListBoxFormItem item = new ListBoxFormItem(define.ID, define.Title, define.Code);
                        form.FormSelectResult.Add(item.Id, item);
                    }
                }
            }
            form.DomainName = "FormSelect";
            if (OpenModalForm(form, "表单选择", FormBorderStyle.FixedSingle) != DialogResult.OK)
            {
                return;
            }
            // Ids are joined without a trailing separator, so [3, 7] becomes "3;7". A null or
            // empty result clears the list.
            formList = form.FormIdList;
            _AllFormCount = form.AllFormCount;
            if (formList != null && formList.Count > 0)
            {
                GatherCondition.GatherFormIdList = string.Join(";", formList.ToArray());
            }
            else
            {
                GatherCondition.GatherFormIdList = null;
            }
            // After a selection, GatherType 3 makes later ActiveFormId writes clear the list
            // instead of appending to it.
            GatherType = 3;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            FormClose();
        }

        private void btnFloatSetting_Click(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Disposes the designer container, which owns both ProviderSource instances, then the base
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding10 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding11 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding12 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding13 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding14 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine2 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.NodeGatherProviderSource = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.providerNodeGatherHelper = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.plTree = new System.Windows.Forms.Panel();
            this.plRight = new System.Windows.Forms.FlowLayoutPanel();
            this.btnGather = new System.Windows.Forms.Button();
            this.btnCheck = new System.Windows.Forms.Button();
            this.btnFormSelect = new System.Windows.Forms.Button();
            this.btnFloatSetting = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.gbGatherRange = new System.Windows.Forms.GroupBox();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.rbDiectChild = new System.Windows.Forms.RadioButton();
            this.gbGatherDirection = new System.Windows.Forms.GroupBox();
            this.rbMinus = new System.Windows.Forms.RadioButton();
            this.rbGroup = new System.Windows.Forms.RadioButton();
            this.chkShowCfsTable = new System.Windows.Forms.CheckBox();
            this.plRight.SuspendLayout();
            this.gbGatherRange.SuspendLayout();
            this.gbGatherDirection.SuspendLayout();
            this.SuspendLayout();
            // 
            // NodeGatherProviderSource
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "CurTaskId";
            propertyBinding1.Name = "CurTaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "TreeLevel";
            propertyBinding2.Name = "TreeLevel";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "CurEntityKeys";
            propertyBinding3.Name = "EntityKeys";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "SourceDataArea";
            propertyBinding4.Name = "SourceDataArea";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "GatherTaskId";
            propertyBinding5.Name = "GatherTaskId";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "GatherProcessId";
            propertyBinding6.Name = "GatherProcessId";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "ReturnObj";
            propertyBinding7.Name = "ActionResult";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "GatherCondition";
            propertyBinding8.Name = "GatherCondition";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "CurPeriodStr";
            propertyBinding9.Name = "CurPeriodStr";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "BChildUpLoad";
            propertyBinding10.Name = "BChildUpLoad";
            propertyBinding11.Control = this;
            propertyBinding11.Member = "ErrorStr";
            propertyBinding11.Name = "ErrorStr";
            this.NodeGatherProviderSource.Bindings.Add(propertyBinding1);
            this.NodeGatherProviderSource.Bindings.Add(propertyBinding2);
            this.NodeGatherProviderSource.Bindings.Add(propertyBinding3);
            this.NodeGatherProviderSource.Bindings.Add(propertyBinding4);
            this.NodeGatherProviderSource.Bindings.Add(propertyBinding5);
            this.NodeGatherProviderSource.Bindings.Add(propertyBinding6);
            this.NodeGatherProviderSource.Bindings.Add(propertyBinding7);
            this.NodeGatherProviderSource.Bindings.Add(propertyBinding8);
            this.NodeGatherProviderSource.Bindings.Add(propertyBinding9);
            this.NodeGatherProviderSource.Bindings.Add(propertyBinding10);
            this.NodeGatherProviderSource.Bindings.Add(propertyBinding11);
            this.NodeGatherProviderSource.CanSetNull = false;
            // 
            // providerNodeGatherHelper
            // 
            propertyBinding12.Control = this;
            propertyBinding12.Member = "ShowGatherCfsTable";
            propertyBinding12.Name = "ShowGatherCfsTable";
            propertyBinding13.Control = this;
            propertyBinding13.Member = "CurTaskId";
            propertyBinding13.Name = "CurTaskId";
            propertyBinding14.Control = this;
            propertyBinding14.Member = "GatherFormIdList";
            propertyBinding14.Name = "GatherFormIdList";
            this.providerNodeGatherHelper.Bindings.Add(propertyBinding12);
            this.providerNodeGatherHelper.Bindings.Add(propertyBinding13);
            this.providerNodeGatherHelper.Bindings.Add(propertyBinding14);
            this.providerNodeGatherHelper.CanSetNull = false;
            // 
            // plTree
            // 
            this.plTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plTree.Location = new System.Drawing.Point(0, 0);
            this.plTree.Name = "plTree";
            this.plTree.Padding = new System.Windows.Forms.Padding(4);
            this.plTree.Size = new System.Drawing.Size(387, 511);
            this.plTree.TabIndex = 0;
            // 
            // plRight
            // 
            this.plRight.Controls.Add(this.btnGather);
            this.plRight.Controls.Add(this.btnCheck);
            this.plRight.Controls.Add(this.btnFormSelect);
            this.plRight.Controls.Add(this.btnFloatSetting);
            this.plRight.Controls.Add(this.btnClose);
            this.plRight.Controls.Add(this.gbGatherRange);
            this.plRight.Controls.Add(this.gbGatherDirection);
            this.plRight.Controls.Add(this.chkShowCfsTable);
            this.plRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.plRight.Location = new System.Drawing.Point(387, 0);
            this.plRight.Name = "plRight";
            this.plRight.Padding = new System.Windows.Forms.Padding(20, 30, 20, 5);
            this.plRight.Size = new System.Drawing.Size(152, 511);
            this.plRight.TabIndex = 1;
            // 
            // btnGather
            // 
            this.btnGather.Location = new System.Drawing.Point(28, 33);
            this.btnGather.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.btnGather.Name = "btnGather";
            this.btnGather.Size = new System.Drawing.Size(98, 23);
            this.btnGather.TabIndex = 0;
            this.btnGather.Text = "汇总(&G)";
            this.btnGather.UseVisualStyleBackColor = true;
            this.btnGather.Click += new System.EventHandler(this.btnGather_Click);
            // 
            // btnCheck
            // 
            this.btnCheck.Location = new System.Drawing.Point(28, 62);
            this.btnCheck.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Size = new System.Drawing.Size(98, 23);
            this.btnCheck.TabIndex = 0;
            this.btnCheck.Text = "检查(&C)";
            this.btnCheck.UseVisualStyleBackColor = true;
            this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
            // 
            // btnFormSelect
            // 
            this.btnFormSelect.Location = new System.Drawing.Point(28, 91);
            this.btnFormSelect.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.btnFormSelect.Name = "btnFormSelect";
            this.btnFormSelect.Size = new System.Drawing.Size(98, 23);
            this.btnFormSelect.TabIndex = 0;
            this.btnFormSelect.Text = "表单选择(&F)";
            this.btnFormSelect.UseVisualStyleBackColor = true;
            this.btnFormSelect.Click += new System.EventHandler(this.btnFormSelect_Click);
            // 
            // btnFloatSetting
            // 
            this.btnFloatSetting.Location = new System.Drawing.Point(28, 120);
            this.btnFloatSetting.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.btnFloatSetting.Name = "btnFloatSetting";
            this.btnFloatSetting.Size = new System.Drawing.Size(98, 23);
            this.btnFloatSetting.TabIndex = 0;
            this.btnFloatSetting.Text = "浮动行设置(&S)";
            this.btnFloatSetting.UseVisualStyleBackColor = true;
            this.btnFloatSetting.Visible = false;
            this.btnFloatSetting.Click += new System.EventHandler(this.btnFloatSetting_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(28, 149);
            this.btnClose.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(98, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "关闭(&X)";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // gbGatherRange
            // 
            this.gbGatherRange.Controls.Add(this.radioButton2);
            this.gbGatherRange.Controls.Add(this.rbDiectChild);
            this.gbGatherRange.Location = new System.Drawing.Point(23, 190);
            this.gbGatherRange.Margin = new System.Windows.Forms.Padding(3, 15, 3, 3);
            this.gbGatherRange.Name = "gbGatherRange";
            this.gbGatherRange.Size = new System.Drawing.Size(107, 71);
            this.gbGatherRange.TabIndex = 1;
            this.gbGatherRange.TabStop = false;
            this.gbGatherRange.Text = "汇总范围";
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(7, 43);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(83, 16);
            this.radioButton2.TabIndex = 0;
            this.radioButton2.Text = "所有子结点";
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // rbDiectChild
            // 
            this.rbDiectChild.AutoSize = true;
            this.rbDiectChild.Checked = true;
            this.rbDiectChild.Location = new System.Drawing.Point(7, 21);
            this.rbDiectChild.Name = "rbDiectChild";
            this.rbDiectChild.Size = new System.Drawing.Size(95, 16);
            this.rbDiectChild.TabIndex = 0;
            this.rbDiectChild.TabStop = true;
            this.rbDiectChild.Text = "直接下级节点";
            this.rbDiectChild.UseVisualStyleBackColor = true;
            // 
            // gbGatherDirection
            // 
            this.gbGatherDirection.Controls.Add(this.rbMinus);
            this.gbGatherDirection.Controls.Add(this.rbGroup);
            this.gbGatherDirection.Location = new System.Drawing.Point(23, 279);
            this.gbGatherDirection.Margin = new System.Windows.Forms.Padding(3, 15, 3, 3);
            this.gbGatherDirection.Name = "gbGatherDirection";
            this.gbGatherDirection.Size = new System.Drawing.Size(107, 71);
            this.gbGatherDirection.TabIndex = 1;
            this.gbGatherDirection.TabStop = false;
            this.gbGatherDirection.Text = "汇总方向";
            // 
            // rbMinus
            // 
            this.rbMinus.AutoSize = true;
            this.rbMinus.Location = new System.Drawing.Point(6, 42);
            this.rbMinus.Name = "rbMinus";
            this.rbMinus.Size = new System.Drawing.Size(95, 16);
            this.rbMinus.TabIndex = 0;
            this.rbMinus.Text = "调整到差额表";
            this.rbMinus.UseVisualStyleBackColor = true;
            // 
            // rbGroup
            // 
            this.rbGroup.AutoSize = true;
            this.rbGroup.Checked = true;
            this.rbGroup.Location = new System.Drawing.Point(6, 20);
            this.rbGroup.Name = "rbGroup";
            this.rbGroup.Size = new System.Drawing.Size(83, 16);
            this.rbGroup.TabIndex = 0;
            this.rbGroup.TabStop = true;
            this.rbGroup.Text = "汇总至集团";
            this.rbGroup.UseVisualStyleBackColor = true;
            // 
            // chkShowCfsTable
            // 
            this.chkShowCfsTable.AutoSize = true;
            this.chkShowCfsTable.Location = new System.Drawing.Point(23, 356);
            this.chkShowCfsTable.Name = "chkShowCfsTable";
            this.chkShowCfsTable.Size = new System.Drawing.Size(108, 16);
            this.chkShowCfsTable.TabIndex = 2;
            this.chkShowCfsTable.Text = "汇总合并基础表";
            this.chkShowCfsTable.UseVisualStyleBackColor = true;
            this.chkShowCfsTable.Visible = false;
            // 
            // NodeGatherCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.plTree);
            this.Controls.Add(this.plRight);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "GatherTModel";
            modelDefine1.Name = "GatherNModel";
            modelDefine1.Provider = this.NodeGatherProviderSource;
            modelDefine1.ProviderType = "UI.CS.Gather.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Required;
            modelDefine2.IsPostBack = false;
            modelDefine2.ModelType = "NodeGatherHelperTModel";
            modelDefine2.Name = "NodeGatherHelperNModel";
            modelDefine2.Provider = this.providerNodeGatherHelper;
            modelDefine2.ProviderType = "UI.CS.NodeGatherHelper.Provider";
            modelDefine2.References = null;
            modelDefine2.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Required;
            this.Models.Add(modelDefine1);
            this.Models.Add(modelDefine2);
            this.Name = "NodeGatherCtrl";
            this.Size = new System.Drawing.Size(539, 511);
            this.plRight.ResumeLayout(false);
            this.plRight.PerformLayout();
            this.gbGatherRange.ResumeLayout(false);
            this.gbGatherRange.PerformLayout();
            this.gbGatherDirection.ResumeLayout(false);
            this.gbGatherDirection.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion


        private Panel plTree;
        private FlowLayoutPanel plRight;
        private Button btnGather;
        private Button btnCheck;
        private Button btnFormSelect;
        private Button btnFloatSetting;
        private Button btnClose;
        private GroupBox gbGatherDirection;
        private RadioButton rbMinus;
        private RadioButton rbGroup;
        private GroupBox gbGatherRange;
        private RadioButton radioButton2;
        private RadioButton rbDiectChild;
        /// <summary>
        /// Binds this control's properties to GatherNModel, including exposing ReturnObj as
        /// "ActionResult".
        /// </summary>
        private ProviderSource NodeGatherProviderSource;
        private CheckBox chkShowCfsTable;
        /// <summary>
        /// Binds ShowGatherCfsTable, CurTaskId and GatherFormIdList to NodeGatherHelperNModel.
        /// </summary>
        private ProviderSource providerNodeGatherHelper;

    }
}
