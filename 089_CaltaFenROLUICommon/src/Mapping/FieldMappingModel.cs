/*
 * Drives the field-mapping page. It keeps the current mapping as a FieldMappingData object in the
 * session under the key SessionFieldMappingData, and lets the user clear, import, export, edit and
 * save it. OnLoad registers the message handlers. On a first request whose user state already
 * names a task and a mapping file, it loads that file and sends MsgFieldMappingInit, whose handler
 * stores the task id and data and initialises the form tree. Command dispatches the page buttons;
 * the tab, form and save commands first write the edits of the previous form or tab back through
 * FieldMappingArgConst and only then refresh the grid. OnFileUpLoad either reads a mapping file
 * directly or, for the INI file named by NbFileName, resolves each entry to a target form, table
 * and field through the nested NbMapping, NbToRoMapping and FieldInForm classes, and reports
 * rejected entries in a log shown in a popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.miletra.io.inifile;
using com.miletra.io;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Authority;
using System.Web;
using CaltaFen.ROL.UI.Common.Mapping.Msg;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.Tool;
using CaltaFen.ROL.UI.Common.DownLoad;
using CaltaFen.ROL.UI.Common.UpLoad;
using CaltaFen.ROL.UI.Common.Mapping.FieldMapping;
using System.IO;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.UI.Common.Mapping
{
    /// <summary>
    /// 指标映射界面Model
    /// </summary>
    [Model.Common.ModelAttribute]
    public class FieldMappingModel : WebForm<IFieldMappingProvider>
    {
        #region 成员变量
        // 所需要解析的文件名称
        private const string NbFileName = "MapNexus.Ini";
        #endregion

        /// <summary>
        /// 获得任务Id
        /// </summary>
        /// <returns></returns>
        public int GetTaskId()
        {
            // Returns the task id that OnMsgFieldMappingInit stored on the provider; OnFileUpLoad
            // uses it to look up the task and its forms.
            return Provider.TaskId;
        }
        
        /// <summary>
        /// 得到指标映射关系
        /// </summary>
        /// <returns></returns>
        public FieldMappingData GetFieldInitParam()
        {
            // The session is the only store of the mapping, so without a request context or a
            // session there is nothing to read and the method throws rather than returning null.
            if (HttpContext.Current == null){
                throw new NullReferenceException("由于Context为空，无法获取指标映射关系");
            }

            if (HttpContext.Current.Session == null){
                throw new NullReferenceException("由于Session为空，无法获取指标映射关系");
            }

            // Creates an empty mapping on first access, so callers get an object instead of null
            // as long as the slot holds a FieldMappingData; an entry of another type would still
            // come back as null through the as cast.
            if (HttpContext.Current.Session["SessionFieldMappingData"] == null)
            {
                HttpContext.Current.Session["SessionFieldMappingData"] = new FieldMappingData(new Dictionary<string, KeyValueDic>());
            }

            return HttpContext.Current.Session["SessionFieldMappingData"] as FieldMappingData;
        }

        public override void OnLoad(HttpContext context)
        {
            // Handlers are registered on every load, postbacks included, so that messages raised
            // during this request reach this model.
            Register<MsgTabChange>(OnTabChange);
            Register<MsgFieldMappingInit>(OnMsgFieldMappingInit);
            Register<MsgFormTreeSelect>(OnFormTreeSelect);

            Register<UpLoad.MsgUpLoad>(OnFileUpLoad);

            // Runs only on the first request; postbacks keep the mapping that is already in the
            // session.
            if (!IsPostBack)
            {
                object taskObj = null;
                object filePath = null;

                // 当保存了上传文件路径后，不需要进入上传文件，直接从会话中读取相关信息
                if (Domain.UserState.TryGetValue("TaskId", out taskObj) &&
                    Domain.UserState.ContainsKey("Perioid") &&
                    Domain.UserState.ContainsKey("DataArea") &&
                    Domain.UserState.TryGetValue("FieldMappingPath", out filePath))
                {
                    // All four user-state keys must be present, although only TaskId and
                    // FieldMappingPath are read here; the mapping is loaded straight from the
                    // saved path for that task.
                    int taskId = Convert.ToInt32(taskObj);
                    string path = filePath.ToString();

                    bool isSuccess = false;
                    string oMsg = string.Empty;
                    FieldMappingData data = FieldMappingData.CreateFieldMappingDataByPath(path, taskId, out oMsg, out isSuccess, true);

                    // On failure the loader's message is shown and no init message is sent, so the
                    // provider's task id and the session data stay as they were.
                    if (!isSuccess)
                    {
                        FieldMapping.FieldMappingArgConst.AlertMessage(oMsg, Domain);
                        return;
                    }

                    // Handled by OnMsgFieldMappingInit, which stores the task id and the data and
                    // asks the form tree to load the task's forms.
                    SendMessage(new MsgFieldMappingInit(taskId, data));
                }
            }
        }

        #region 消息处理

        /// <summary>
        /// 导入文件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnFileUpLoad(object sender, UpLoad.MsgUpLoad msg)
        {
            // Upload messages are matched by id. The upload forms opened from Command pass this
            // model's Name, so uploads meant for other models are ignored.
            if (msg.Id == Name)
            {
                // A missing file section or stream ends the handler with an alert before any task
                // lookup.
                if (msg.FileSection == null ||
                    msg.FileSection.DataStream == null)
                {
                    FieldMapping.FieldMappingArgConst.AlertMessage("没有上传任何文件", Domain);
                    return;
                }

                int taskId = GetTaskId();
                IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

                // The task is fetched to check that it exists and to put its Title into the error
                // messages of the INI import.
                TaskDefine task = controller.QueryTaskDefine(taskId);
                if (task == null)
                {
                    FieldMapping.FieldMappingArgConst.AlertMessage(string.Format("查询任务{0}失败", taskId), Domain);
                    return;
                }

                // The uploaded file name chooses the parser. Any name other than NbFileName is
                // read as a regular mapping file; a file named NbFileName is parsed as an INI file
                // in the branch below.
                if (msg.FileSection.FileName != NbFileName)
                {
                    // 将文件内容读入Stream中
                    using (Stream sourceinStream = msg.FileSection.DataStream)
                    {
                        // The upload is copied into a MemoryStream and rewound, because CopyTo
                        // leaves the position at the end and the reader must start at the first
                        // byte.
                        MemoryStream stream = new MemoryStream();
                        msg.FileSection.DataStream.CopyTo(stream);
                        stream.Position = 0;

                        using (StreamReader reader = new StreamReader(stream))
                        {
                            bool isSuccess = false;
                            string oMsg = string.Empty;
                            FieldMappingData data = FieldMappingData.CreateFieldMappingDataByPath(reader, taskId, true, out oMsg, out isSuccess);

                            // A failure reported by the loader aborts before the session is
                            // touched, so the previous mapping stays in place.
                            if (!isSuccess)
                            {
                                FieldMapping.FieldMappingArgConst.AlertMessage(oMsg, Domain);
                                return;
                            }

                            // A successful parse replaces the whole session mapping; it is not
                            // merged with the existing one.
                            HttpContext.Current.Session["SessionFieldMappingData"] = data;
                            FieldMapping.FieldMappingArgConst.AlertMessage("文件上传成功", Domain);
                        }

                        stream.Close();
                    }
                }
                else      //一房通的批量解析
                {
                    // Rewinds so that the INI reader sees the file from its first byte.
                    msg.FileSection.DataStream.Seek(0, System.IO.SeekOrigin.Begin);  

                    // The stream wrappers are declared outside the try so that the finally block
                    // can reset them on every exit path.
                    ReadWriteStream sourceSteam = null;
                    StreamIniBuffer iniBufferSource = null;

                    System.Text.StringBuilder errorStringBuider = new System.Text.StringBuilder(200);

                    try
                    {
                        sourceSteam = new ReadWriteStream(msg.FileSection.DataStream);
                        iniBufferSource = new StreamIniBuffer(sourceSteam);

                        BufferIni iniSource = new BufferIni(iniBufferSource);
                        // readInfo loads the whole file into memory before the sections are
                        // counted and read.
                        iniSource.readInfo(); //读取到内存

                        // 遍历每个Section
                        // 封装数据到List<NbMapping>列表对象中
                        int sectionCount = iniSource.count(); //Section的个数
                        List<NbMapping> nbList = new List<NbMapping>();
                        // Used only as a label inside error messages.
                        string wjqxName = LoginOptions.PortalTitle;
                        

                        // First pass: each non-empty entry of each section becomes an NbMapping,
                        // with the section name as its form code and the entry name as its field
                        // code. Entries whose value fails to parse go to the error log and are
                        // dropped.
                        for (int i = 0; i < sectionCount; i++) //遍历每个Section
                        {
                            Section section_ = iniSource.get_Renamed(i);

                            int identCount = section_.count(); //每个Section的指标的个数
                            string sectionNameStr = section_.name();

                            if (sectionNameStr == "Task" || sectionNameStr == "BBLX") //默认不导入
                            {
                                continue;
                            }

                            // 存储转换表单中文名称和表单代码 表单中文名称:表单代码
                            Dictionary<string, string> formCodeDic = new Dictionary<string, string>();

                            for (int j = 0; j < identCount; j++) //遍历每个Ident
                            {
                                Ident ident = section_.get_Renamed(j);
                                byte identType = ident.type;

                                if (identType == 5) //只考虑字符串的类型，其他类型不考虑
                                {
                                    // 获取
                                    string identValue = section_.readString(ident.name, string.Empty); //获取指标映射关系字符串，如果不存在返回空
                                    if (!string.IsNullOrEmpty(identValue)) //指标映射关系字符串，不为空，则添加到映射关系中
                                    {
                                        NbMapping nbMapping = new NbMapping(sectionNameStr, identValue, ident.name);

                                        if (!string.IsNullOrEmpty(nbMapping.ErrorMsg) )
                                        {
                                            errorStringBuider.Append("解析表单").Append(sectionNameStr).Append("中指标").Append(ident.name).Append("对应的").Append(wjqxName).Append("映射指标").Append(identValue).Append("时，出错：").Append(nbMapping.ErrorMsg).AppendLine();
                                        }
                                        else
                                        {
                                            nbList.Add(nbMapping);
                                        }
                                            
                                    }
                                }
                            }
                        }

                        //将信息根据表单分组，并根据解析出来的表单名称，查询出任务对应的表单
                        IRunTimeViewController viewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                        // The second pass needs the task's forms and, for every table in their
                        // regions, the set of forms that contain it, so that a bracket prefix that
                        // is a table code can be traced back to its form.
                        IDataDefinitionsRuntimeController dataCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

                        IList<FormDefine> formDefinesInTask = viewCtrl.QueryAllFormDefinesByTask(taskId);

                        // Keyed by form code; Add throws if two forms of the task share a code.
                        Dictionary<string, FormDefine> formCodes = new Dictionary<string, FormDefine>(formDefinesInTask.Count); //存储任务中的表单
                        foreach (FormDefine formDefine in formDefinesInTask)
                        {
                            formCodes.Add(formDefine.Code, formDefine);
                        }

                        // 存储任务对应表单的数据表，通过这个查询某个数据表从属的表单
                        Dictionary<string, HashSet<string>> tableAndFormCode = new Dictionary<string, HashSet<string>>();

                        foreach (FormDefine formDefine in formDefinesInTask)
                        {
                            IList<DataRegionDefine> regionDefines = viewCtrl.GetAllRegionsInForm(formDefine.ID);

                            string formCode = formDefine.Code;

                            // 存储表代码和表所在表单
                            foreach (DataRegionDefine region in regionDefines)
                            {
                                IList<TableDefine> tableList = viewCtrl.GetAllTableDefineInRegion(region.ID);

                                foreach (TableDefine tableDefine in tableList)
                                {
                                    HashSet<string> formCodeList = null;
                                    // A table placed in regions of several forms collects every
                                    // such form code, and the HashSet keeps each form only once.
                                    if (!tableAndFormCode.TryGetValue(tableDefine.Code, out formCodeList))
                                    {
                                        formCodeList = new HashSet<string>();
                                        tableAndFormCode[tableDefine.Code] = formCodeList;
                                    }

                                    formCodeList.Add(formCode);
                                }
                            }
                        }

                        // 转换一房通的映射指标为枫叶北的映射指标
                        Dictionary<string, List<NbToRoMapping>> formMapping = new Dictionary<string, List<NbToRoMapping>>();

                        // 粗略的解析指标
                        foreach (NbMapping nbMapping in nbList)
                        {
                            // The form comes from the prefix before the bracket when there is one,
                            // otherwise from the section name. For example, section S1 with value
                            // T1[F1] gives ParentCode T1. If T1 is not a form code of the task but
                            // a table found only in form FA, the mapping gets TableCode T1 and
                            // form FA.
                            string formCode = nbMapping.NbFormCode;
                            string tableCode = string.Empty;

                            NbToRoMapping convertMapping = null;

                            if (!string.IsNullOrEmpty(nbMapping.ParentCode))
                            {
                                formCode = nbMapping.ParentCode;
                            }

                            // 根据一房通的表单继续查找，任务对应的表单表名称
                            if (!formCodes.ContainsKey(formCode))
                            {
                                HashSet<string> formCodeList = null;
                                if (tableAndFormCode.TryGetValue(formCode, out formCodeList))
                                {
                                    // A table shared by several forms is ambiguous, so the entry
                                    // is logged and skipped.
                                    if (formCodeList.Count > 1 || formCodeList.Count == 0)
                                    {
                                        errorStringBuider.Append("解析表单").Append(nbMapping.NbFormCode).Append("中指标").Append(nbMapping.NbFieldCode).Append("对应的映射指标").Append(nbMapping.MappingValue).Append("时，无法确定映射指标").Append(nbMapping.MappingValue).Append("在JQRN中任务").Append(task.Title).Append("对应表单，请在方案配置中自行配置").AppendLine();
                                        continue;
                                    }
                                    else if (formCodeList.Count == 1)
                                    {
                                        // The set holds exactly one element here, so ElementAt(0)
                                        // is that form.
                                        // The table code is set only on this path. When the prefix
                                        // or section name is itself a form code, TableCode stays
                                        // empty and is filled later from the field's owning table.
                                        tableCode = formCode;
                                        formCode = formCodeList.ElementAt(0);
                                    }
                                }
                                else
                                {
                                    // The code is neither a form nor a table of the task, so the
                                    // entry is logged and skipped.
                                    errorStringBuider.Append("解析表单").Append(nbMapping.NbFormCode).Append("中指标").Append(nbMapping.NbFieldCode).Append("对应的映射指标").Append(nbMapping.MappingValue).Append("时，无法确定映射指标").Append(nbMapping.MappingValue).Append("在JQRN中任务").Append(task.Title).Append("对应表单，请在方案配置中自行配置").AppendLine();
                                    continue;
                                }
                            }

                            // Mappings are grouped by resolved form, so that each form's fields
                            // are looked up through a single FieldInForm.
                            convertMapping = new NbToRoMapping(nbMapping, tableCode, formCode);

                            List<NbToRoMapping> nbMappingList = null;
                            if (!formMapping.TryGetValue(convertMapping.RoFormCode, out nbMappingList))
                            {
                                nbMappingList = new List<NbToRoMapping>();
                                formMapping.Add(convertMapping.RoFormCode, nbMappingList);
                            }

                            nbMappingList.Add(convertMapping);
                        }


                        // This builder is reused for each form and cleared each time;
                        // IsFieldOnlyOneInForm also clears it before writing its message.
                        System.Text.StringBuilder subErrorStringBuilder = new StringBuilder();

                        // Sized one slot larger than the form count to hold the flag entry added
                        // next.
                        Dictionary<string, KeyValueDic> mapping = new Dictionary<string, KeyValueDic>(formMapping.Count + 1);

                        // These two maps span every form of the import and keep the mapping one to
                        // one. A target table field may take only one source field, and a source
                        // field, keyed by section and entry name, may map to only one target.
                        Dictionary<string, string> tableAndField = new Dictionary<string, string>();
                        Dictionary<string, string> fieldAndTable = new Dictionary<string, string>();

                        // 添加指标映射标记信息
                        KeyValuePair<string, KeyValueDic> fieldMappingFlag = FieldMappingData.GetFieldMappingFlagInfo();
                        // The flag entry is added before any form, so it is part of the result
                        // even when no field resolves.
                        mapping.Add(fieldMappingFlag.Key, fieldMappingFlag.Value);

                        // 解析所有指标映射
                        foreach (KeyValuePair<string, List<NbToRoMapping>> pair in formMapping)
                        {
                            string formCode = pair.Key;
                            // Every key in formMapping is a form code of the task, either checked
                            // against formCodes or taken from the table-to-form map built from the
                            // same forms, so this indexer finds it.
                            FormDefine formDefine = formCodes[formCode];

                            FieldInForm fifr = new FieldInForm(formDefine, dataCtrl);
                            List<NbToRoMapping> mappingList = pair.Value;

                            subErrorStringBuilder.Length = 0;

                            FieldDefine fieldDefine = null;
                            KeyValueDic keyValue = new KeyValueDic();
                            foreach (NbToRoMapping mapping_ in mappingList)
                            {
                                fieldDefine = null;
                                // Resolves the field code inside the form. On failure, the reason
                                // in subErrorStringBuilder is appended to the log and the entry is
                                // skipped.
                                if (!fifr.IsFieldOnlyOneInForm(mapping_.RoFieldCode, mapping_.TableCode, ref subErrorStringBuilder, out fieldDefine, dataCtrl, taskId))
                                {
                                    errorStringBuider.Append("解析表单").Append(mapping_.NbFormCode).Append("中指标").Append(mapping_.NbFieldCode).Append("对应的映射指标").Append(mapping_.MappingValue).Append("时，有错误：").Append(subErrorStringBuilder.ToString()).Append("，任务为：").Append(task.Title).Append("，请在方案配置中自行配置").AppendLine();
                                    continue;
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(mapping_.TableCode)) //当一房通映射指标，没有指定数据表代码时，使用表单所有的指标查询的指标的数据表
                                    {
                                        // The resolved field's owning table fills in the empty
                                        // table code, so later steps always have one.
                                        TableDefine tableDefine = dataCtrl.QueryTableDefine(fieldDefine.OwnerTableID);
                                        mapping_.TableCode = tableDefine.Code;
                                    }

                                    // The target key combines the owning table, the field code and
                                    // the task id.
                                    TableFieldCode fielCode = new TableFieldCode(fieldDefine.OwnerTableID, fieldDefine.Code,taskId);
                                    string tableFieldCode = fielCode.GetTableFieldCode();

                                    string fieldWithFormCode =FieldMappingData.GetFieldWithFormCode(mapping_.NbFormCode, mapping_.NbFieldCode);

                                    if (tableAndField.ContainsKey(tableFieldCode))
                                    {
                                        errorStringBuider.Append("解析表单").Append(mapping_.NbFormCode).Append("中指标").Append(mapping_.NbFieldCode).Append("对应的映射指标").Append(mapping_.MappingValue).Append("时，映射指标").Append(mapping_.MappingValue).Append("已经与").Append(tableAndField[tableFieldCode]).Append("存在映射关系，请在方案配置中自行配置").AppendLine();
                                        continue;
                                    }

                                    if (fieldAndTable.ContainsKey(fieldWithFormCode))
                                    {
                                        errorStringBuider.Append("解析表单").Append(mapping_.NbFormCode).Append("中指标").Append(mapping_.NbFieldCode).Append("已经与").Append(fieldAndTable[fieldWithFormCode]).Append("存在映射关系，请在方案配置中自行配置").AppendLine();
                                        continue;
                                    }

                                    keyValue.SetMappingValue(tableFieldCode, fieldWithFormCode, true);
                                    
                                    tableAndField.Add(tableFieldCode, fieldWithFormCode);
                                    fieldAndTable.Add(fieldWithFormCode, tableFieldCode);
                                }
                            }

                            // A form with no accepted field is left out of the result.
                            if (keyValue.Count != 0)
                            {
                                mapping.Add(formCode, keyValue);
                            }
                        }

                        // All or nothing: any error keeps the session unchanged. Instead, the
                        // accepted mappings are written to an INI file and the errors to a log,
                        // both named by one new Guid so the popup page can find the pair.
                        if (errorStringBuider.Length == 0)
                        {
                            FieldMappingData data = new FieldMappingData(mapping);
                            HttpContext.Current.Session["SessionFieldMappingData"] = data;
                        }
                        else
                        {
                            Guid guid = System.Guid.NewGuid();
                            string path = MappingConst.GetImportValuePath(guid);
                            IniWrite iniWrite = new IniWrite(path);
                            iniWrite.WriteAllValues(mapping);

                            string logPath = MappingConst.GetImportLogPath(guid);
                            File.WriteAllText(logPath, errorStringBuider.ToString());

                            // The log page receives the domain id, the Guid and FieldMapType to
                            // locate both files.
                            string url = MappingImportLogModel.GetUrl(Domain.Id, guid, "FieldMapType");

                            MappingImportLogModel.PopWindow(this, url, "指标映射导入提示");
                            // Returning here means the grid is not refreshed.
                            return;
                        }

                    }
                    finally
                    {
                        // Runs on every exit, including the error return and exceptions, and
                        // resets the INI buffer before the stream wrapper it reads from.
                        if (iniBufferSource != null)
                        {
                            iniBufferSource.Reset();
                        }

                        if (sourceSteam != null)
                        {
                            sourceSteam.Reset();
                        }
                    }
                }

                // Reached only after a successful parse of either kind; every failure path returns
                // earlier.
                SendMessage(new MsgRefreshTable(FieldMappingConst.GetFieldJqrnGridModelName()));
            }
        }

        /// <summary>
        /// 树控件通知更换House
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnFormTreeSelect(object sender, MsgFormTreeSelect msg)
        {
            // Only selections in this page's field tree set the flag, which is the string "true";
            // other trees sending the same message are ignored.
            if (msg.FormTreeModelName == FieldMappingConst.GetFieldTreeModelName())
            {
                Provider.FormChange = "true";
            }
        }

        /// <summary>
        /// 指标映射模块初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnMsgFieldMappingInit(object sender, MsgFieldMappingInit msg)
        {
            // The session data is replaced by the message's object, then the form tree is told to
            // load the forms of the new task.
            Provider.TaskId = msg.TaskId;
            HttpContext.Current.Session["SessionFieldMappingData"] = msg.FieldMapData;

            SendMessage(new MsgInitFormTreeForm(msg.TaskId, FieldMappingConst.GetFieldTreeModelName()));
        }

        /// <summary>
        /// 指标映射页面切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnTabChange(object sender, MsgTabChange msg)
        {
            // Sets SelectName to "1" regardless of the message's contents.
            Provider.SelectName = "1";
        }

        #endregion

        /// <summary>
        /// 页面处理函数，用于处理页面的命令按钮
        /// </summary>
        public override void Command()
        {
            // Dispatches on the command name set by the page; unknown names do nothing.
            switch (Provider.CommandName)
            {
                case "ClearAllMapping":
                    {
                        // Clearing replaces the session object with an empty one and saves nothing
                        // elsewhere.
                        HttpContext.Current.Session["SessionFieldMappingData"] = new FieldMappingData(new Dictionary<string, KeyValueDic>());
                        SendMessage(new MsgRefreshTable(FieldMappingConst.GetFieldJqrnGridModelName()));
                        break;
                    }
                // Opens the upload form with this model's Name, so that OnFileUpLoad accepts the
                // resulting upload message.
                case "InputFile":
                    {
                        // 导入文件上传
                        UpLoadConst.PopUpLoadForm(Domain.Id, this, Name);
                    }
                    break;
                case "OutputFile":
                    {
                        // Edits on the current form and tab are saved into the mapping first so
                        // that the export includes them; if that save throws, the export is
                        // abandoned.
                        if (!string.IsNullOrEmpty(Provider.GetOldFormId)) //没有操作的话，则保持原先数据
                        {
                            try
                            {
                                FieldMapping.FieldMappingArgConst.SaveData(Domain,
                                     FieldMapping.FieldMappingArgConst.GetFormId(Domain),
                                     FieldMapping.FieldMappingArgConst.GetTabIndex(Domain));
                            }
                            catch (Exception e)
                            {
                                FieldMapping.FieldMappingArgConst.AlertMessage("无法进行导出，在保存数据时出错" + e.Message, Domain);
                                return;
                            }
                        }

                        // The data is read through FieldMappingArgConst, not through this model's
                        // GetFieldInitParam.
                        FieldMappingData data = FieldMapping.FieldMappingArgConst.GetFieldInitParam(Domain);
                        string tempPath = MappingConst.GetTempFilePath();

                        FieldMappingData.SaveFieldMappingDataToFile(data, tempPath);
                        // The download is set to delete the temp file, and AfterScript sends the
                        // browser to the resolved download URL.
                        DownloadUrlInfo info = new DownloadUrlInfo(tempPath, string.Empty,DeleteType.DeleteFile);

                        Domain.AfterScript = string.Format("window.location='{0}'", ResolveUrl(DownLoadConst.GetDownLoadUrl(info, HttpContext.Current)));
                    }
                    break;
                case "TabChange":
                    {
                        // The edits belong to the tab shown before, so they are saved under
                        // OldTabIndex. A save error only raises an alert, and the switch still
                        // goes ahead.
                        if (!string.IsNullOrEmpty(Provider.OldTabIndex))//没有操作的话，则保持原先数据
                        {
                            int formId = FieldMapping.FieldMappingArgConst.GetFormId(Domain);
                            string formTitle = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(formId).Title;
                            try
                            {
                                FieldMapping.FieldMappingArgConst.SaveData(Domain,
                                     FieldMapping.FieldMappingArgConst.GetFormId(Domain), Convert.ToInt32(Provider.OldTabIndex));
                            }
                            catch (Exception e)
                            {
                                FieldMapping.FieldMappingArgConst.AlertMessage(string.Format("请检查{0}的指标映射配置：{1}", formTitle, e.Message), Domain);
                            }
                        }

                        SendMessage(new MsgRefreshTable(FieldMappingConst.GetFieldJqrnGridModelName()));
                        // Recorded after the refresh, so the next TabChange saves under the tab
                        // that is now shown.
                        Provider.OldTabIndex = FieldMapping.FieldMappingArgConst.GetTabIndex(Domain).ToString();
                    }
                    break;
                case "FormChange":
                    {
                        // The pending edits belong to the previously shown form, so they are saved
                        // under that form's id before the grid reloads for the new one.
                        if (!string.IsNullOrEmpty(Provider.GetOldFormId))//切换的时候进行保存上一个表单的数据
                        {
                            int formId = System.Convert.ToInt32(Provider.GetOldFormId);
                            string oldFormTitle = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(formId).Title;

                            try
                            {
                                FieldMapping.FieldMappingArgConst.SaveData(Domain,
                                    formId, FieldMapping.FieldMappingArgConst.GetTabIndex(Domain));
                            }
                            catch (Exception e)
                            {
                                FieldMapping.FieldMappingArgConst.AlertMessage(string.Format("请检查{0}的指标映射配置：{1}", oldFormTitle, e.Message), Domain);
                            }
                        }

                        SendMessage(new MsgRefreshTable(FieldMappingConst.GetFieldJqrnGridModelName()));
                        // Stored so that the next form change or save knows which form the grid's
                        // edits belong to.
                        Provider.SetOldFormId = FieldMapping.FieldMappingArgConst.GetFormId(Domain).ToString();
                    }
                    break;
                case "SaveMapping":
                    {
                        // Saves the current form's edits, writes the whole mapping to a temp file
                        // and hands the path to the plugin found in Domain under
                        // TaltalixConfigModel.
                        if (!string.IsNullOrEmpty(Provider.GetOldFormId))//切换的时候进行保存上一个表单的数据
                        {
                            int formId = System.Convert.ToInt32(Provider.GetOldFormId);
                            string oldFormTitle = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(formId).Title;

                            try
                            {
                                FieldMapping.FieldMappingArgConst.SaveData(Domain,
                                    formId, FieldMapping.FieldMappingArgConst.GetTabIndex(Domain));

                                ISaveMapping savPlugin = Domain["TaltalixConfigModel"] as ISaveMapping;

                                string oMsg = string.Empty;
                                FieldMappingData data = FieldMapping.FieldMappingArgConst.GetFieldInitParam(Domain);
                                string tempPath = MappingConst.GetTempFilePath();

                                FieldMappingData.SaveFieldMappingDataToFile(data, tempPath);

                                // A plugin failure comes back through oMsg and is shown via
                                // Provider.AlertMessage; exceptions from any step are caught below
                                // and reported with the form title.
                                if (savPlugin.SaveFieldToDb(tempPath, out oMsg))
                                {
                                    FieldMapping.FieldMappingArgConst.AlertMessage("保存成功", Domain);
                                }
                                else
                                {
                                    Provider.AlertMessage = "保存出错：" + oMsg;
                                }
                            }
                            catch (Exception e)
                            {
                                FieldMapping.FieldMappingArgConst.AlertMessage(string.Format("请检查{0}的指标映射配置：{1}", oldFormTitle, e.Message), Domain);
                            }
                        }
                        else
                        {
                            // Without a remembered form id there are no edits to save.
                            FieldMapping.FieldMappingArgConst.AlertMessage("没有进行任何设置", Domain);
                        }
                    }
                    break;
                // Passes NbFileName and the .ini filter; OnFileUpLoad compares the uploaded file
                // name with NbFileName to choose the INI branch.
                case "InputNbFile":
                    {
                        // 弹出导入一房通文件对话框
                        UpLoadConst.PopUpLoadForm(Domain.Id, this, Name, NbFileName, ".ini");
                        break;
                    }
            }
        }
        /// <summary>
        /// 一房通映射关系类
        /// </summary>
        public class NbMapping
        {
            //左括号
            private const string LeftBracket = "[";
            //右括号
            private const string RightBracket = "]";

            /// <summary>
            /// Accepts either a bare code or code[code] made only of word characters, with nothing
            /// around them. For example, A01[F1] and F1 match, while A01[F1 and A[B[C]] do not.
            /// </summary>
            public static readonly Regex nbFieldRegex = new Regex(@"(^\w+\[\w+\]$)|(^\w+$)");
            /// <summary>
            /// The section name the entry came from; later combined with NbFieldCode to key the
            /// source side of the mapping.
            /// </summary>
            public string NbFormCode
            {
                get;
                private set;
            }

            // 只要不为空，则NbFormMappingToFormCode需要查询，将非空的ParentCode转换为符合要求的表单Code
            //需要表单代码[指标代码]，如果没有表单代码，则为空
            public string ParentCode
            {
                get;
                private set;
            }

            /// <summary>
            /// The field code inside the brackets, or the whole value when there are no brackets.
            /// </summary>
            public string RoFieldCode
            {
                get;
                private set;
            }

            public string NbFieldCode
            {
                get;
                private set;
            }

            /// <summary>
            /// Empty when the value parsed. Only the constructor that parses a string sets it.
            /// </summary>
            public string ErrorMsg
            {
                get;
                private set;
            }

            /// <summary>
            /// The mapping value as given, kept for error messages.
            /// </summary>
            public string MappingValue
            {
                get;
                private set;
            }

            /// <summary>
            /// Parses the raw value; the results land in RoFieldCode, ParentCode and ErrorMsg.
            /// </summary>
            public NbMapping(string nbFormCode, string roMapping, string nbFieldCode)
            {
                NbFormCode = nbFormCode;
                NbFieldCode = nbFieldCode;
                MappingValue = roMapping;

                InitParentField(roMapping);
            }
            /// <summary>
            /// Builds the value from its parts instead: parent A01 and field F1 give A01[F1].
            /// ParentCode and ErrorMsg are not set here.
            /// </summary>
            public NbMapping(string nbFormCode, string parentCode, string roFieldCode, string nbFieldCode)
            {
                NbFormCode = nbFormCode;
                NbFieldCode = nbFieldCode;
                RoFieldCode = roFieldCode;
                MappingValue = GetMappingValue(parentCode, roFieldCode);
            }
          

            /// <summary>
            /// Copies the parsed parts for NbToRoMapping. ErrorMsg is not copied; only entries
            /// whose ErrorMsg was empty reach the conversion.
            /// </summary>
            public NbMapping(NbMapping nbMapping)
            {
                NbFormCode = nbMapping.NbFormCode;
                NbFieldCode = nbMapping.NbFieldCode;
                RoFieldCode = nbMapping.RoFieldCode;
                MappingValue = nbMapping.MappingValue;
                ParentCode = nbMapping.ParentCode;
            }

            /// <summary>
            /// 得到映射指标
            /// </summary>
            /// <param name="parentCode"></param>
            /// <param name="roFieldCode"></param>
            /// <returns></returns>
            private string GetMappingValue(string parentCode, string roFieldCode)
            {
                // An empty parent yields the bare field code.
                if (!string.IsNullOrEmpty(parentCode))
                {
                    return string.Format("{0}{1}{2}{3}", parentCode, NbMapping.LeftBracket, roFieldCode, NbMapping.RightBracket);
                }
                else
                {
                    return roFieldCode;
                }
            }

            /// <summary>
            /// 解析映射指标
            /// </summary>
            /// <param name="analysisStr"></param>
            private void InitParentField(string analysisStr)
            {
                // Trims whitespace, then the NUL character, since new char[1] holds a single NUL.
                analysisStr = analysisStr.Trim().Trim(new char[1]);
                int left = analysisStr.IndexOf(NbMapping.LeftBracket);
                int right = analysisStr.LastIndexOf(NbMapping.RightBracket);

                RoFieldCode = string.Empty;
                ParentCode = string.Empty;
                ErrorMsg = string.Empty;

                // Validation comes first, so bracket positions are used only on values of the two
                // accepted shapes.
                if (!nbFieldRegex.IsMatch(analysisStr))
                {
                    ErrorMsg = analysisStr + " 格式不支持，只支持 \"表单代码[指标代码]\"、\"指标代码\"和\"存储表代码[指标代码]\"";
                }
                else
                {
                    if (left == -1 && right == -1)
                    {
                        RoFieldCode = analysisStr;
                        ParentCode = string.Empty;
                    }
                    else if (left != -1 && right != -1)
                    {
                        // For example, A01[F1] gives left 3 and right 6, so Substring(4, 2) is F1
                        // and Substring(0, 3) is A01.
                        RoFieldCode = analysisStr.Substring(left + 1, right - left - 1);
                        ParentCode = analysisStr.Substring(0, left);

                    }
                    else
                    {
                        ErrorMsg = analysisStr + " 解析有误，不是正确的映射指标";
                    }
                }
            }

        }
        /// <summary>
        /// 一房通转换为枫叶北映射关系
        /// </summary>
        private class NbToRoMapping:NbMapping
        {
            /// <summary>
            /// The form the mapping was resolved to within the task; it is the key used to group
            /// mappings.
            /// </summary>
            public string RoFormCode
            {
                get;
                private set;
            }

            // 一房通到JQRN任务的数据表代码，一房通可以No[AAA],其中AAA为表代码，
            // 但对应的表不一定是表单的数据表，还可能是某个表单数据表中的明细表，
            // JQRN要求必须要有数据表的数据表代码，为了简化实现，有一定的缺陷
            // 在映射Xml中，会将没有输入数据表代码的指标映射关系中的数据表代码替换为表单名称
            public string TableCode
            {
                get;
                set;
            }

            /// <summary>
            /// 数据表代码是否为空
            /// </summary>
            public bool IsTableCodeNull
            {
                // Captured at construction and not updated when TableCode is later filled in from
                // the field's owning table.
                get;
                private set;
            }

            /// <param name="nbMapping">一房通映射关系</param>
            /// <param name="tableCode">数据表代码</param>
            /// <param name="roFormCode">表单代码</param>
            public NbToRoMapping(NbMapping nbMapping,string tableCode,string roFormCode):base(nbMapping)
            {
                TableCode = tableCode;
                RoFormCode = roFormCode;
                IsTableCodeNull = string.IsNullOrEmpty(tableCode);
            }
        }

        /// <summary>
        /// 一房通映射表单
        /// </summary>
        private class FieldInForm
        {
            // 在其本身不存在表中映射指标一致但数据表不同的情况
            // 存储指标代码和定义，保证『表单的指标代码』都是唯一的
            private Dictionary<string, FieldDefine> _fieldCodes;

            /// <summary>
            /// Codes that occur on more than one field of the form; _fieldCodes keeps only the
            /// first field with each such code.
            /// </summary>
            private HashSet<string> _fieldCodesHasSame;

            private FormDefine _formDefine;

            /// <param name="formDefine">表单</param>
            /// <param name="dataController">指标控制者</param>
            public FieldInForm(FormDefine formDefine, IDataDefinitionsRuntimeController dataController)
            {
                // Every field of the form is indexed once at construction, so lookups for all
                // mappings of that form reuse the index.
                IList<FieldDefine> fields = dataController.GetAllFieldsInForm(formDefine.ID);

                _formDefine = formDefine;
                _fieldCodes = new Dictionary<string, FieldDefine>();
                _fieldCodesHasSame = new HashSet<string>();

                string fieldCode;
                foreach (FieldDefine field in fields)
                {
                    fieldCode = field.Code;
                    if (_fieldCodes.ContainsKey(fieldCode))
                    {
                        //这里是因为允许数据表更换，因此不需要在加入了
                        if (!_fieldCodesHasSame.Contains(fieldCode))
                        {
                            _fieldCodesHasSame.Add(fieldCode);
                        }
                    }
                    else
                    {
                        _fieldCodes.Add(fieldCode, field);
                    }
                }
            }

            /// <summary>
            /// // 如果表单中只存在一个某个代码的指标，则返回true ,否则返回false
            /// </summary>
            /// <param name="fieldCode"></param>
            /// <param name="tableCode"></param>
            /// <param name="errorMsg"></param>
            /// <param name="fieldDefine"></param>
            /// <param name="dataController"></param>
            /// <returns></returns>
            public bool IsFieldOnlyOneInForm(string fieldCode, string tableCode, ref System.Text.StringBuilder errorMsg, out FieldDefine fieldDefine, IDataDefinitionsRuntimeController dataController, int taskId)
            {

                // Clears the caller's builder so that it holds only this call's message.
                errorMsg.Length = 0;
                fieldDefine = null;


                if (_fieldCodes.ContainsKey(fieldCode))
                {
                    if (_fieldCodesHasSame.Contains(fieldCode))//指标代码存在重复，而且数据表也重复
                    {
                        // A duplicated code can be resolved only with an explicit table code; an
                        // empty table code, or one equal to the form code, cannot pick among the
                        // fields.
                        if (!string.IsNullOrEmpty(tableCode) && tableCode != _formDefine.Code)
                        {
                            // Looks the table up by code within the task, then the field by code
                            // within that table.
                            TableDefine tableDefine = dataController.QueryTableDefineByCodeInTask(taskId, tableCode);
                            fieldDefine = dataController.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);
                            return true;
                        }
                        else
                        {
                            errorMsg.Append(fieldCode).Append("指标在表单").Append(_formDefine.Code).Append(" 存在多个");
                            return false;
                        }
                    }
                    else
                    {

                        // A code that occurs once resolves to its single definition, whatever
                        // tableCode says.
                        fieldDefine = _fieldCodes[fieldCode];
                        return true;
                    }
                }
                else
                {
                    // A code absent from the form fails with a message naming the field and form
                    // codes.
                    errorMsg.Append(fieldCode).Append("指标在表单").Append(_formDefine.Code).Append("不存在");
                    return false;
                }

            }

        }
    }

}
