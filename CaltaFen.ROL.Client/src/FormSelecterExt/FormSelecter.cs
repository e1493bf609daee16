using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.FormSelecterExt
{
    /// <summary>
    /// 表单选择: the forms of a task as a check list, the default form checked. With a formula
    /// scheme set, only the forms that have formulas in that scheme are offered.
    /// </summary>
    public class FormSelecter : UserControl
    {
        private readonly CheckedListBox _formList;

        public FormSelecter()
        {
            _formList = new CheckedListBox();
            _formList.CheckOnClick = true;
            _formList.Dock = DockStyle.Fill;
            this.Controls.Add(_formList);
            this.Name = "FormSelecter";
        }

        /// <summary>
        /// 默认选中的表单ID
        /// </summary>
        public int DefaultFormId { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 财务提取公式方案ID，大于0时只列出该方案中有公式的表单
        /// </summary>
        public int EfdcFormulaSchemeId { get; set; }

        /// <summary>
        /// Lists the task's forms (through the client form cache) on first show.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            SetForms(CacheMgr.RuntimeFormController.QueryAllFormDefinesByTask(TaskId));
        }

        /// <summary>
        /// Fills the list with the given forms, less those without formulas in the scheme; the
        /// default form comes checked.
        /// </summary>
        public void SetForms(IEnumerable<FormDefine> forms)
        {
            IFormulaDefinitionsController fmlController = EfdcFormulaSchemeId > 0
                ? FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController() : null;
            _formList.Items.Clear();
            foreach (FormDefine form in forms)
            {
                if (fmlController != null && fmlController.GetAllFormulasInForm(EfdcFormulaSchemeId, form.ID).Count == 0)
                {
                    continue;
                }
                _formList.Items.Add(form, form.ID == DefaultFormId);
            }
        }

        /// <summary>
        /// 已选表单
        /// </summary>
        public List<FormDefine> SelectedForms
        {
            get
            {
                List<FormDefine> list = new List<FormDefine>();
                foreach (object item in _formList.CheckedItems)
                {
                    list.Add((FormDefine)item);
                }
                return list;
            }
        }
    }
}
