/*
 * Adds print, print-preview and batch-print buttons to the toolbar of an IPluggableFormStudio,
 * recomputes their state on every toolbar refresh, and backs the print popup with the PrintSetting
 * control. PrintPlugin routes clicks through OnToolItemClick. Preview runs in place through
 * OnPreview, while print, template management and batch print open popup windows that receive the
 * working task id as a TaskId query parameter. Inside the print popup, Form1Model fills a dropdown
 * of print template groups for that task on first load. On a print or preview command it loads the
 * chosen group's template for the active form into the form editor. Each print and preview path
 * writes a trace log on completion and an exception log on failure through LogOutsideTransaction,
 * and none rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Plugin.Service;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.Plugin;
using System.Configuration;
using System.Web;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using System.Web.UI.WebControls;
using System.Web.UI;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.Controls.Provider;
using CaltaFen.ROL.UI.DataInput;
using System.Text.RegularExpressions;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Editor;
using CaltaFen.ROL.UI.Controls.Html;

[assembly: CaltaFen.ROL.UI.Plugin.PluginDefine(typeof(CaltaFen.ROL.UI.DataInput.Plugin.IPluggableFormStudio), typeof(CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.PrintPlugin))]

namespace CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin
{
    /// <summary>
    /// Bound to IPluggableFormStudio by the assembly-level PluginDefine attribute above. It shares
    /// the unique code PrintPlugin with the class in the New namespace.
    /// </summary>
    [PluginInfo(UniqueCode = "PrintPlugin",
          Caption = "PrintPlugin", Description = "PrintPlugin", LoadOrder = "999999", RequiredPlugins = new string[] { })]
    public class PrintPlugin : IPlugin
    {
        IPluggableFormStudio _studio;
        IContext _context;
        public void PlugIn(IContext context, IStudio studio)
        {
            _context = context;
            _studio = (IPluggableFormStudio)studio;
            //打印
            if ((null == _studio.EntitySelector.EntityData) || (_studio.EntitySelector.EntityKeys.Count == 0))
            {
                // Without entity data, or with an empty key set, PlugIn returns before adding any
                // button or hooking the refresh handler, so RefreshButtonStatus is never reached
                // for this studio.
                return;
            }
            // All three buttons use OnToolItemClick as their callback, and it dispatches on the
            // item Name.
            _studio.ToolBar.AddItem(new ToolItem
            {
                Name = "print_print",
                Title = "打印",
                ImageCssClass = "datainput datainput-print",
                Target = "default",
                SubGroup = "Group_Print",
                Group = "Group_Unit",
                Style = "defaultGroupStyle",
                SubGroupTitle = "打印",
                IsClickByGroup = true,
                Order = "11",
                Width = 70
            }, OnToolItemClick);
            _studio.ToolBar.AddItem(new ToolItem
            {
                Name = "print_preview",
                Title = "打印预览",
                ImageCssClass = "datainput datainput-print-preview",
                Target = "default",
                SubGroup = "Group_Print",
                Group = "Group_Unit",
                Style = "defaultGroupStyle",
                SubGroupTitle = "打印",
                IsClickByGroup = true,
                Order = "11",
                Width = 70
            }, OnToolItemClick);
            // Unlike print and preview, batch print does not set IsClickByGroup.
            _studio.ToolBar.AddItem(new ToolItem
            {
                Name = "print_print_all",
                Title = "批量打印",
                ImageCssClass = "datainput datainput-print-batch",
                Target = "default",
                SubGroup = "Group_Print",
                Group = "Group_Unit",
                Style = "defaultGroupStyle",
                SubGroupTitle = "打印",
                Order = "11",
                Width = 70
            }, OnToolItemClick);

            // Every toolbar refresh runs RefreshButtonStatus, which resets all states, so the
            // states set at the end of PlugIn last only until the first refresh.
            _studio.ToolBar.OnToolBarRefresh.Add(OnToolBarRefresh);
            //初始化打印界面的时候
            var isSurveyTask = SurveyFormHelper.IsSurveyTaskDefine(_studio.Services.WorkingTask.ID);
            // && binds tighter than ||, so this reads as (selector present and active type 多维动态表)
            // or survey task. A survey task disables all three buttons even when FormSelector is
            // null.
            if (_studio.FormSelector != null && _studio.FormSelector.ActiveFormType == CaltaFen.ROL.Definitions.FormType.多维动态表 || isSurveyTask)
            {
                _studio.ToolBar.UpdateItemState("print_print", false, false);
                _studio.ToolBar.UpdateItemState("print_preview", false, false);
                _studio.ToolBar.UpdateItemState("print_print_all", false, false);
            }
        }
        // Sets the default states first and applies the disabling block last, so that block always
        // wins for the three print buttons. Swapping the order would let the defaults re-enable
        // buttons on 多维动态表 forms or survey tasks.
        private void RefreshButtonStatus()
        {
            // The first flag is true only when the PrintTemplateEnabled app setting equals exactly
            // "true". A missing key gives null, and a value such as "True" also gives false.
            _studio.ToolBar.UpdateItemState("print_template", ConfigurationSettings.AppSettings["PrintTemplateEnabled"] == "true", true);
            var fd = _studio.FormSelector != null ? _studio.FormSelector.ActiveFormDefine : null;
            // Same form-type rule as in PlugIn: only 事实, 数据集 and 自定义 forms make isForm true, and a
            // null selector or null form definition makes it false.
            var isForm = (fd != null && (fd.FormType == (CaltaFen.ROL.Definitions.FormType.事实) || fd.FormType == (CaltaFen.ROL.Definitions.FormType.数据集) || fd.FormType == (CaltaFen.ROL.Definitions.FormType.自定义)));
            // Preview is reset to enabled here, so only the block below can disable it.
            _studio.ToolBar.UpdateItemState("print_print", isForm, true);
            _studio.ToolBar.UpdateItemState("print_preview", true, true);

            // IsSingleForm defaults to false when UserData lacks the key. A stored value that is
            // not a boxed bool makes the cast throw.
            bool IsSingleForm = false;
            if (_studio.Services.UserData.ContainsKey("IsSingleForm"))
            {
                IsSingleForm = (bool)_studio.Services.UserData["IsSingleForm"];
            }
            // Both flags are the negation of IsSingleForm. For example, IsSingleForm true gives
            // (false, false) and a missing key gives (true, true).
            _studio.ToolBar.UpdateItemState("print_print_all", !IsSingleForm, !IsSingleForm);

            var IsSurveyTask = SurveyFormHelper.IsSurveyTaskDefine(_studio.Services.WorkingTask.ID);
            // print_template is left out of this block, so it keeps the state derived from the
            // configuration setting.
            if (_studio.FormSelector != null && _studio.FormSelector.ActiveFormType == CaltaFen.ROL.Definitions.FormType.多维动态表 || IsSurveyTask)
            {
                _studio.ToolBar.UpdateItemState("print_print", false, false);
                _studio.ToolBar.UpdateItemState("print_preview", false, false);
                _studio.ToolBar.UpdateItemState("print_print_all", false, false);
            }
        }
        private void OnToolBarRefresh()
        {
            RefreshButtonStatus();
        }

        // Names that match no case fall through to default and do nothing.
        public void OnToolItemClick(string name)
        {
            switch (name)
            {
                case "print_print":
                    // The 240×120 popup only hosts PrintSetting. Printing itself happens later
                    // through that control's Command when it receives the print command.
                    _studio.Services.OpenWindow(new WebWindowDefine("打印",
                  "~/Modules/DataInput/DataInput/Plugins/PrintPlugin/PrintSetting.ascx?TaskId=" +
                  _studio.Services.WorkingTask.ID, true)
                  {
                      Name = "print_print",
                      Width = 240,
                      Height = 120,
                      Buttons = "close"
                  }
                  );
                    break;
                case "print_preview":
                    OnPreview();
                    break;
                case "print_template":
                    // This window sets no Name, unlike the print and batch-print windows.
                    _studio.Services.OpenWindow(new WebWindowDefine("打印方案管理",
                        "~/Modules/DataInput/DataInput/Plugins/PrintPlugin/PrintTemplate.ascx?TaskId=" + _studio.Services.WorkingTask.ID, true)
                        {
                            Width = 600,
                            Height = 400,
                            Buttons = "close"
                        }
                        );
                    break;
                case "print_print_all":
                    // Batch print is served by the DataBatchPrint module rather than the
                    // PrintPlugin control folder. It receives the same TaskId parameter.
                    _studio.Services.OpenWindow(new WebWindowDefine("批量打印",
                  "~/Modules/DataBatchPrint/BatchPrintPopWindow.ascx?TaskId=" +
                  _studio.Services.WorkingTask.ID, true)
                  {
                      Name = "print_print_all",
                      Width = 725,
                      Height = 517,
                      Buttons = "close"
                  }
                  );
                    break;
                default:
                    break;
            }
        }

        // Picks template data for the active form, loads it into the current form editor, then
        // shows the preview. 自定义 forms always get an empty load. Other forms use the first
        // template group marked CurGroup, and get an empty load when the task has no groups or no
        // template matches.
        private void OnPreview()
        {
            try
            {

                IPFSFormEditor contronl = _studio.CurFormEditor;
                IFormSelector selecter = _studio.FormSelector;
                if (contronl != null && selecter != null)
                {
                    IPrintTempletRunTimeController RunTime = PrintTempletManagerFactory.NewInstance().GetRuntimeController();

                    List<PrintTempletGroup> lstGroup = RunTime.GetAllPrintTempletGroupWithTask(_studio.Services.WorkingTask.ID);
                    // A null ActiveFormDefine throws here. The catch below turns that into an
                    // exception log entry.
                    if (_studio.FormSelector.ActiveFormDefine.FormType == CaltaFen.ROL.Definitions.FormType.自定义)
                    {
                        contronl.PrintLoad("", "", false);
                    }
                    else
                    {
                        // With no groups, the loop below does not run, so the empty load is the
                        // only one.
                        if (lstGroup.Count == 0)
                        {
                            contronl.PrintLoad("", "", false);
                        }
                        // Only the first group with CurGroup set is used, because of the break. If
                        // groups exist but none is current, PrintLoad is not called before
                        // PrintView.
                        foreach (PrintTempletGroup group in lstGroup)
                        {
                            if (group.CurGroup)
                            {
                                // group.ID goes through Convert.ToInt32 because the query takes an
                                // int group id alongside the active form id.
                                PrintTemplet templet = RunTime.QueryPrintTempletByFormId(Convert.ToInt32(group.ID), selecter.ActiveFormId);
                                if (templet != null)
                                {
                                    // Null PrintData or PrintLabels become empty strings before
                                    // they reach the editor.
                                    contronl.PrintLoad(templet.PrintData ?? "",
                                        templet.PrintLabels ?? "", templet.IsCustomTemplet);
                                }
                                else
                                {
                                    contronl.PrintLoad("", "", false);
                                }
                                break;
                            }
                        }
                    }
                    contronl.PrintView();
                }
                // The trace entry is written even when the editor or selector was null and nothing
                // was previewed.
                LogInfo log = LogUtils.NewLogInfo(LogKind.追踪, "打印预览", "用户(" + Context.GetRolContext(_context).UserName + ")完成打印预览。",
                     Context.GetRolContext(_context).UserID, "打印预览");
                _context.LogOutsideTransaction<LogInfo>(log);
            }
            catch (Exception ex)
            {
                // Any exception, including one from the template lookup, is logged with its
                // message and swallowed.
                LogInfo log = LogUtils.NewLogInfo(LogKind.异常, "打印预览", "用户(" + Context.GetRolContext(_context).UserName + ")打印预览出现异常。异常信息：" + ex.Message,
                    Context.GetRolContext(_context).UserID, "打印预览");
                _context.LogOutsideTransaction<LogInfo>(log);
            }
        }

        public void Initialize(IContext context, IStudio studio)
        {

        }

        public void PlugOut(IContext context, IStudio studio)
        {

        }
    }
    #region 打印
    /// <summary>
    /// User control behind the print popup that OnToolItemClick opens. It pairs the FormPrinter and
    /// Form1Model models.
    /// </summary>
    [UsingModels(typeof(FormPrinter), typeof(Form1Model))]
    public class PrintSetting : ModelUserControl
    {
        protected WebFormControl WebFormControl1;

        public PrintSetting()
        {
        }

        /// <summary>
        /// Client-bound contract for the popup form. TaskId is read in the browser from the
        /// #hidTaskId hidden field. Setting TemplateGroupHtml replaces the contents of the element
        /// named TemplateGroup, and the script skips empty values.
        /// </summary>
        [ModelProvider(typeof(Form1Provider))]
        public interface IForm1Provider : IWebFormProvider
        {
            [ModelScriptGetter("return $(\"#hidTaskId\").val();")]
            string TaskId
            {
                get;
            }

            /// <summary>
            /// Holds the selected template group id as a string. It is "0" when the task has no
            /// groups.
            /// </summary>
            string TemplateGroup
            {
                get;
                set;
            }

            [ModelScriptSetter("if(value) $(\"[name='TemplateGroup']\",this.entry).html(value);")]
            string TemplateGroupHtml
            {
                set;
            }
        }

        /// <summary>
        /// Server-side implementation of the contract, made of plain auto-properties.
        /// </summary>
        public class Form1Provider : WebFromProvider, IForm1Provider
        {
            public string TemplateGroup
            {
                get;
                set;
            }

            public string TemplateGroupHtml
            {
                get;
                set;
            }

            public string TaskId
            {
                get;
                set;
            }
        }

        [ModelAttribute]
        public class Form1Model : WebForm<IForm1Provider>
        {
            /// <summary>
            /// One runtime controller per model instance, shared by SetTemplateGroup and both
            /// command branches.
            /// </summary>
            private readonly IPrintTempletRunTimeController _runtime = PrintTempletManagerFactory.NewInstance()
                .GetRuntimeController();

            public override void OnLoad(HttpContext context)
            {
                base.OnLoad(context);
                // The dropdown is built only on the first load, so a postback keeps the user's
                // selected group.
                if (!IsPostBack)
                {
                    SetTemplateGroup();
                }
            }

            private void SetTemplateGroup()
            {
                string html = "";
                // Provider.TaskId comes from the hidden field. A non-numeric value makes
                // Convert.ToInt32 throw, and null converts to 0.
                List<PrintTempletGroup> list =
                    _runtime.GetAllPrintTempletGroupWithTask(Convert.ToInt32(Provider.TaskId));

                List<PrintTempletGroup> list2 = new List<PrintTempletGroup>();
                if (list != null && list.Count > 0)
                {
                    bool flag;
                    foreach (PrintTempletGroup group in list)
                    {
                        flag = false;
                        if (group.ActiveCondition != null)
                        {
                            // A group is excluded when its ActiveCondition, split on ';', has an
                            // element exactly equal to the task id. With ActiveCondition "12;15",
                            // task "15" is excluded but task "1" is kept. A null condition keeps
                            // the group.
                            string[] btk = group.ActiveCondition.Split(';');
                            flag = btk.Contains(Provider.TaskId);
                        }
                        if (!flag) list2.Add(group);
                    }

                    foreach (PrintTempletGroup group in list2)
                    {
                        // The first kept group is always selected, and any later group with
                        // CurGroup set overrides it. If several are current, the last one wins.
                        if (html == "" || group.CurGroup)
                        {
                            Provider.TemplateGroup = group.ID.ToString();
                        }
                        // The third argument is true only for the first option, because html is
                        // still empty at that point.
                        html += new OptionHtml(group.Title, group.ID.ToString(), (html == ""));
                    }
                }
                else
                {
                    // When no groups come back at all, a single "无打印方案" option with value "0" is
                    // offered. If every group was filtered out, html stays empty and TemplateGroup
                    // is left unset.
                    Provider.TemplateGroup = "0";
                    html += new OptionHtml("无打印方案", "0", (html == ""));
                }
                Provider.TemplateGroupHtml = html;
            }

            /// <summary>
            /// Runs on postback commands from the popup. "print" and "perview" share the same
            /// template lookup and differ only in the final Print or PrintView call.
            /// </summary>
            public override void Command()
            {
                base.Command();
                if (Provider.CommandName == "print")
                {
                    try
                    {
                        // The editor and selector are located through the model domain rather than
                        // through the studio.
                        var contronl = Domain.FindModel<IPFSFormEditor>();
                        var selecter = Domain.FindModel<IFormSelector>();
                        if (contronl != null && selecter != null)
                        {
                            PrintTemplet templet = null;
                            // An empty TemplateGroup skips the lookup and leads to a blank load. A
                            // non-numeric value makes int.Parse throw, which the catch logs.
                            if (!string.IsNullOrEmpty(Provider.TemplateGroup))
                            {
                                templet = _runtime.QueryPrintTempletByFormId(int.Parse(Provider.TemplateGroup),
                                    selecter.ActiveFormId);
                            }
                            if (templet != null)
                            {
                                contronl.PrintLoad(templet.PrintData ?? "", templet.PrintLabels ?? "",
                                    templet.IsCustomTemplet);
                            }
                            else
                            {
                                contronl.PrintLoad("", "", false);
                            }
                            contronl.Print();
                        }
                        // This success entry is written even if the editor or selector was not
                        // found and nothing was printed.
                        Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.追踪, "打印", "用户(" + CaltaFen.Nep.Context.GetRolContext(Context).UserName + ")完成打印",
                            CaltaFen.Nep.Context.GetRolContext(Context).UserID, "打印"));
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged with their message and not rethrown, so the popup
                        // stays open.
                        Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.异常, "打印", "用户(" + CaltaFen.Nep.Context.GetRolContext(Context).UserName + ")打印出现异常，异常信息：" + ex.Message,
                            CaltaFen.Nep.Context.GetRolContext(Context).UserID, "打印"));
                    }
                }
                else if (Provider.CommandName == "perview")
                {
                    try
                    {
                        // Same steps as the print branch, ending in PrintView instead of Print.
                        var contronl = Domain.FindModel<IPFSFormEditor>();
                        var selecter = Domain.FindModel<IFormSelector>();
                        if (contronl != null && selecter != null)
                        {
                            PrintTemplet templet = null;
                            if (!string.IsNullOrEmpty(Provider.TemplateGroup))
                            {
                                templet = _runtime.QueryPrintTempletByFormId(int.Parse(Provider.TemplateGroup),
                                  selecter.ActiveFormId);
                            }
                            if (templet != null)
                            {
                                contronl.PrintLoad(templet.PrintData ?? "", templet.PrintLabels ?? "",
                                    templet.IsCustomTemplet);
                            }
                            else
                            {
                                contronl.PrintLoad("", "", false);
                            }
                            contronl.PrintView();
                        }
                        Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.追踪, "打印预览", "用户(" + CaltaFen.Nep.Context.GetRolContext(Context).UserName + ")完成打印预览",
                            CaltaFen.Nep.Context.GetRolContext(Context).UserID, "打印预览"));

                    }
                    catch (Exception ex)
                    {
                        // Preview failures are logged under the 打印预览 category rather than 打印.
                        Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.异常, "打印预览", "用户(" + CaltaFen.Nep.Context.GetRolContext(Context).UserName + ")打印预览出现异常，异常信息：" + ex.Message,
                            CaltaFen.Nep.Context.GetRolContext(Context).UserID, "打印预览"));
                    }
                }
            }
        }

        public string BaseUrl { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // BaseUrl is the application root resolved from "~/".
            BaseUrl = ResolveUrl("~/");
            // TaskId falls back to "0" when the query string lacks the TaskId parameter that
            // OnToolItemClick appends.
            TaskId = Request.QueryString["TaskId"] ?? "0";
        }
        /// <summary>
        /// Starts at "0" so it holds a value before Page_Load runs.
        /// </summary>
        public string TaskId = "0";
    }
    #endregion
}
