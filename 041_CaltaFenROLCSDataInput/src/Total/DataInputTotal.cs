using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.DataInput.Total
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    /// <summary>
    /// 自动合计方式设置：客户端窗口，数据由服务端模型 CS/TotalModel（ModelNDataInputTotal）提供。
    /// Init 给出 FloadTotal（每个指标一段 "指标：标题`"，其后每个级次 "id:True|False`"，段尾 "~"），
    /// 确定时把选中的级次（逗号分隔）作为 FloadGrade 提交，取消时发 Cancle。
    /// </summary>
    public class DataInputTotal : UIControl
    {
        /// <summary>
        /// 合计模型的数据项（TotalModelConst 的各项）：引擎按本类的属性名收发模型的各项
        /// </summary>
        public class Provider
        {
            public string FloadTotal { get; set; }
            public string FloadGrade { get; set; }
            public bool FloadOnlySum { get; set; }
        }

        // The model name as TotalModelConst gives it; its ModelType "ModelTDataInputTotal" names no class,
        // so the type is the server model's full name, by which the engine finds it.
        private const string ModelName = "ModelNDataInputTotal";
        private const string ModelType = "CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS.TotalModel";

        private readonly ProviderSource _providerSource = new ProviderSource();
        private readonly TreeView _tvGrades = new TreeView();
        private readonly CheckBox _chkOnlySum = new CheckBox();
        private readonly Button _btnOk = new Button();
        private readonly Button _btnCancel = new Button();

        public DataInputTotal()
        {
            _tvGrades.CheckBoxes = true;
            _tvGrades.Location = new System.Drawing.Point(12, 12);
            _tvGrades.Size = new System.Drawing.Size(320, 220);
            _chkOnlySum.Text = "只显示合计数据";
            _chkOnlySum.AutoSize = true;
            _chkOnlySum.Location = new System.Drawing.Point(12, 242);
            _btnOk.Text = "确定";
            _btnOk.Location = new System.Drawing.Point(176, 270);
            _btnOk.Click += BtnOk_Click;
            _btnCancel.Text = "取消";
            _btnCancel.Location = new System.Drawing.Point(258, 270);
            _btnCancel.Click += BtnCancel_Click;
            Controls.Add(_tvGrades);
            Controls.Add(_chkOnlySum);
            Controls.Add(_btnOk);
            Controls.Add(_btnCancel);
            Size = new System.Drawing.Size(346, 306);

            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "FloadTotal", Name = "FloadTotal" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "FloadGrade", Name = "FloadGrade" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "FloadOnlySum", Name = "FloadOnlySum" });
            ModelDefine modelDefine = new ModelDefine();
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = ModelType;
            modelDefine.Name = ModelName;
            modelDefine.Provider = _providerSource;
            modelDefine.ProviderType = typeof(Provider).FullName;
            modelDefine.References = null;
            modelDefine.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Show;
            Models.Add(modelDefine);
            Load += DataInputTotal_Load;
        }

        /// <summary>浮动区域的合计指标（分号分隔）</summary>
        public string FloadCode { get; set; }

        /// <summary>选中的合计级次（逗号分隔）</summary>
        public string FloadGrade { get; set; }

        /// <summary>只显示合计数据</summary>
        public bool FloadOnlySum { get; set; }

        /// <summary>各指标及其级次（服务端给出）</summary>
        public string FloadTotal { get; set; }

        private void DataInputTotal_Load(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                ParentForm.AcceptButton = _btnOk;
                ParentForm.CancelButton = _btnCancel;
            }
            Action(ModelName + ".Init");
            _tvGrades.Nodes.Clear();
            foreach (string block in (FloadTotal ?? "").Split(new[] { '~' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = block.Split(new[] { '`' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    continue;
                }
                TreeNode fieldNode = _tvGrades.Nodes.Add(parts[0]);
                for (int i = 1; i < parts.Length; i++)
                {
                    int split = parts[i].LastIndexOf(':');
                    if (split <= 0)
                    {
                        continue;
                    }
                    string id = parts[i].Substring(0, split);
                    TreeNode levelNode = fieldNode.Nodes.Add(string.Format("第{0}级", i));
                    levelNode.Tag = id;
                    levelNode.Checked = parts[i].Substring(split + 1).Equals("True", StringComparison.OrdinalIgnoreCase);
                }
            }
            _tvGrades.ExpandAll();
            _chkOnlySum.Checked = FloadOnlySum;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            List<string> grades = new List<string>();
            foreach (TreeNode fieldNode in _tvGrades.Nodes)
            {
                foreach (TreeNode levelNode in fieldNode.Nodes)
                {
                    if (levelNode.Checked && levelNode.Tag != null)
                    {
                        grades.Add(levelNode.Tag.ToString());
                    }
                }
            }
            FloadGrade = string.Join(",", grades);
            FloadOnlySum = _chkOnlySum.Checked;
            // With no level chosen the model treats the submit as a cancel.
            Action(ModelName + ".Submit");
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.OK;
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            Action(ModelName + ".Cancle");
            this.FormClose();
        }
    }
}
