/*
 * Binds four properties to model items of the same name and registers the pick-up option model in
 * the constructor. OnLoad marks the step as cancelled. Only the OK button clears that flag, copies
 * the checkbox into IsChecked and runs Submit, then closes the host form with OK. Cancel sets the
 * flag again and closes with Cancel, so callers check IsCancle before reading LogInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.DataInput.PickUp
{
    /// <summary>
    /// 提取参数确认：上期数提取向导的最后一步。确定时把选中的表单、实体与"覆盖已有数据"选项提交给
    /// 服务器模型 ModelTPickUpOption（动作 Submit），服务器发出向导结果并把提取日志写回 LogInfo。
    /// </summary>
    public class PickUpOption : UIControl
    {
        private const string ModelName = "ModelNPickUpOption";
        private const string ActionSubmit = "Submit";

        private readonly CheckBox chkReplace;

        /// <summary>
        /// 选中的表单ID
        /// </summary>
        public List<string> FormSelectResult { get; set; }

        /// <summary>
        /// 选中的实体key，为空时服务器只取当前实体
        /// </summary>
        public List<string> EntityKeys { get; set; }

        /// <summary>
        /// 是否覆盖已有数据
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// 提取日志（服务器写回）
        /// </summary>
        public string LogInfo { get; set; }

        /// <summary>
        /// 用户取消了提取
        /// </summary>
        public bool IsCancle { get; set; }

        public PickUpOption()
        {
            var provider = new ProviderSource();
            // Item name and member name are the same string, so the model's items carry these
            // property names. IsCancle is not bound and stays on the client.
            foreach (string name in new[] { "IsChecked", "FormSelectResult", "EntityKeys", "LogInfo" })
            {
                var binding = new PropertyBinding();
                binding.Control = this;
                binding.Member = name;
                binding.Name = name;
                provider.Bindings.Add(binding);
            }
            var modelDefine = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            modelDefine.Name = ModelName;
            modelDefine.ModelType = "ModelTPickUpOption";
            // The provider define is this control's own type, whose properties carry the bound
            // values.
            modelDefine.ProviderType = typeof(PickUpOption).FullName;
            modelDefine.Provider = provider;
            modelDefine.IsPostBack = false;
            Models.Add(modelDefine);

            Size = new Size(300, 110);
            chkReplace = new CheckBox { Text = "覆盖已有数据", AutoSize = true, Location = new Point(20, 20) };
            var btnOk = new Button { Text = "确定", Location = new Point(120, 65), Size = new Size(75, 23) };
            var btnCancel = new Button { Text = "取消", Location = new Point(205, 65), Size = new Size(75, 23) };
            btnOk.Click += BtnOkClick;
            btnCancel.Click += BtnCancelClick;
            Controls.Add(chkReplace);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Closing the window without OK counts as cancelled.
            IsCancle = true;
            base.OnLoad(e);
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            IsCancle = false;
            // IsChecked is copied before the action so the submitted value matches the checkbox at
            // click time. FormSelectResult and EntityKeys go out exactly as the caller set them.
            IsChecked = chkReplace.Checked;
            Action(ModelName + "." + ActionSubmit);
            if (ParentForm != null)
            {
                // DialogResult is set before FormClose so the caller can tell an OK close from a
                // cancel.
                ParentForm.DialogResult = DialogResult.OK;
            }
            FormClose();
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            IsCancle = true;
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.Cancel;
            }
            FormClose();
        }
    }
}
