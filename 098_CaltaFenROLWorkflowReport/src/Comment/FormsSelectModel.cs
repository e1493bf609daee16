/*
 * Drives a form-selection dialog. The provider carries an operation name and candidate form ids,
 * and OnSubmit sends a FormsSelectMessage built from them to the model's listeners. The provider's
 * Forms array becomes SelectedForms, so what is sent is exactly the Forms value at submit time.
 */
using System.Web;

using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    public class FormsSelectProvider : IFormsSelectProvider
    {

        /// <summary>
        /// 操作串
        /// </summary>
        public string OperateName { get; set; }

        /// <summary>
        /// 待选表单列表
        /// </summary>
        public int[] Forms { get; set; }
    }

    public class FormsSelectModel : Model<IFormsSelectProvider>, IFormsSelectModel
    {
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
        }

        public void OnSubmit()
        {
            this.SendMessage(new FormsSelectMessage(this.Provider.Forms, this.Provider.OperateName));
        }
    }

    public class FormsSelectMessage
    {

        public int[] SelectedForms { get; set; }


        public string OperationName { get; set; }

        /// <summary>
        /// Leaves both properties null.
        /// </summary>
        public FormsSelectMessage()
        { }

        public FormsSelectMessage(
            int[] selectForms,
            string operateName)
        {
            this.SelectedForms = selectForms;
            this.OperationName = operateName;

        }

    }
}
