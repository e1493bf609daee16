/*
 * Runs a batch download of report attachments through a three-step wizard. On first load it builds
 * steps for task and period, units and forms, stores the wizard setup in UserState and opens the
 * wizard window. When the wizard finishes, each chosen unit's attachments for each chosen form are
 * written into a per-unit folder under a fresh download folder. That folder is zipped beside
 * itself, then deleted, and the page is sent to DownLoad.ashx with the zip's base name. Failures
 * are logged per file and per form, so a partial download can still be offered.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.ViewModel;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.DataInput.AttachmentsBatchDown;
using com.miletra.authority.context;
using com.miletra.util;
using CaltaFen.ROL.UI.Model.Model;
using System.IO;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Common.TaskSelect;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Ajax;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.UI.Window;
using com.miletra.expression.common;
using ICSharpCode.SharpZipLib.Zip;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.DataInput
{
    [CaltaFen.ROL.UI.Model.Common.ModelAttribute]
    public class AttachmentsBatchDownsModel : Controls.WebForm<IAttachmentsBatchDownsProvider>
    {
        public AttachmentsBatchDownsModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }
        public override void OnLoad(System.Web.HttpContext context)
        {
            // The finish listener is registered on every load, postbacks included, while the
            // wizard is set up only on the first load.
            this.Register<MsgWizardFinish>(new MessageListener<MsgWizardFinish>(OnWizardFinish));//注册事件处理方法
            if (!this.IsPostBack)
            {
                ModuleInitPara.SetModuleTabInfo(this);
                DealSteps();
            }
        }

        #region 压缩下载文件

        /// <summary>
        /// 快速压缩文件
        /// </summary>
        /// <param name="sourFolderPath"></param>
        /// <param name="zipFileName"></param>
        /// <returns></returns>
        public bool FastZipFile(string sourFolderPath, string zipFileName)
        {
            // Zips the whole folder recursively, and the null filter includes every file. Any
            // exception is swallowed and reported only as false.
            try
            {
                FastZip zip = new FastZip();
                zip.CreateZip(zipFileName, sourFolderPath, true, null);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 按位置获取压缩文件的路径
        /// </summary>
        /// <param name="directoryAddress">压缩源文件的路径</param>
        /// <param name="fName">压缩文件名</param>
        /// <returns>压缩文件的路径</returns>
        private string GetZipFile(string directoryAddress, string fName)
        {
            string savePath = null;

            string dicPath = GetDicPath();  //  ~/WebDirectory/Data/AttachDownLoadData/
            // The zip is written in the download root, beside the source folder rather than inside
            // it. The archive therefore cannot contain itself, and the source folder can be
            // deleted afterwards.
            savePath = Path.Combine(dicPath, fName + ".zip"); //形成压缩文档需放置路径

            if (FastZipFile(directoryAddress, savePath)) //快速压缩
                return savePath;
            else
                return string.Empty;
        }



        /// <summary>
        /// 程序根目录
        /// </summary>
        /// <returns></returns>
        private string GetAppPath()
        {
            string appDir = string.Empty;
            // Outside a request HttpContext.Current is null, and the AppDomain base directory is
            // used instead.
            if (HttpContext.Current == null)
                appDir = System.AppDomain.CurrentDomain.BaseDirectory;
            else
                appDir = System.Web.HttpContext.Current.Request.PhysicalApplicationPath;
            return appDir;
        }

        /// <summary>
        /// 取附报下载目录
        /// </summary>
        /// <returns></returns>
        private string GetDicPath()
        {
            string rootPath = GetAppPath();
            StringBuilder sb = new StringBuilder(rootPath);
            //    ~/WebDirectory/Data/AttachDownLoadData/
            sb.Append("Data").Append(Path.DirectorySeparatorChar).Append("AttachDownLoadData").Append(Path.DirectorySeparatorChar);
            string dicPath = sb.ToString();
            // Created on demand, so callers can rely on the folder existing.
            if (!Directory.Exists(dicPath))
                Directory.CreateDirectory(dicPath);

            return dicPath;
        }

        /// <summary>
        /// 压缩源文件存放目录
        /// </summary>
        /// <param name="orderCode">本次下载的顺序编码，用于返回</param>
        /// <returns></returns>
        private string GetDataPath(ref string orderCode)
        {
            string dicPath = GetDicPath();

            string sx_code = OrderGenerator.NewStringOrder(); //本次下载编码
            // The generated code names the folder for this download. Through orderCode it also
            // becomes the base name of the zip and the FileAddress passed to the handler.
            orderCode = sx_code;
            //      ~/WebDirectory/Data/AttachDownLoadData/20130924-10-11-12/
            string extendPath = dicPath + sx_code + "\\";
            Directory.CreateDirectory(extendPath);

            return extendPath;
        }

        /// <summary>
        /// 单位文件夹路径
        /// </summary>
        /// <param name="dicPath"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        private string GetEntityPath(string dicPath, string entityKey)
        {
            // The entity name is sanitized first so a unit title cannot add path levels or
            // characters invalid on disk. A null or empty name leaves just dicPath followed by a
            // separator.
            string returnPath = dicPath + ToPathSegment(entityKey) + "\\";
            if (!Directory.Exists(returnPath))
                Directory.CreateDirectory(returnPath);
            return returnPath;
        }

        /// <summary>
        /// 将名称转换为单级文件（夹）名
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns>可作为单级文件（夹）名的名称</returns>
        private static string ToPathSegment(string name)
        {
            // Every character invalid in a file name becomes '_', so a/b becomes a_b. If what
            // remains is only dots and spaces, the dots are also replaced, so .. becomes __ and
            // cannot mean the parent folder. Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(name))
                return name;
            char[] chars = name.ToCharArray();
            char[] invalidChars = Path.GetInvalidFileNameChars();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalidChars, chars[i]) >= 0)
                    chars[i] = '_';
            }
            string segment = new string(chars);
            if (segment.Trim('.', ' ').Length == 0)
                segment = segment.Replace('.', '_');
            return segment;
        }

        #endregion

        private void OnWizardFinish(object sender, MsgWizardFinish msg)
        {

            bool haveDown = false;
            //由JS 直接打开下载页面，改为异步处理
            this.Provider.ShowLoading = "1";//是否显示时钟控件("0",不显示，1显示错误提示，2不显示错误提示)

            string downHandlerUrl = "Modules/DataInput/DataInput/AttachmentsBatchDown/DownLoad.ashx?";//供下载页面调用的前

            // Without step results nothing is done, and no download folder is created.
            if (msg.EachStepInfo == null) return;

            List<string> downError = new List<string>();

            // The step results are read by position: index 1 holds the task selection, 2 the unit
            // keys and 3 the form ids as strings. Other types there make the casts throw.
            MSGTaskSelect taskResult = (MSGTaskSelect)msg.EachStepInfo[1];
            string fName = string.Empty;
            string dataPath = GetDataPath(ref fName);
            string[] entity = (string[])msg.EachStepInfo[2];
            string[] forms = (string[])msg.EachStepInfo[3];
            for (int i = 0; i < entity.Length; i++)
            {
                string en = entity[i];//单位的KEY
                //单位实体字段
                string entityFieldKeyData = DataInputCommon.GetEntityFieldKey(this.Context, taskResult.TaskId, false) + ":\"" + entity[i] + "\","
                    + DataInputCommon.GetEntityFieldKey(this.Context, taskResult.TaskId, true) + ":\"" + taskResult.PeriodKeyData + "\",";
                NameValueSet nvsData = GetEntityKeys(entityFieldKeyData);
                // The unit folder is created lazily, once per unit, on the first form that has
                // files, so units without attachments leave no folder.
                string entityPath = string.Empty;//单位具体的指定路径
                for (int j = 0; j < forms.Length; j++)
                {
                    try
                    {
                        // Form ids are parsed with Int32.Parse. A non-numeric id throws into the
                        // per-form catch below, which records an error for this unit and moves on
                        // to the next form.
                        FormFileAccess tmp = new FormFileAccess(Int32.Parse(forms[j]), this.Context, nvsData, taskResult.DataAreaCode, taskResult.TaskId);
                        BlobFiles fileDatas = tmp.Files;//表单附报文档
                        if (fileDatas == null) continue;
                        if (fileDatas.FileCount > 0 && string.IsNullOrEmpty(entityPath))
                        {
                            IDataRow entityRow = DataInputCommon.GetEntityRow(taskResult.TaskId, taskResult.PeriodKeyData.ToString(), taskResult.DataAreaCode, entity[i], this.Context);
                            // When the unit row cannot be found the error is recorded, but the
                            // files are still saved in a folder named after the unit key instead
                            // of its title.
                            if (entityRow == null)//系统中找不到单位代码为XXX的单位，或当前用户对单位无权限
                                downError.Add("系统中找不到单位代码为" + entity[i] + "的单位，或当前用户对单位无权限；");
                            else
                                en = entityRow.Title;

                            entityPath = GetEntityPath(dataPath, en);
                        }

                        for (int k = 0; k < fileDatas.FileCount; k++)
                        {
                            //附报下载配置，只下载该表同名文件最新的一个   <BatchDownAttachModel>配置项        All />Lastest
                            if ((k != fileDatas.FileCount - 1) && DataOptions.BatchDownAttachModel == "Lastest") continue;//最新的文件在最后保存
                            // Set before the write, so a file whose copy fails still counts as
                            // downloaded.
                            haveDown = true; //记录附件是否下载过
                            Stream sourceFileAttach = fileDatas[k].DataStream;
                            // FileMode.Create replaces an existing file, so files with the same
                            // sanitized name in one unit folder overwrite each other.
                            string fileName = entityPath + ToPathSegment(fileDatas[k].FileName);
                            try
                            {
                                using (StreamReader sourceReader = new StreamReader(sourceFileAttach, System.Text.Encoding.Default))
                                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                                {
                                    // The bytes are copied from the base stream, so the reader's
                                    // encoding is not applied. Disposing the reader also closes
                                    // the source stream.
                                    sourceReader.BaseStream.CopyTo(fs);
                                    fs.Flush();

                                }
                            }
                            catch (Exception)
                            {
                                // A failed file is only logged; it is not added to downError, so
                                // it does not turn the result into a partial success.
                                this.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Error, "附报文档批量下载", "单位" + en + "的附报文档中的文件" + fileDatas[k].FileName + "下载失败", Context.GetRolContext(this.Context).UserID, "附件下载"));
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        string tmpError = "[" + en + "]下载失败信息：" + ex.Message;
                        this.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Error, "附报文档批量下载", tmpError, Context.GetRolContext(this.Context).UserID, "附件下载"));
                        downError.Add(tmpError);
                    }
                }
            }
            // No file was reached for any unit and form, so the wizard is told of the error and no
            // zip is made.
            if (!haveDown)
            {
                msg.ErrorMsg = "所选单位与表单中没有可下载的附件，请重新选择！";
                msg.HasError = true;
                this.Provider.ShowLoading = "2";//是否显示时钟控件("0",不显示，1显示错误提示，2不显示错误提示)
                return;
            }

            string statusZip = GetZipFile(dataPath, fName);//压缩源文件存放目录
            if (!string.IsNullOrEmpty(statusZip))
            {
                // The unzipped folder is removed once the zip exists; the zip itself stays in the
                // download root.
                if (Directory.Exists(dataPath))
                    Directory.Delete(dataPath, true);
                // The browser is sent to the handler with FileAddress set to the zip's base name,
                // without the .zip extension or folder.
                this.Domain.AfterScript = "window.location ='" + downHandlerUrl + "FileAddress=" + fName + "&p=';"; //压缩成功----压缩包下载,压缩下载目录
                if (downError.Count > 0)
                {
                    // Per-form errors, including units that could not be found, are listed joined
                    // by line breaks.
                    this.Provider.ConfirmMsg = "部分下载成功，下面是出错信息：<br/> " + string.Join(";<br/>", downError.ToArray()) + "<br/>";
                }
                else
                    this.Provider.ConfirmMsg = "下载成功，请选择是否跳转到主页面，选取消则继续下载？";
            }
            else//压缩失败----提示压缩失败
            {
                msg.ErrorMsg = "批量下载失败。";
                msg.HasError = true;
                this.Provider.ShowLoading = "2";//是否显示时钟控件("0",不显示，1显示错误提示，2不显示错误提示)
            }
        }

        private NameValueSet GetEntityKeys(string entityKeys)
        {
            // Returns null for an empty string; OnWizardFinish always passes a non-empty one.
            if (!string.IsNullOrEmpty(entityKeys))
            {
                NameValueSet nvsData = new NameValueSet();
                nvsData.ParseString(entityKeys);//解析选择行维度
                return nvsData;
            }
            else
                return null;
        }

        private void DealSteps()
        {
            string formChooseUrl = "~/Modules/DataInput/PastDataQuery/FormChooseCtrl.ascx?Domains=" + this.Domain.Id;
            string taskUrl = "~/Modules/Common/Wizard/TaskSelect/TaskPeriod.ascx?Domains=['" + this.Domain.Id + "']&taskSelectType=AttachDelete";

            string formulaTitle = "附报文档表单选择";

            //ModelName 与 AssemblyName.形成搜索键
            ModelInfo taskModelInfo = new ModelInfo(TaskSelectForWizard.StepModelName, "CaltaFen.ROL.UI.Common.Wizard.StepForm", "CaltaFen.ROL.UI.Common.Wizard.IStepProvider", this.Domain.Id, "UIClientWizardStep");

            //0==>步骤的序号
            //"/Modules/Common/Wizard/WizardStepForm.ascx"==>页面步骤的地址
            //taskUrl==>窗口地址
            //"任务时期选择"=>标题
            StepParam taskTime = new StepParam(0, "~/Modules/Common/Wizard/WizardStepForm.ascx", taskUrl, "任务时期选择", string.Empty, taskModelInfo);

            ModelInfo customModelInfo = new ModelInfo("CustomEntityDw", "CaltaFen.ROL.UI.Common.Wizard.CustomEntityStep", "CaltaFen.ROL.UI.Common.Wizard.ICustomEntityProvider", this.Domain.Id, "UIClientCustomEntityStep");
            // The unit step uses the Dw prefix, passed both as ModelNameBase in its URL and as the
            // step's fifth argument.
            string dwUrl = GetEntityUrl(this.Domain.Id, "Dw");
            StepParam customDW = new StepParam(1, "~/Modules/Common/Wizard/WizardStepForm.ascx", dwUrl, "单位选择", "Dw", customModelInfo);
            //FormChoose表单选择
            ModelInfo formChooseModelInfo = new ModelInfo("UIWizardStepFormFormChoose", "CaltaFen.ROL.UI.Common.Wizard.StepForm", "CaltaFen.ROL.UI.Common.Wizard.IStepProvider", this.Domain.Id, "UIClientWizardStep");
            StepParam stepCheckReport = new StepParam(2, "~/Modules/Common/Wizard/WizardStepForm.ascx", formChooseUrl, formulaTitle, "", formChooseModelInfo);

            // The steps are numbered 0, 1 and 2 for task and period, units, and forms, and the
            // array keeps that order.
            StepParam[] para = new StepParam[] { taskTime, customDW, stepCheckReport };

            PopWizardForm(para);
        }

        private string GetEntityUrl(string domainId, string modelNamePrefix)
        {
            DateTime versionDate = TableDefine.AllVersionsDate;

            StringBuilder sb = new StringBuilder(100);
            sb.Append("~/Modules/Entity/EntityTree/SelectEntitys.ascx?Domains=['");
            // The version date is sent as DateTime.ToBinary, a long that DateTime.FromBinary turns
            // back into the same date and kind.
            sb.Append(domainId).Append("']").Append("&DisplayMode=1&CanChangeView=true&QueryVersionDate=")
                .Append(versionDate.ToBinary()).Append("&ModelNameBase=").Append(modelNamePrefix);

            return sb.ToString();
        }

        private void PopWizardForm(StepParam[] stepParams)
        {
            ModelInfo wizardFormInfo = new ModelInfo("UIWizardForm", "CaltaFen.ROL.UI.Common.Wizard.WizardForm", "CaltaFen.ROL.UI.Common.Wizard.IWizardProvider", this.Domain.Id, "UIClientWizard");
            AnalyzeParams anayParams = new AnalyzeParams(10123);
            string backUrl = global::Portal.API.Config.SSOGetDefultPageUrl();
            WizardParam wizPara = new WizardParam(stepParams, null, anayParams, "附件批量下载", backUrl, wizardFormInfo);
            // Stored before the window message is sent, so the setup is in place when the wizard
            // page loads.
            Domain.UserState["StepTempConfig"] = wizPara.ToString();	//第一种传送参数的方法：通过DomainState

            // Opens the wizard in a resizable 710 by 510 window with only a close button, passing
            // the domain id in its query string.
            WebWindowDefine winDefine = new WebWindowDefine("", base.ResolveControlUrl("~/Modules/Common/Wizard/WizardForm.ascx" + "?Domain=" + this.Domain.Id), true);
            winDefine.Width = 710;
            winDefine.Height = 510;
            winDefine.Resizable = true;
            winDefine.Buttons = "close";
            this.Domain.UserState["CreateType"] = 0;//附件批量下载由系统调用（非手工调用）
            this.SendMessage(new MSGWindowOpen(winDefine));
        }

        public override void Command()
        {

        }
    }

    /// <summary>
    /// 虚拟报文用
    /// </summary>
    public class FinishDownLoadMsg
    {
    }
}
