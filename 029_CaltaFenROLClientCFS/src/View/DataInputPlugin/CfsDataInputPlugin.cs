/*
 * Adds handlers to a data-input studio's toolbar. PlugIn must run first: it stores the studio
 * every other member uses, registers OnToolItemClick and tracks the active form and the selected
 * entity through selector callbacks. A filter button recolours its strip, reloads the form and
 * sets Form_DataWritable in the studio's user data. Other buttons open frmSi or OtherCompanyData
 * for the current entity. The last clicked item is kept so that an entity change can reset the
 * colours and re-highlight the all-records button.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using CaltaFen.Nep;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Interfaces;
using CaltaFen.ROL.CS.DataInput;
using CaltaFen.ROL.Client.CFS.Task.Web_References;
using CaltaFen.ROL.Client.CFS.View.CldCalc;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.Communicate;

namespace CaltaFen.ROL.Client.CFS.View.DataInputPlugin
{
    public class CfsDataInputPlugin : IPlugin
    {
        /// <summary>
        /// Set in PlugIn and read by every other member, so Initialize and the click handlers need
        /// PlugIn to have run.
        /// </summary>
        private ICsPluggableFormStudio _studio;
        private ICsFormSelector formSelector;
        private ICsEntitySelector entitySelector;
        /// <summary>
        /// Last toolbar item clicked, kept so OnEntityAfterSelect can recolour its strip; it is
        /// null until the first click.
        /// </summary>
        private ToolStripItem toolScripItem;

        /// <summary>
        /// 生成工具条的各个按钮
        /// </summary>
        /// <param name="context"></param>
        /// <param name="studio"></param>
        public void PlugIn(IContext context, IStudio studio)
        {
            // The cast throws InvalidCastException if studio is not an ICsPluggableFormStudio.
            _studio = (ICsPluggableFormStudio)studio;
            //
            InitToolBar();
            //
            InitFormSelector();

            InitEntitySelector();

        }

        private void InitToolBar()
        {
            IPFSToolBar toolBar = _studio.ToolBar;
            IPFSToolBarEx toolBarEx = toolBar as IPFSToolBarEx;
            // Only the extended toolbar exposes OnToolItemClick, so with a plain toolbar no click
            // handler is registered.
            if (toolBarEx == null)
            {
                return;
            }

            toolBarEx.OnToolItemClick.Add(new ActiveToolItemClick(OnToolItemClick));
        }

        private void InitFormSelector()
        {
            formSelector = _studio.FormSelector;
            formSelector.AfterFormChange.Add(new ActiveCsFormChange(OnAfterCsFormChanged));
        }

        /// <summary>
        /// 窗体标题
        /// </summary>
        public string CurrentFormTitle { get; set; }

        /// <summary>
        /// 当前窗体、实体
        /// </summary>
        public string CurrentEntityTitle { get; set; }

        /// <summary>
        /// Id of the active form, updated by OnAfterCsFormChanged and copied into the
        /// OtherCompanyData dialog.
        /// </summary>
        public int CurrentFormId { get; set; }
        /// <summary>
        /// 实体ID
        /// </summary>
        public string EntityId { get; set; }
        /// <summary>
        /// 当前窗体变化
        /// </summary>
        /// <param name="oldformid"></param>
        /// <param name="newformid"></param>
        /// <param name="e"></param>
        private void OnAfterCsFormChanged(int oldformid, int newformid, EventArgs e)
        {
            // The title and id are what the OtherCompanyData caption and its FormTitle and FormId
            // use.
            this.CurrentFormTitle = formSelector.ActiveFormDefine.SubTitle;
            this.CurrentFormId = newformid;
        }

        private void InitEntitySelector()
        {
            entitySelector = _studio.EntitySelector;
            entitySelector.OnAfterEntitySelect.Add(new EntitySelectNotify(OnEntityAfterSelect));
        }

        /// <summary>
        /// 当前实体发生变化
        /// </summary>
        /// <param name="allentitykeys"></param>
        /// <param name="entitytableid"></param>
        /// <param name="newentitykey"></param>
        /// <param name="title"></param>
        private void OnEntityAfterSelect(com.miletra.expression.common.NameValueSet allentitykeys, int entitytableid, object newentitykey, string title)
        {
            CurrentEntityTitle = title;
            // Only the first entry of allentitykeys, as a string, becomes EntityId, the company
            // code that the service calls in DefaultToolItemClick use.
            EntityId = allentitykeys[0].ToString();
            IPFSToolBar toolBar = _studio.ToolBar;
            CsPFSToolBarBase csPFSToolBarBase = toolBar as CsPFSToolBarBase;

            // Recolouring needs the base toolbar's SetToolItemStyle, so without it only the entity
            // title and id are updated.
            if (csPFSToolBarBase == null)
            {
                return;
            }
            // There is nothing to reset until a button has been clicked. After that, a new entity
            // clears every item on the last clicked strip to white and highlights the all-records
            // item in blue, relabelling its OwnerItem. No data is reloaded here.
            if (toolScripItem != null)
            {
                ToolStripItem controls = toolScripItem;
                SetToolItemColor(controls);
                ToolItem toolItem = new ToolItem();
                ToolStripItem tsi = csPFSToolBarBase.SetToolItemStyle("ToolBarName_CfsDataInput_All", out toolItem);
                if (tsi != null)
                {
                    tsi.BackColor = System.Drawing.Color.Blue;
                    tsi.ForeColor = System.Drawing.Color.White;
                    tsi.OwnerItem.Text = "所有记录";
                    tsi.OwnerItem.ToolTipText = "所有记录";
                }
            }
        }

        private bool OnToolItemClick(string name, int code, CsDataInputEventArgs args)
        {
            return DefaultToolItemClick(name, code, args);
        }

        private void SetToolItemColor(ToolStripItem controls)
        {
            // An item that is not on any strip has nothing to recolour.
            if (controls.Owner == null)
            {
                return;
            }
            // Every item on the strip is reset to black on white before the caller highlights one.
            foreach (object obj in controls.Owner.Items)
            {
                ToolStripItem tsi = (obj as ToolStripItem);
                tsi.BackColor = System.Drawing.Color.White;
                tsi.ForeColor = System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Returns false only when the ChangingForm checks stop with a message; a failed login, an
        /// unknown name and every other path return true.
        /// </summary>
        private bool DefaultToolItemClick(string name, int code, CsDataInputEventArgs args)
        {

            // OtherInfo must hold the clicked ToolStripItem, or the direct cast throws; every
            // non-default case then reads its OwnerItem.
            ToolStripItem controls = (ToolStripItem)args.OtherInfo;
            toolScripItem = controls;

            // The five filter cases share one sequence: clear the colours, set the tooltip, run
            // the toolbar command, reload, set Form_DataWritable and highlight the clicked item.
            // Only all-records sets the flag true.
            switch (name)
            {
                case "ToolBarName_CfsDataInput_All":
                    SetToolItemColor(controls);
                    toolScripItem.OwnerItem.ToolTipText = "所有记录";
                    _studio.Services.ToolBarEx.Command();
                    _studio.CurFormEditor.LoadData();
                    _studio.Services.UserData["Form_DataWritable"] = true;
                    controls.BackColor = System.Drawing.Color.Blue;
                    controls.ForeColor = System.Drawing.Color.White;
                    break;
                case "ToolBarName_CfsDataInput_Ctted":
                    SetToolItemColor(controls);
                    toolScripItem.OwnerItem.ToolTipText = "已抵销";
                    _studio.Services.ToolBarEx.Command();
                    _studio.Services.UserData["Form_DataWritable"] = false;
                    _studio.CurFormEditor.LoadData();
                    controls.BackColor = System.Drawing.Color.Blue;
                    controls.ForeColor = System.Drawing.Color.White;
                    break;
                case "ToolBarName_CfsDataInput_UnCtt":
                    SetToolItemColor(controls);
                    toolScripItem.OwnerItem.ToolTipText = "未抵销";
                    _studio.Services.ToolBarEx.Command();
                    _studio.CurFormEditor.LoadData();
                    _studio.Services.UserData["Form_DataWritable"] = false;
                    controls.BackColor = System.Drawing.Color.Blue;
                    controls.ForeColor = System.Drawing.Color.White;
                    break;
                case "ToolBarName_CfsDataInput_MarginAdjust":
                    SetToolItemColor(controls);
                    toolScripItem.OwnerItem.ToolTipText = "差额调整";
                    _studio.Services.ToolBarEx.Command();
                    _studio.CurFormEditor.LoadData();
                    _studio.Services.UserData["Form_DataWritable"] = false;
                    controls.BackColor = System.Drawing.Color.Blue;
                    controls.ForeColor = System.Drawing.Color.White;
                    break;
                case "ToolBarName_CfsDataInput_InputAdjust":
                    SetToolItemColor(controls);
                    toolScripItem.OwnerItem.ToolTipText = "输入调整的记录";
                    _studio.Services.ToolBarEx.Command();
                    _studio.CurFormEditor.LoadData();
                    _studio.Services.UserData["Form_DataWritable"] = false;
                    controls.BackColor = System.Drawing.Color.Blue;
                    controls.ForeColor = System.Drawing.Color.White;
                    break;
                // frmSi opens only after four checks pass, in this order: a re-login with the
                // cached credentials, a system linked to the task and period, a non-empty company
                // tree under the entity and a stored calculation status. A failed login just
                // breaks out.
                case "ToolBarName_CfsDataInput_ChangingForm":
                    toolScripItem.OwnerItem.ToolTipText = "切换到抵销分录";
                    string loginName, loginPass, loginIP;
                    LoginInfoMgr.GetCurInfo(out loginName, out loginPass, out loginIP);
                    if(Proxy.Login(loginName,loginPass,loginIP).Result==false)
                    {
                        break;
                    }
                    var sysService = Proxy.GetInstance<ICldSystem>();
                    var cldSys = ManualCalcServiceNew.GetSysIdByTaskAndPeriod(_studio.Services.WorkingTaskId, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode);
                    if (cldSys==null)
                    {
                        MessageBox.Show("当前选择的任务时期没有关联体系", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }

                    // An empty company tree under EntityId is treated as a leaf unit, which is
                    // refused with a message.
                    if (ManualCalcServiceNew.GetDefaultCompanyTree(EntityId, _studio.Services.WorkingTaskId, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, -1).Count() == 0)
                    {
                        MessageBox.Show("叶子节点，不能做调整抵销分录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }

                    // Any stored status, whatever its value, counts as calculated.
                    bool isCalc = ManualCalcServiceNew.GetCalcStatus(-1, _studio.Services.WorkPeriod, EntityId, _studio.Services.WorkingTaskId,_studio.Services.DataAreaCode) != null;

                    if (!isCalc)
                    {
                        MessageBox.Show("当前单位没有做过合并计算", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    bool isUpsb = ManualCalcServiceNew.GetEntityDataState(_studio.Services.WorkingTaskId, _studio.Services.WorkPeriod, EntityId);

                    // The dialog gets the system, the task context and a node built from the
                    // current entity with an empty ParentDwzdm; isCalc is always true by this
                    // point.
                    frmSi cldSi = new frmSi();
                    cldSi.CldSys = cldSys;
                    cldSi.CldSysId = cldSys.CldSysId;
                    cldSi.TaskId = _studio.Services.WorkingTaskId;
                    cldSi.Period = _studio.Services.WorkPeriod;
                    cldSi.DataArea = _studio.Services.DataAreaCode;
                    cldSi.CurrentCompanyNode = new CldCompanyModel() { CompanyName = CurrentEntityTitle, DWZDM = EntityId, ParentDwzdm = "", IsCalculate = isCalc, IsUpSb = isUpsb };
                    var list = ManualCalcServiceNew.GetDefaultCompanyTree(EntityId, _studio.Services.WorkingTaskId, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, -1).ToList() ;
                    // Companies with a blank name, or with a DWZDM ending in "01", are left out; a
                    // code ending in "02" is kept.
                    var joinCldCompList = list.Where(cldcompany => cldcompany.CompanyName != "" && !cldcompany.DWZDM.EndsWith("01")).ToList();
                    cldSi.JoinCldCompList = joinCldCompList;
                    // ShowDialog blocks until the dialog closes; Dispose then frees it, because a
                    // form shown modally is not disposed on close.
                    cldSi.ShowDialog();
                    cldSi.Dispose();
                    break;
                case "ToolBarName_CfsDataInput_OtherCmpData":
                    toolScripItem.OwnerItem.ToolTipText = "对方单位数据";
                    // The caption joins the form and entity titles, which add nothing until the
                    // form and entity callbacks have fired.
                    OtherCompanyData otherCmpData = new OtherCompanyData();
                    otherCmpData.Text = CurrentFormTitle + "---" + CurrentEntityTitle + "对方单位数据";
                    otherCmpData.Name = "otherCompanyData";
                    otherCmpData.FormTitle = CurrentFormTitle;
                    otherCmpData.FormId = CurrentFormId;
                    otherCmpData.TaskId = _studio.Services.WorkingTaskId;
                    otherCmpData.Period = _studio.Services.WorkPeriod;
                    otherCmpData.DataAreaCode = _studio.Services.DataAreaCode;
                    otherCmpData.EntityId = EntityId;
                    otherCmpData.ShowDialog();
                    otherCmpData.Dispose();
                    break;
                // Unlike the filters, this only sets the tooltip and highlight, without clearing
                // other items or reloading.
                case "ToolBarName_CfsDataInput_UpLevelCld":
                    toolScripItem.OwnerItem.ToolTipText = "上级合并";
                    controls.BackColor = System.Drawing.Color.Blue;
                    controls.ForeColor = System.Drawing.Color.White;
                    break;
                // Unknown names are ignored and still return true.
                default:
                    break;
            }
            return true;
        }

        public void Initialize(IContext context, IStudio studio)
        {
            // This reads _studio, so PlugIn must run first. It highlights the all-records button
            // as the starting view.
            IPFSToolBar toolBar = _studio.ToolBar;
            CsPFSToolBarBase csPFSToolBarBase = toolBar as CsPFSToolBarBase;
            if (csPFSToolBarBase == null)
            {
                return;
            }
            ToolItem toolItem = new ToolItem();
            ToolStripItem tsi = csPFSToolBarBase.SetToolItemStyle("ToolBarName_CfsDataInput_All", out toolItem);
            if (tsi != null)
            {
                tsi.BackColor = System.Drawing.Color.Blue;
                tsi.ForeColor = System.Drawing.Color.White;
            }
        }

        public void PlugOut(IContext context, IStudio studio)
        {
        }
    }
}
