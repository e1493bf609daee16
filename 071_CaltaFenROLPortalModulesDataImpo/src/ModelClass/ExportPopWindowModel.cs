/*
 * Query-page entry model for export. On its first load it removes old temporary export
 * directories, records module and tab info, marks the wizard as created from a query page and
 * opens the export wizard control in a window. The provider carries only the module and tab
 * references.
 */
using CaltaFen.JavaLib.src.util;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    public class ExportPopWindowProvider : WebFromProvider, IExportPopWindowProvider, IModulePara
    {
        public string ModuleRef { get; set; }

        public string TabRef { get; set; }
    }

    [Model]
    public class ExportPopWindowModel : WebForm<IExportPopWindowProvider>
    {
        public ExportPopWindowModel(string name, Model.ScopeCode scope)
            : base(name, scope) { }

        public override void OnLoad(System.Web.HttpContext context)
        {
            if (!IsPostBack)
            {
                DeleteTmpFile();
                ModuleInitPara.SetModuleTabInfo(this);
                var externalWindowUrl = "~/Modules/DataExchange/DataImportExport/ExportWizardForm.ascx";
                // The window has an empty title, is 720 by 517 pixels and resizable, and the ~
                // path is resolved to a client URL.
                WebWindowDefine winDefine = new WebWindowDefine("",
                                                            ResolveControlUrl(externalWindowUrl), true)
                                                            {
                                                                Width = 720,
                                                                Height = 517,
                                                                Resizable = true
                                                            };
                Domain.UserState["CreateType"] = ExportWizard.ExportWizardCreateType.FromQueryPage;//standard model创建方式，判断是普通创建还是带选择数据参数的创建方式
                SendMessage(new MSGWindowOpen(winDefine));

            }
        }

        private void DeleteTmpFile()
        {
            //添加删除临时文件的方法
            FilesUtil filesUtil = FilesUtilFactory.NewFileUtilInstance();
            string oldTempPath = ExportManager.TempAddress;
            // The cutoff is one day before now, since TimeSpan(1,0,0,0) is one day; only child
            // directories of the temp folder are passed for deletion.
            filesUtil.DeleteChildDirectorys(oldTempPath, DateTime.Now - new TimeSpan(1,0,0,0));
            
        }

        public override void Command()
        {

        }
    }
}
