/*
 * Abstract base for user controls that keeps the selection state in static members, so every
 * derived control sees the same task, period, data area, version and current company. Setting
 * CurrentCompanyNode to a non-null code makes two service calls. The first fetches the company
 * list and splits it into joined companies and a margin-company upload flag. The second fetches
 * company info and stores the main and margin codes. TaskId, Period, DataArea, CmpVersionId and
 * CldSysId are read at that moment, so they need to be set first. Derived classes subscribe to
 * messages on load, unsubscribe on dispose, and share one lazily created MessageHandler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS;
using CaltaFen.ROL.Client.CFS.Task.Web_References;
using CaltaFen.ROL.Communicate;
using CaltaFen.ROL.UI.Window;
using CaltaFen.Framework.Msg;
using CaltaFen.CommonControl;

namespace CaltaFen.ROL.Client.CFS {
    public abstract class CfsUserControlBaseNew : UIControl, IMessageListener {

        public CfsUserControlBaseNew() {
            BackColor = System.Drawing.ColorTranslator.FromHtml("#EBEBEB");
        }

        protected override void OnLoad(EventArgs e) {
            // RegisterMessage runs before base.OnLoad, so the derived class subscribes before the
            // base class does its load handling.
            RegisterMessage();
            base.OnLoad(e);
        }

        /// <summary>
        /// Backing field for CurrentCompanyNode; its setter refreshes the related static fields
        /// before writing this one.
        /// </summary>
        protected static string _currentCompanyNode;

        protected static string _mainCompInfo;
        protected static string _marginCompInfo;

        /// <summary>
        /// Companies for the current node whose name is not empty and whose DWZDM does not end in
        /// "01".
        /// </summary>
        protected static List<CldCompanyModel> _joinCldCompList;

        private static MessageHandler _handler;

        /// <summary>
        /// Fills the sender's bounds with a vertical gradient, then draws a one-pixel border in the
        /// same colour on all four sides.
        /// </summary>
        protected void panel_Paint(object sender, PaintEventArgs e) {
            Control c = (Control)sender;
            var brush = new LinearGradientBrush(new Point(c.Location.X, c.Location.Y), new Point(c.Location.X, c.Location.Y + c.Height), Color.FromArgb(245, 247, 244), Color.FromArgb(238, 238, 238));

            var borderColor = Color.FromArgb(212, 208, 200);

            e.Graphics.FillRectangle(brush, c.Location.X, c.Location.Y, c.Width, c.Height);
            ControlPaint.DrawBorder(e.Graphics, c.ClientRectangle, borderColor, 1, ButtonBorderStyle.Solid,
                      borderColor, 1, ButtonBorderStyle.Solid,
                      borderColor, 1, ButtonBorderStyle.Solid,
                      borderColor, 1, ButtonBorderStyle.Solid);
        }

        #region 属性
        //当前单位上报 ,是否已经全部提交数据
        //@param true 是 false否 
        protected bool CompanyNodeUpSbState {
            // False when either the status map or the current node is missing, or when the node
            // has no entry; otherwise the node's upload flag.
            get {
                if (CompanyStatus == null || CurrentCompanyNode == null) {
                    return false;
                }
                return CompanyStatus.ContainsKey(CurrentCompanyNode) && CompanyStatus[CurrentCompanyNode].UploadState;
            }
        }


        /// <summary>
        /// Upload flag of the first non-empty-named company whose DWZDM ends in "01", or false when
        /// none matches; left unchanged when the company query returns nothing.
        /// </summary>
        protected static bool MarginCompanyNodeUpSbState { get; private set; }
        protected override void Dispose(bool disposing) {
            // Unsubscribes before the base class disposes, mirroring the registration in OnLoad.
            UnRegisterMessage();
            base.Dispose(disposing);
        }

        public static int TaskId { get; set; }
        public static string Period { get; set; }
        public static int CldSysId { get; set; }
        public static CldSystem CldSys { get; set; }
        public static int CmpVersionId { get; set; }
        public static string DataArea { get; set; }
        /// <summary>
        /// Returns the node text, or its second "|" segment when the text contains "|"; for
        /// example, "0101|Head office" gives "Head office". Returns an empty string when the node
        /// is unknown.
        /// </summary>
        protected static string CurrentCompanyName {
            get {
                if (CompanyTreeNode != null && CurrentCompanyNode != null && CompanyTreeNode.ContainsKey(CurrentCompanyNode)) {
                    var node = CompanyTreeNode[CurrentCompanyNode];
                    if (!node.Text.Contains("|")) {
                        return node.Text;
                    }
                    return node.Text.Split('|')[1];
                }
                else {
                    return "";
                }
            }
        }
        protected static Dictionary<string, TreeNode> CompanyTreeNode { get; set; }

        public static string MainCompInfo {
            get {
                return _mainCompInfo;
            }
            set {
                _mainCompInfo = value;
            }
        }

        public static string MarginCompInfo {
            get {
                return _marginCompInfo;
            }
            set {
                _marginCompInfo = value;
            }
        }

        public static string CurrentCompanyNode {
            get {
                return _currentCompanyNode;
            }
            set {
                // A null value skips both lookups, so the joined list, margin flag and company
                // codes keep their old values.
                if (value != null) {

                    var companyCode = value;
                    CldCompanyModel[] compnyss = ManualCalcServiceNew.GetCompanys(TaskId, Period, DataArea, CmpVersionId, companyCode);

                    if (compnyss != null && compnyss.Count() > 0) {
                        // Example: DWZDM "1002" lands in the joined list, while "1001" feeds the
                        // margin flag below.
                        _joinCldCompList = compnyss.Where(cldcompany => cldcompany.CompanyName != "" && !cldcompany.DWZDM.EndsWith("01")).ToList();
                        var joincldcomp = compnyss.Where(cldcompany => cldcompany.CompanyName != "" && cldcompany.DWZDM.EndsWith("01"));
                        if (joincldcomp != null && joincldcomp.Count() > 0) {
                            MarginCompanyNodeUpSbState = joincldcomp.ToList()[0].IsUpSb;
                        }
                        else {
                            MarginCompanyNodeUpSbState = false;
                        }
                    }
                    else {
                        // Set to an empty list rather than null, so readers of JoinCldCompList get
                        // a list after a null or empty query result.
                        _joinCldCompList = new List<CldCompanyModel>();
                    }

                    ICompanyQueryController _ctrl = Proxy.GetInstance<ICompanyQueryController>();

                    // A missing SeftCompany or MarginCompany part sets the matching stored code to
                    // null.
                    CfsCompanyInfo data = _ctrl.GetCompanyInfoByCode(TaskId, Period, DataArea, CmpVersionId, CldSysId, companyCode);
                    if (data.SeftCompany != null) {
                        _mainCompInfo = data.SeftCompany.Code;
                    }
                    else {
                        _mainCompInfo = null;
                    }

                    if (data.MarginCompany != null) {
                        _marginCompInfo = data.MarginCompany.Code;
                    }
                    else {
                        _marginCompInfo = null;
                    }

                }

                // 当value等于null时,避免报错
                _currentCompanyNode = value;
            }
        }

        /// <summary>
        /// Returns the same list the setter built; it is null until a non-null company code has
        /// been assigned once.
        /// </summary>
        public static List<CldCompanyModel> JoinCldCompList {
            get {
                return _joinCldCompList;
            }
        }

        /// <summary>
        /// Keyed by company code; CompanyNodeUpSbState reads this map.
        /// </summary>
        protected static Dictionary<string, CompanyStatusData> CompanyStatus { get; set; }

        #endregion

        #region 抽象方法
        public abstract void RegisterMessage();
        public abstract void UnRegisterMessage();
        public abstract void OnMessage(object sender, object msg);
        #endregion

        #region 委托
        public event EventHandler<CancelEventArgs> FunTabClosing;

        /// <summary>
        /// Passes the caller's args through, so a handler can set Cancel to stop the close; does
        /// nothing when nobody subscribes.
        /// </summary>
        public void InvokeFunTabClosing(object sender, CancelEventArgs args) {
            if (FunTabClosing != null)
                FunTabClosing(sender, args);
        }

        /// <summary>
        /// The handler is created on first access and stored statically, so all instances share
        /// one.
        /// </summary>
        public MessageHandler MessageHandler {
            get {
                if (_handler == null) {
                    _handler = new MessageHandler();
                }
                return _handler;
            }
        }

        public void ShowProcessBar(string caption, string content) {
            ShowGIFProc.Start(caption, content);
        }

        public void CloseProcessBar() {
            ShowGIFProc.End();
        }

        /// <summary>
        /// Static, so a value set through one control is seen by every derived control.
        /// </summary>
        public static bool IsLockTab {
            get;
            set;
        }

        /// <summary>
        /// Per-company upload, calculation and completion flags with the company code; only
        /// UploadState is read in this class.
        /// </summary>
        protected class CompanyStatusData {
            public bool UploadState { get; set; }

            public bool CalcState { get; set; }

            public bool CompleteState { get; set; }

            public string CompanyCode { get; set; }

            public CompanyStatusData(bool uploadstate, bool calcstate, bool completestate, string companycode) {
                UploadState = uploadstate;
                CalcState = calcstate;
                CompanyCode = companycode;
                CompleteState = completestate;
            }
        }
        #endregion
    }
}
