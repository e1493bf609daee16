/*
 * Adds the single-print and batch-print buttons to the Group_Print subgroup of the toolbar of an
 * IPluggableFormStudioNew studio, and sets their state from the active form's type. Both buttons
 * are registered with a null callback. OnToolItemClick, Initialize and PlugOut are empty, so this
 * class handles no clicks itself and does nothing after PlugIn returns.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Plugin.Service;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.Plugin;
using System.Web;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.Controls.Provider;
using CaltaFen.ROL.UI.DataInput;
using System.Text.RegularExpressions;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Controls.Editor;

namespace CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.New
{
    [PluginInfo(UniqueCode = "PrintPlugin",
           Caption = "PrintPlugin", Description = "PrintPlugin", LoadOrder = "999999", RequiredPlugins = new string[] { })]
    public class PrintPlugin : IPlugin
    {
        IPluggableFormStudioNew _studio;
        IContext _context;

        public void PlugIn(IContext context, IStudio studio)
        {
            _studio = (IPluggableFormStudioNew)studio;
            _context = context;

            //打印
            ToolItem item = new ToolItem();
            item = new ToolItem() { Name = "print_print", Title = "打印", ImageCssClass = "datainput datainput-print", Target = "default", Style = "defaultGroupStyle", Group = "Group_Unit", SubGroup = "Group_Print", SubGroupTitle = "打印", IsClickByGroup = true, Order = "11" };
            _studio.ToolBar.AddItem(item, null);
            //打印全部
            item = new ToolItem() { Name = "DataInput_PrintAll", Title = "批量打印", ImageCssClass = "datainput datainput-print-batch", Target = "default", Style = "defaultGroupStyle", Group = "Group_Unit", SubGroup = "Group_Print", SubGroupTitle = "打印", Order = "11" };
            _studio.ToolBar.AddItem(item, null);
            var fd = _studio.FormSelector.ActiveFormDefine;
            // isForm is true only when an active form definition exists and its FormType is 事实,
            // 数据集 or 自定义. With no active form, fd is null and both buttons get false as their last
            // flag.
            var isForm = (fd != null && (fd.FormType == FormType.事实 || fd.FormType == FormType.数据集 || fd.FormType == FormType.自定义));
            _studio.ToolBar.UpdateItemState("print_print", true, isForm);
            _studio.ToolBar.UpdateItemState("DataInput_PrintAll", true, isForm);
            // Update is called only while Services.Inited is false. When services are already
            // initialized, PlugIn returns without calling it.
            if (!_studio.Services.Inited)
            {
                _studio.ToolBar.Update();
            }
        }

        public void OnToolItemClick(string name)
        {

        }

        public void Initialize(IContext context, IStudio studio)
        {

        }

        public void PlugOut(IContext context, IStudio studio)
        {

        }
    }
}
