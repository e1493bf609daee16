/*
 * A Windows Forms base control for a drill-down query view. It holds the query's shared state in
 * public properties: filter conditions, the query panel, grid JSON, paging counters, Excel export
 * bytes and messages, the history flag and field and data-link maps. Subclasses fill in the empty
 * virtual hooks Init, LoadData, OnLoad and SetCellBackColor. InitializeComponent wires the
 * control's Load event to OnLoad, and BeforInit gives callers a public way to run Init. The
 * DataLinkChanged and AfterDataLoad events store their handlers in private delegate fields, and
 * each add and remove takes a lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using CaltaFen.ROL.Definitions.CS;
using CaltaFen.ROL.Definitions.VB;
using CaltaFen.ROL.Definitions.DataInput;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.Packages;
using CaltaFen.ROL.Dimension;
using CaltaFen.ROL.Portal.Modules.ShowGatherDetail;
using System.Windows.Forms;
using CaltaFen.ROL.Client.FormSelecterExt;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.Query.ShowDetail;
using CaltaFen.ROL.Query.ShowDetail.CS;
using CaltaFen.ROL.UI.QueryPanel.Common;
namespace CaltaFen.ROL.CS.CWExtraction.PenetrateQuery
{
    /// <summary>
    /// PenetrateBase的摘要说明。
    /// </summary>
    public class PenetrateBase : CaltaFen.ROL.UI.Window.UIControl
    {
        /// <summary>
        /// 必须的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// 数据关联变更处理函数
        /// </summary>
        private DataLinkChangedEventHalder DataLinkChangedEvent;

        /// <summary>
        /// 数据加载后处理事件
        /// </summary>
        private AfterDataLoadEvenetHalder AfterDataLoadEvent;
        /// <summary>
        /// 数据关联变化句柄
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void DataLinkChangedEventHalder(object sender, PenetrateEventArgs e);

        /// <summary>
        /// 首张表数据条件
        /// </summary>
        public GatherGridClass GatherGridMember
        {
            get;
            set;
        }

        /// <summary>
        /// 表间数据条件
        /// </summary>
        public GatherEntityClass GatherEntityMember
        {
            get;
            set;
        }

        /// <summary>
        /// 查询面板
        /// </summary>
        public QueryBlockItem QueryItem
        {
            get;
            set;
        }

        /// <summary>
        /// 数据格JSON
        /// </summary>
        public string GridData
        {
            get;
            set;
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string AlertMessage
        {
            get;
            set;
        }

        /// <summary>
        /// 周期配置
        /// </summary>
        public ListItems PeriodItems
        {
            get;
            set;
        }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalCount
        {
            // Nothing in this class derives PageCount or PageIndex from TotalCount, so whoever
            // sets these three must keep them consistent with each other.
            get;
            set;
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get;
            set;
        }

        /// <summary>
        /// 当前页索引
        /// </summary>
        public int PageIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 生成的excel文件
        /// </summary>
        public byte[] ExcelData
        {
            get;
            set;
        }

        /// <summary>
        /// 导出错误提示信息
        /// </summary>
        public string ExportMessage
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置标识，以区分是查询历史表还是现在表
        /// </summary>
        public bool IsHistory
        {
            // An auto-property bool starts as false, so the current table is queried unless a
            // caller sets this to true.
            get;
            set;
        }
        /// <summary>
        /// Like the other properties, this has no backing logic or validation and stays null until
        /// something assigns it.
        /// </summary>
        public FormData FormData
        {
            get;
            set;
        }
        /// <summary>
        /// TagValue-EntityId 键值对
        /// </summary>
        public Dictionary<string, string> EntityViewFinder { get; set; }

        /// <summary>
        /// 是否是从EFDC传过来的，默认为否
        /// </summary>
        public bool IsUsedByEFDC
        {
            // Defaults to false by the language default for bool, which matches the documented
            // default.
            get;
            set;
        }

        /// <summary>
        /// 字段索引
        /// </summary>
        public Dictionary<int,FieldItemDefine> FieldItems
        {
            // This and the other collection properties have no initializer, so they are null until
            // assigned and callers must set them before reading.
            get;
            set;
        }

        /// <summary>
        /// Efdc主题色
        /// </summary>
        public string EfdcColor
        {
            get;
            set;
        }

        /// <summary>
        /// 定义二级查询的数据关联
        /// </summary>
        public List<int> DataLinks
        {
            get;
            set;
        }

        /// <summary>
        /// 零式数据汇总
        /// </summary>
        public List<Dictionary<string, List<ShowItem>>> OrgGatherData
        {
            get;
            set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PenetrateBase()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            this.InitializeComponent();
        }

        /// <summary>
        /// 数据关联变化事件
        /// </summary>
        public event DataLinkChangedEventHalder DataLinkChanged
        {
            add
            {
                // Delegate += is a read, combine and write, so without the lock two concurrent
                // subscriptions could overwrite each other and lose a handler.
                lock (this)
                {
                    DataLinkChangedEvent += value;
                }
            }

            remove
            {
                lock (this)
                {
                    // Removal takes the same lock as add so that a concurrent add and remove
                    // cannot overwrite each other's result.
                    DataLinkChangedEvent -= value;
                }
            }

        }

        /// <summary>
        /// 触发数据关联变化事件
        /// </summary>
        protected virtual void OnDataLinkChanged(object sender, PenetrateEventArgs e)
        {
            // The field is null when no handler is attached, and invoking it then would throw
            // NullReferenceException.
            if (DataLinkChangedEvent != null)
                DataLinkChangedEvent(sender, e);
        }

        /// <summary>
        /// 加载数据后处理事件的句柄
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void AfterDataLoadEvenetHalder(object sender, PenetrateEventArgs e);

        /// <summary>
        /// 加载数据后处理事件
        /// </summary>
        public event AfterDataLoadEvenetHalder AfterDataLoad
        {
            add
            {
                lock (this)
                {
                    // Uses the same instance lock as DataLinkChanged, so the two events'
                    // subscriptions are serialized against each other as well.
                    AfterDataLoadEvent += value;
                }
            }

            remove
            {
                lock (this)
                {
                    AfterDataLoadEvent -= value;
                }
            }

        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 控件加载事件处理。
        /// </summary>
        private void PenetrateForm_Load(object sender, EventArgs e)
        {
            // InitializeComponent subscribes this handler to Load, so a subclass's OnLoad override
            // runs when the control is first loaded.
            this.OnLoad();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void BeforInit()
        {
            // This only forwards to the virtual Init, so the subclass's override decides what
            // initialization means. The caller decides whether it runs before LoadData.
            this.Init();
        }

        /// <summary>
        /// Empty by default, so a subclass that does not override it does nothing on load.
        /// </summary>
        protected virtual void OnLoad()
        { 
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public virtual void Init()
        { 
        }  

        /// <summary>
        /// 加载数据
        /// </summary>
        public virtual void LoadData()
        { 
        }

        /// <summary>
        /// 按数据关联的数量标记颜色
        /// </summary>
        protected virtual void SetCellBackColor()
        { 
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose call. Managed components are released
            // only on that path.
            if (disposing)
            {
                // InitializeComponent never assigns components, so it can still be null here. The
                // check avoids a NullReferenceException.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Runs on both the explicit and the finalizer path so that UIControl can release its
            // own resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PenetrateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PenetrateForm";
            this.Size = new System.Drawing.Size(452, 296);
            this.Load += new System.EventHandler(PenetrateForm_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
