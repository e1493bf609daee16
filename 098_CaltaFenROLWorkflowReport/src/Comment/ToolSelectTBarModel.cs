/*
 * Builds the comment dialog's toolbar with three clickable buttons, "同步批注", "确定" and "取消". Each
 * button is 180 wide, targets "default" and uses the same image class. All three route their
 * clicks to the one Command handler, which receives a name string. Update runs once, after all
 * items are added.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    [Model]
    public class ToolSelectTBarModel : WebToolbar
    {
        private const string Target = "default";
        public override void OnLoad(System.Web.HttpContext context)
        {
            base.OnLoad(context);
            AddToolItem(true, "btnInphase", "同步批注", Target, 180, "datainput-newgroup", Command);
            AddToolItem(true, "btnSubmit", "确定", Target, 180, "datainput-newgroup", Command);
            AddToolItem(true, "btnCancel", "取消", Target, 180, "datainput-newgroup", Command);
            Update();
        }
        /// <summary>
        /// Copies the arguments one to one into a ToolItem and registers onClick with it through
        /// AddItem.
        /// </summary>
        private void AddToolItem(bool canClick, string name, string title, string target, int width, string imageCss, ToolBarItemClick onClick)
        {
            ToolItem item = new ToolItem()
            {
                CanClick = canClick,
                Name = name,
                Title = title,
                Width = width,
                Target = target,
                ImageCssClass = imageCss,
            };
            AddItem(item, onClick);
        }
        protected void Command(string name)
        {
             
        }
    }
}
