/*
 * Wraps a window-model control that shows a notice and then runs the Start action of the model
 * named ModelNAutoUpload behind a busy indicator. Afterwards it shows any AlertMessage left on the
 * control. The constructor builds the control, whose InitializeComponent registers the model and
 * binds AlertMessage and SchemeId to its provider. Excute relies on that construction having
 * succeeded.
 */
using System;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Interface;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.Window.DataBind;
namespace CaltaFen.ROL.CS.DataInput
{
    // CaltaFen.ROL.ModelDefine is a namespace too; this keeps the name on the window model class.
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    /// <summary>
    /// 实体业务类型
    /// </summary>
    public class UploadProcessClass
    {
        /// <summary>
        /// Set by the constructor, and left null if building ModelControl throws.
        /// </summary>
        public ModelControl modelControl = null;
        /// <summary>
        /// 数据录入类型
        /// </summary>
        public UploadProcessClass()
        {
            try {
                modelControl =new ModelControl() ;
            } catch (Exception ex) {
                CommonMsgDlg.WarnDlg(ex.Message);
            }
        }
        public void Excute()
        {
                modelControl.Excute();
        }

        /// <summary>
        /// 上传进度的入口
        /// </summary>
        public class ModelControl : CaltaFen.ROL.UI.Window.UIControl
        {
            /// <summary>
            /// Created in InitializeComponent, where it becomes the model's provider and holds both
            /// property bindings.
            /// </summary>
            private ProviderSource providerSource1;
            private PropertyBinding propertyBinding1 = new PropertyBinding();
            private PropertyBinding propertyBinding2 = new PropertyBinding();
            private ModelDefine modelDefine1 = new ModelDefine();

            /// <summary>
            /// 构造函数
            /// </summary>
            public ModelControl()
            {
                InitializeComponent();//初始化界面
            }

            /// <summary>
            /// 执行
            /// </summary>
            public void Excute()
            {
                // The notice is shown before the busy indicator starts.
                CommonMsgDlg.MsgDlg("您当前的任务已经上报成功！由于您是最后一个执行上报的子任务，系统将自动触发总任务的运算审核指令，在该界面点击【确定】后请不要再刷新页面同时不要强制关闭浏览器，耐心等待，以免出现问题影响总任务流转！");

                try
                {
                    // The finally block ends the indicator even when the action throws.
                    ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                    // The model name must match modelDefine1.Name, which InitializeComponent
                    // registers in Models.
                    Action("ModelNAutoUpload.Start");
                    // AlertMessage is bound to the provider, so the action can set it; a null or
                    // empty value shows nothing.
                    if (!String.IsNullOrEmpty(this.AlertMessage))
                    {
                        CommonMsgDlg.MsgDlg(AlertMessage);
                    }
                }
                finally
                {
                    ShowGIFProc.End();
                }

            }

            /// <summary>
            /// 提示信息
            /// </summary>
            public string AlertMessage { get; set; }

            /// <summary>
            /// 表样Id
            /// </summary>
            public int SchemeId { get; set; }

            #region 内部子程序
            #region 设计器生成的代码

            /// <summary>
            /// The model is added to Models and the bindings are added to providerSource1 here, so
            /// this must run before Action is called.
            /// </summary>
            private void InitializeComponent()
            {
                this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource();
                //
                // modeldefine1
                //
                this.modelDefine1.IsPostBack = false;
                this.modelDefine1.ModelType = "ModelTAutoUpload";
                this.modelDefine1.Name = "ModelNAutoUpload";
                this.modelDefine1.Provider = this.providerSource1;
                this.modelDefine1.ProviderType = "UI.CS.ModelTAutoUpload.Provider";//数据接口类型
                this.modelDefine1.References = null;
                this.modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Show;
                this.Models.Add(this.modelDefine1);
                //
                // PropertyBinding对象
                // 静态界面绑定
                //
                propertyBinding1.Control = this;
                propertyBinding1.Member = "AlertMessage";
                propertyBinding1.Name = "AlertMessage";
                propertyBinding2.Control = this;
                propertyBinding2.Member = "SchemeId";
                propertyBinding2.Name = "SchemeId";
                //
                // 数据提供者对象设置
                //
                this.providerSource1.Bindings.Add(propertyBinding1);
                this.providerSource1.Bindings.Add(propertyBinding2);
                this.providerSource1.CanSetNull = false;
            }


            #endregion
            #endregion


        }
    }
}
