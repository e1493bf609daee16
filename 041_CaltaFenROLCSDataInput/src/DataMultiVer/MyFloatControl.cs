using System;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.DataInput.DataMultiVer
{
    public partial class MyFloatControl : CaltaFen.ROL.UI.Window.UIControl
    {
        public int FloatRegId { get; set; }//取消注册ID
        public int TaskId { get; set; }//任务ID
        public string DataAreaCode { get; set; }//数据域编码
        public com.miletra.expression.common.NameValueSet MasterKeys { get; set; }//主键集合
        public int FormId { get; set; }//公式方案编号
        public string VersionId { get; set; }
        public CaltaFen.ROL.UI.Controls.Grid.FormData FormData { get; set; }//formdata
        public int TotalPage { get; set; }//总页数
        public int CurrentPageIndex { get; set; }//当前页数

        public MyFloatControl()
        {
            InitializeComponent();
            DomainName = "DataMulti";
        }

        /// <summary>
        /// 构造函数,传入取消注册的Id
        /// </summary>
        /// <param name="floatRegId"></param>
        public MyFloatControl(int floatRegId)
        {
            InitializeComponent();
            DomainName = "DataMulti";
            FloatRegId = floatRegId;
        }

        /// <summary>
        /// 执行分页的控制逻辑
        /// </summary>
        public void MyAction()
        {
            // Every call to MyAction restarts paging at page 1. CurrentPageIndex is bound by name
            // in providerSource1, so the reset page index is part of what the model sees.
            CurrentPageIndex = 1;
            // DomainName is set before the action runs, so the "DataMulti" value set by the
            // constructors applies to this call.
            DomainName = "DataMulti";
            this.Action("ModelNFloatRegIncrmtDetail.InitFloatIncrmtDetail");
        }

        /// <summary>
        /// 执行选择某页数据的控制逻辑
        /// </summary>
        public void PageSelect()
        {
            // Unlike MyAction, this keeps CurrentPageIndex as it is and loads whatever page is
            // currently set.
            this.Action("ModelNFloatRegIncrmtDetail.PageSelect");
        }
    }
}
