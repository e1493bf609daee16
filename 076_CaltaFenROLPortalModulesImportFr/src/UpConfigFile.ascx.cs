/*
 * Lets a user upload a configuration workbook, or a zip of workbooks, whose rows map a file name
 * to a unit name and a unit main code. Page_Load binds the form and upload controls to their model
 * and provider types. Submit fetches the upload through CheckAndGetUpFile, reads every sheet into
 * Provider.ConfigDic through FillDictionaryByUpFile, passes the dictionary to the
 * ImportFromExcel_Configure model, and closes the window by script. Problems are reported through
 * Provider.AlertMessage, which the interface's script setter turns into a popup.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.FormDataIO.ImportFromExcel;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using System.IO;
using NPOI.XSSF.UserModel;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel
{
    /// <summary>
    /// The two model types named here match the type names that Page_Load assigns to the controls
    /// on each load.
    /// </summary>
    [UsingModels(typeof(UpConfigFileFormModel), typeof(ConfigFileUploadModel))]
    public class UpConfigFile : ModelUserControl
    {
        protected WebFormControl ImportFromExcel_UpConfigFile;
        protected WebFileUploadControl ImportFromExcel_ConfigFileUpload;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.ImportFromExcel_UpConfigFile.ModelType = typeof(UpConfigFileFormModel).FullName;
            this.ImportFromExcel_ConfigFileUpload.ProviderType = typeof(UpConfigFileProvider).FullName;
            this.ImportFromExcel_ConfigFileUpload.ModelType = typeof(ConfigFileUploadModel).FullName;
        }
    }

    /// <summary>
    /// Only holds values. The interface's ModelProvider attribute names this class as its
    /// implementation.
    /// </summary>
    public class UpConfigFileProvider : WebFromProvider, IUpConfigFileProvider
    {
        public string AlertMessage
        {
            get;
            set;
        }

        public Dictionary<string, string[]> ConfigDic
        {
            get;
            set;
        }
    }

    [Model]
    public class UpConfigFileFormModel : WebForm<IUpConfigFileProvider>
    {
        public void Submit()
        {
            // This is null only when nothing usable was uploaded. An unsupported extension still
            // returns an empty FileManage, so Submit goes on with an empty dictionary.
            FileManage fileManage = this.CheckAndGetUpFile();
            if (fileManage == null)
            {
                // The window stays open in this case, so only the loading bar is hidden.
                Domain.AfterScript += "$(document.body).hideloadingbar();";
                return;
            }
            // A fresh dictionary on each submit keeps entries from an earlier upload from carrying
            // over.
            this.Provider.ConfigDic = new Dictionary<string, string[]>();
            this.FillDictionaryByUpFile(fileManage, this.Provider.ConfigDic);
            ((ConfigureDlg.ConfigureModel)this.Domain["ImportFromExcel_Configure"]).UpConfigFileComplete(this.Provider.ConfigDic);
            Domain.AfterScript += "$.ui.window.close('WinName_ImportFromExcel_UpConfigureFileForm');";
        }

        private FileManage CheckAndGetUpFile()
        {
            ConfigFileUploadModel model = Domain.GetModel<ConfigFileUploadModel>("Name_ImportFromExcel_ConfigFileUpload");
            ModelUploadServiceHandler.UploadContext context = model.UploadContext;

            CaltaFen.ROL.UI.Model.Types.UploadFileStream.Section section = null;
            FileManage fileManage = new FileManage();

            if (context.UploadFileStream != null)
            {
                // Only the first section of the upload stream is read. Any further files are
                // ignored.
                section = context.UploadFileStream.NextSection();
            }
            if (section == null || string.IsNullOrEmpty(section.FileName))
            {
                Provider.AlertMessage = "文件为空或超时!";
                return null;
            }

            // Names of three characters or fewer skip the type check and return an empty
            // FileManage without an alert.
            if (section.FileName.Length > 3)
            {
                // The extension is taken after the last dot and lowercased, so "Config.XLSX" gives
                // "xlsx". A name without a dot yields the whole name.
                string fileFormat = section.FileName.Substring(section.FileName.LastIndexOf('.') + 1).ToLower();
                if (fileFormat == "xls" || fileFormat == "xlsx")
                {
                    fileManage.AddFile(section.FileName, section.DataStream);
                    section.DataStream.Close();
                }
                else if (fileFormat == "zip")
                {
                    // The zip is unpacked into the FileManage folder, and each workbook inside is
                    // read later.
                    fileManage.Unzip(section.DataStream);
                    section.DataStream.Close();
                }
                else
                {
                    Provider.AlertMessage = "文件格式不正确，请转换为excel2003/2007格式文件或者zip压缩文件后再进行导入!";
                }
            }

            return fileManage;
        }

        private void FillDictionaryByUpFile(FileManage fileManage, Dictionary<string, string[]> dic)
        {
            string[] files = fileManage.GetFiles();

            IWorkbook workBook = null;
            string fileFormat;
            int sheetCount;
            for (int i = 0; i < files.Length; i++)
            {
                // The extension is the last dot-separated part, compared after trimming and
                // lowercasing.
                fileFormat = files[i].Split('.')[files[i].Split('.').Length - 1];
                if (fileFormat.Trim().ToLower() == "xls")
                {
                    workBook = new HSSFWorkbook(new FileStream(Path.Combine(fileManage.FullFolderPath, files[i]), FileMode.Open, FileAccess.Read));
                }
                else if (fileFormat.Trim().ToLower() == "xlsx")
                {
                    workBook = new XSSFWorkbook(new FileStream(Path.Combine(fileManage.FullFolderPath, files[i]), FileMode.Open, FileAccess.Read));
                }
                else
                {
                    // Files of other types, such as extras unpacked from a zip, are skipped.
                    continue;
                }

                if (workBook == null)
                {
                    Provider.AlertMessage = "文件格式不正确，请转换为excel2003/2007格式文件或者zip压缩文件后再进行导入!";
                    break;
                }

                sheetCount = workBook.NumberOfSheets;
                for (int j = 0; j < sheetCount; j++)
                {
                    ISheet sheet = workBook.GetSheetAt(j);
                    // Sheets with no physical rows are skipped without an alert.
                    if (sheet.PhysicalNumberOfRows != 0)
                    {
                        ExcelFitHelper helper = new ExcelFitHelper(sheet);
                        int rowCount = helper.RowCount;
                        int colCount = helper.ColCount;

                        // Any column count other than three stops the whole fill. Entries already
                        // added from earlier sheets stay in the dictionary.
                        if (colCount != 3)
                        {
                            Provider.AlertMessage = "请检查配置文件内容，配置文件只有三列依次为：文件名，单位名，单位主代码!";
                            return;
                        }

                        IRow firstRow = sheet.GetRow(0);
                        // The header cells must read exactly 文件名, 单位名 and 单位主代码 in that order
                        // after trimming.
                        if (firstRow.GetCell(0).ToString().Trim() != "文件名" || firstRow.GetCell(1).ToString().Trim() != "单位名" || firstRow.GetCell(2).ToString().Trim() != "单位主代码")
                        {
                            Provider.AlertMessage = "请检查配置文件内容，配置文件只有三列依次为：文件名，单位名，单位主代码!";
                            return;
                        }

                        // Row 0 is the header, so data starts at 1. The upper bound comes from
                        // ExcelFitHelper, not from the sheet.
                        for (int m = 1; m < rowCount; m++)
                        {
                            IRow row = sheet.GetRow(m);
                            if (row == null)
                                continue;
                            // The key is the file-name cell, and the value is [unit name, unit
                            // main code]. An empty cell converts to an empty string. A repeated
                            // file name anywhere across rows, sheets or files makes Add throw.
                            dic.Add(Convert.ToString(row.GetCell(0)), new string[] { Convert.ToString(row.GetCell(1)), Convert.ToString(row.GetCell(2)) });
                        }
                    }
                }

            }

        }
    }

    /// <summary>
    /// 文件上传窗口数据模型
    /// </summary>
    public class ConfigFileUploadModel : WebFileUpload
    {
    }

    /// <summary>
    /// 文件上传控件模型提供程序
    /// </summary>
    [ModelProvider(typeof(UpConfigFileProvider))]
    public interface IUpConfigFileProvider : IWebFormProvider
    {

        /// <summary>
        /// The script shows the alert only for a truthy value, so null or empty text shows nothing.
        /// </summary>
        [ModelScriptSetter("if(value){jAlert(value,'提示');}")]
        string AlertMessage { set; }
        /// <summary>
        /// Submit fills this and then hands it to the configure model.
        /// </summary>
        Dictionary<string, string[]> ConfigDic { get; set; }
    }
}
