/*
 * A UI control that registers one model, ModelNContextMenu, and binds that model's provider to
 * this control's null-form dictionary, task id, period, data area code and entity keys. Requests
 * reach the model as named actions. The constructor runs InitializeComponent first, so the model
 * and its bindings exist before any action is sent.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;

namespace CaltaFen.ROL.CS.DataInput
{
    public class ModelControl : UIControl
    {
        public ModelControl()
        {
            InitializeComponent();
            DomainName = "ModelControl";
        }

        /// <summary>
        /// 取表单空单元格数量
        /// </summary>
        public void GetNullForms()
        {
            // The action string starts with the Name given to modelDefine1 in InitializeComponent,
            // so renaming the model there means changing this string too.
            this.Action("ModelNContextMenu.GetNullForms");
        }

        public Dictionary<int, bool> NullFormsDic { get; set; }

        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }
        public com.miletra.expression.common.NameValueSet EntityKeys { get; set; }

        private UI.Window.DataBind.ProviderSource providerSource1;
        private UI.Window.DataBind.PropertyBinding propertyBinding1 = new UI.Window.DataBind.PropertyBinding();
        private UI.Window.DataBind.PropertyBinding propertyBinding2 = new UI.Window.DataBind.PropertyBinding();
        private UI.Window.DataBind.PropertyBinding propertyBinding3 = new UI.Window.DataBind.PropertyBinding();
        private UI.Window.DataBind.PropertyBinding propertyBinding4 = new UI.Window.DataBind.PropertyBinding();
        private UI.Window.DataBind.PropertyBinding propertyBinding5 = new UI.Window.DataBind.PropertyBinding();
        private UI.Window.DataBind.PropertyBinding propertyBinding6 = new UI.Window.DataBind.PropertyBinding();
        private UI.Window.Core.ModelDefine modelDefine1 = new UI.Window.Core.ModelDefine();

        /// <summary>
        /// Each binding pairs a member name with the property of the same name on this control, and
        /// the provider sees the five bindings added to providerSource1.
        /// </summary>
        private void InitializeComponent()
        {
            this.providerSource1 = new UI.Window.DataBind.ProviderSource();

            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTContextMenu";
            modelDefine1.Name = "ModelNContextMenu";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "UI.CS.ModelTContextMenu.Provider";
            modelDefine1.References = null;
            modelDefine1.State = UI.Window.Core.ModelStateCode.Default;
            this.Models.Add(modelDefine1);
            propertyBinding1.Control = this;
            propertyBinding1.Member = "NullFormsDic";
            propertyBinding1.Name = "NullFormsDic";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "TaskId";
            propertyBinding2.Name = "TaskId";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "Period";
            propertyBinding3.Name = "Period";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "DataAreaCode";
            propertyBinding4.Name = "DataAreaCode";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "EntityKeys";
            propertyBinding5.Name = "EntityKeys";
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.CanSetNull = false;
        }
    }
}
