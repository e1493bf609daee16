/*
 * Drives the form-mapping page: it keeps the mapping data in the session under SessionSource and
 * fills it from chosen forms or an uploaded mapping file. It also answers toolbar commands for
 * export, clearing, deleting rows, refreshing and saving to the database. Each change is followed
 * by a MsgRefreshTable naming the mapping grid, which the grid model listens for to repaint.
 * OnLoad sends refresh messages only once the session holds a source, which OnFormMappingInit
 * creates. FormMappingProvider carries AlertMessage back to the page.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Common.Mapping.FormMapping
{
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Model;
    using ROLDef = CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Common.Mapping.Tool;
    using System.Collections.Generic;
    using CaltaFen.ROL.UI.Common.Mapping.Msg;
    using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
    using CaltaFen.ROL.UI.Common.Mapping.FieldMapping;
    using CaltaFen.ROL.UI.Common.DownLoad;
    using CaltaFen.ROL.UI.Common.UpLoad;
    using CaltaFen.ROL.UI.Common.FormSelect;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

    // IFormMappingProvider stands in IFormMappingProvider.cs.

    public class FormMappingProvider : WebFromProvider, IFormMappingProvider
    {
        #region IFormMappingProvider 成员

        /// <summary>
        /// Text shown to the user after a request; it is set by AlertMessage(string) and by the
        /// save command.
        /// </summary>
        public string AlertMessage
        {
            get;
            set;
        }

        #endregion
    }

    [CaltaFen.ROL.UI.Model.Common.ModelAttribute()]
    public class FormMappingModel : WebForm<IFormMappingProvider>, IMappingInfo
    {
        /// <summary>
        /// 取的任务ID
        /// </summary>
        public int GetTaskId()
        {
            // Reads the task id from the form-mapping init params.
            EntityInitParam initParam = BaseMappingConst.GetInitParam();
            return initParam.TaskId; 
        }

        /// <summary>
        /// 返回消息
        /// </summary>
        public void AlertMessage(string msg)
        {
            Provider.AlertMessage = msg;
        }

        /// <summary>
        /// 获取初始表单映射
        /// </summary>
        public List<KeyValue> GetInitFormMappingData()
        {
            // Returns the key/value list from the same init params, not from the live mapping
            // data.
            EntityInitParam initParam = BaseMappingConst.GetInitParam();
            return initParam.MapKeyValues; 
        }

        #region 重写

        /// <summary>
        /// Every constant, path and session key this model uses comes from the form-mapping set.
        /// </summary>
        private BaseMappingConst BaseMappingConst
        {
            get { return BaseMappingConst.FormMappingConst; }
        }

        public FormMappingModel(string name, ScopeCode scope) : 
            base(name, scope){ }

        public override void OnLoad(System.Web.HttpContext context)
        {
            // Handlers are registered on every load, postbacks included.
            Register<MsgFormChooseResult>(new MessageListener<MsgFormChooseResult>(OnFormChoosed));
            Register<MsgFormMappingInit>(new MessageListener<MsgFormMappingInit>(OnFormMappingInit)); 
            Register<MsgUpLoad>(new MessageListener<MsgUpLoad>(OnFileUpLoad));
            // Refresh messages go out only on first load, and only after a source has been stored
            // in the session; otherwise there is nothing to show.
            if (!IsPostBack && System.Web.HttpContext.Current.Session[BaseMappingConst.SessionSource] != null)
            {
                SendMessage(new MsgRefreshTable(BaseMappingConst.GetTableGridName())); 
                IMappingDataGeneral mappingData = BaseMappingConst.GetMappingData();
                // Tells the pager the current page and the total page count for this model name.
                SendMessage(new MsgRefreshPage(mappingData.CurrentPage, mappingData.TotalPage, this.BaseMappingConst.ModelName));
            }
        }

        private void OnFormChoosed(object sender, MsgFormChooseResult msg)
        {
            // A null or empty selection only raises an alert and leaves the mapping data
            // unchanged.
            if (msg.FormIdInts == null || msg.FormIdInts.Length == 0)
            {
                BaseMappingConst.AlertMessage("没有选择任何表单", Domain);
                return; 
            }

            IMappingDataGeneral mappingData = BaseMappingConst.GetMappingData();
            List<KeyValue> keyValues = new List<KeyValue>(msg.FormIdInts.Length);

            // Each chosen id is resolved to its form definition. An unknown id throws and aborts
            // the whole addition, because AddValues runs only after the loop.
            ROLDef.IRunTimeViewController target = ROLDef.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            ROLDef.FormDefine formDefine; 
            foreach(int formId in msg.FormIdInts)
            {
                formDefine = target.QueryFormById(formId);
                if(formDefine == null)
                {
                    throw new NullReferenceException("无法查询到表单" + formId);
                }

                // The key is the form code; the mapped value starts as an empty string.
                keyValues.Add(new KeyValue(formDefine.Code, string.Empty));
            }
            mappingData.AddValues(keyValues, this.Context);

            // AddValues reports problems through LogInfo, which is shown as an alert but does not
            // stop the refresh.
            if (!string.IsNullOrEmpty(mappingData.LogInfo))
            {
                BaseMappingConst.AlertMessage(mappingData.LogInfo, base.Domain);
            }
            SendMessage(
                    new MsgRefreshTable(
                    BaseMappingConst.GetTableGridName()));
        }

        private void OnFileUpLoad(object sender, MsgUpLoad msg)
        {
            // Uploads started by other models are ignored; PopUpLoadForm in Command passes this
            // model's Name as the id.
            if (msg.Id == base.Name)
            {
                if (msg.FileSection == null || msg.FileSection.DataStream == null)
                {
                    BaseMappingConst.AlertMessage("请选择上传文件", base.Domain);
                    return;
                }
                else
                {
                    IMappingDataGeneral mappingData = BaseMappingConst.GetMappingData();
                    FormInitParam initData = mappingData.GetInitParams() as FormInitParam;
                    List<KeyValue> readKeyValues = null; 
                    // The outer using and the reader both dispose the same upload stream when the
                    // block ends.
                    using (System.IO.Stream fileStream = msg.FileSection.DataStream)
                    {
                        using (System.IO.StreamReader reader = new System.IO.StreamReader(msg.FileSection.DataStream))
                        {
                            bool repeat = true;
                            string msgInfo = string.Empty; 
                            // CheckMappingFile parses the file against the task, and repeat picks
                            // the branch. When true, the parsed pairs are loaded as new init
                            // params. When false, they are written out with a log and the
                            // import-log window is shown instead.
                            readKeyValues = (List<KeyValue>)BaseMappingConst.CheckMappingFile(reader, GetTaskId(), Context, out repeat, out msgInfo);
                            if (repeat)
                            {
                                // Keeps the task id of the current init params and replaces only
                                // the pairs. The updated data is stored back in the session before
                                // the grid is asked to refresh.
                                FormInitParam initParam = new FormInitParam(initData.TaskId, readKeyValues);
                                mappingData.SetInitParams(initParam, Context);
                                HttpContext.Session[BaseMappingConst.SessionSource] = mappingData;
                                SendMessage(
                                    new MsgRefreshTable(
                                    BaseMappingConst.GetTableGridName()));
                            }
                            else
                            {
                                // When no pairs come back, an empty list still produces an empty
                                // section in the file.
                                if (readKeyValues == null)
                                {
                                    readKeyValues = new List<KeyValue>();
                                }

                                // One Guid names both the value file and the log file and goes
                                // into the log window's URL, which ties the three together.
                                Guid id = Guid.NewGuid(); 
                                string path = MappingConst.GetImportValuePath(id);
                                string importLogFilePath = MappingConst.GetImportLogPath(id);
                                System.IO.File.WriteAllText(importLogFilePath, msgInfo);


                                // The file gets a single section, IniSection, holding each pair;
                                // Dictionary.Add throws ArgumentException if two pairs share a
                                // key.
                                Dictionary<string, Dictionary<string, string>> toWrite = new Dictionary<string, Dictionary<string, string>>(1);
                                Dictionary<string, string> writeValue = new Dictionary<string, string>(readKeyValues.Count);
                                foreach (KeyValue kv in readKeyValues)
                                {
                                    writeValue.Add(kv.Key, kv.Value);
                                }
                                toWrite.Add(BaseMappingConst.IniSection, writeValue); 
                                IniWrite.WriteAllValuesToFile(toWrite, path);
                                string objUrl = MappingImportLogModel.GetUrl(this.Domain.Id, id, BaseMappingConst.Type);
                                MappingImportLogModel.PopWindow(this, objUrl, "表单映射导入提示");
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a fresh FormSource from GetPageCount() and 0 and seeds it with the task id and
        /// form pairs from the message. It is stored under SessionSource, the key OnLoad tests
        /// before refreshing.
        /// </summary>
        private void OnFormMappingInit(object sender, MsgFormMappingInit msg)
        {
            FormSource source = new FormSource(BaseMappingConst.GetPageCount(), 0);
            source.SetInitParams(new FormInitParam(msg.TaskId, msg.FormKeyValues), Context);
            global::System.Web.HttpContext.Current.Session[BaseMappingConst.SessionSource] = source;
        }

        public override void Command()
        {
            // CommandName comes from the page; an unknown name throws NotImplementedException.
            switch (Provider.CommandName)
            {
                case "OutputFile":
                    {
                        // The grid's form data is stored first; if that fails, the export stops
                        // without a file.
                        if (!BaseMappingConst.SaveFormData(base.Domain))
                        {
                            return;
                        }

                        string tempFile = BaseMappingConst.GetTempFilePath();
                        BaseMappingConst.SaveMappingDataToFile(tempFile);

                        // DeleteType.DeleteFile marks the temp file for deletion by the download,
                        // and AfterScript points the browser at the download URL.
                        DownloadUrlInfo downLoadUrlInfo = new DownloadUrlInfo(tempFile, string.Empty, DeleteType.DeleteFile);
                        base.Domain.AfterScript = String.Format("window.location='{0}'", ResolveUrl(DownLoadConst.GetDownLoadUrl(downLoadUrlInfo, System.Web.HttpContext.Current)));
                        break;
                    }
                case "ClearAllMapping":
                    BaseMappingConst.DelAllData(base.Domain);
                    this.SendMessage(new MsgRefreshTable(BaseMappingConst.GetTableGridName()));
                    break;
                case "InputFile":
                    UpLoadConst.PopUpLoadForm(base.Domain.Id, this, this.Name);
                    break;
                case "RefreshGrid":
                    // Here the save result is ignored and the grid refreshes either way.
                    BaseMappingConst.SaveFormData(base.Domain);
                    this.SendMessage(new MsgRefreshTable(BaseMappingConst.GetTableGridName()));
                    break;
                case "AddGrid":
                    PopFormSelect();
                    break;
                case "DelRows":
                    {
                        // CommandArgs lists row numbers split by semicolons with empty parts
                        // dropped, e.g. "2;5;" gives 2 and 5; a non-number makes Convert.ToInt32
                        // throw FormatException.
                        string[] splits = Provider.CommandArgs.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        List<int> rowNumbers = new List<int>(splits.Length);
                        foreach (string split in splits)
                        {
                            rowNumbers.Add(Convert.ToInt32(split));
                        }
                        BaseMappingConst.DelRow(base.Domain, rowNumbers);
                        this.SendMessage(new MsgRefreshTable(BaseMappingConst.GetTableGridName()));
                        break;
                    }
                case "SaveMapping":
                    {
                        //先保存映射数据 
                        if (!BaseMappingConst.SaveFormData(base.Domain))
                        {
                            return;
                        }

                        // The database save goes through the model named "TaltalixConfigModel" in the
                        // same domain, passing it the exported temp file.
                        ISaveMapping saveMapping = base.Domain["TaltalixConfigModel"] as ISaveMapping;
                        string error = string.Empty;
                        string tempFile = BaseMappingConst.GetTempFilePath();
                        BaseMappingConst.SaveMappingDataToFile(tempFile);
                        // SaveFormToDb gets the exported file and fills error when it returns
                        // false; either outcome becomes the alert text.
                        if (saveMapping.SaveFormToDb(tempFile, out error))
                        {
                            this.Provider.AlertMessage = "表单映射保存成功";
                        }
                        else
                        {
                            this.Provider.AlertMessage = "保存出错：" + error;
                        }
                        break;
                    }
                default:
                    throw new NotImplementedException();
            }
        }

        private void PopFormSelect()
        {
            // The placeholders take the domain id, FormMappingSelect.ModuleType, the task id and
            // GetResultType.GetFormInfo as an int.
            string url = "~/Modules/DataInput/PastDataQuery/FormContainer_UserControl.axd?Domain=['{0}']&IsGetFormsByOut=1&CallModuleTitle={1}&TaskId={2}&GetResultType={3}";
            url = string.Format(url, Domain.Id, FormMappingSelect.ModuleType, GetTaskId(), (int)GetResultType.GetFormInfo);
            WebWindowDefine webWindowDefine = new WebWindowDefine("", ResolveControlUrl(url), true);
            webWindowDefine.Buttons = "close";
            webWindowDefine.Width = 740;
            webWindowDefine.Height = 510;
            webWindowDefine.Title = "增加表单";
            webWindowDefine.Resizable = true;
            // The window is opened by message at 740 by 510, with only a close button.
            SendMessage(new MSGWindowOpen(webWindowDefine));
        }
        #endregion
    }
}
