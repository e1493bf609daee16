/*
 * Drives the formula mapping page on the server: it reacts to page messages and client commands,
 * keeps the working mapping data in the session, and tells the form tree, pager and grid when to
 * refresh. The session entry under FormulaMappingConst.SessionSource holds a FormulaInitParam with
 * the task id and mapping values; the init message creates it, a file upload replaces it, and
 * paging, commands and GetTaskId read it. Most commands first save the grid back into that data,
 * then compute current and total page and send MsgRefreshPage and MsgRefreshTable. The provider
 * carries flags, the previous scheme and form, page info and alert text between server and page.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.EntityForm;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Actions.Conditions;
using CaltaFen.ROL.UI.Common.Mapping.FormTree;


using CaltaFen.ROL.UI.Common.Mapping.Msg;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

using CaltaFen.ROL.UI.Common.Mapping.Tool;   //ToolBox
using CaltaFen.ROL.UI.Common.DownLoad;
using CaltaFen.ROL.UI.Common.UpLoad;
using System.IO;
using System.Web;
using CaltaFen.ROL.UI.Controls.Grid;


namespace CaltaFen.ROL.UI.Common.Mapping.FormulaMapping
{
    /// <summary>
    /// Page model bound to an IFormulaMappingProvider, exposing the task id and alerts through
    /// IMappingInfo.
    /// </summary>
    [ModelAttribute]
    public class FormulaMappingModel : WebForm<IFormulaMappingProvider>, IMappingInfo
    {
        public FormulaMappingModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(System.Web.HttpContext context)
        {
            // Handlers are registered on every load, postbacks included, so messages raised during
            // a postback still reach this model.
            Register<MsgFormulaMappingInit>(OnFormulaMappingInit);
            Register<MsgUpLoad>(OnFileUpLoad);

            Register<MsgRefreshPage>(OnRefreshPage);

            Register<MsgFormTreeSelect>(OnFormTreeSelect);

            Register<MsgSchemeListChange>(OnSchemeChange);

            // On first load the page is initialized only when mapping data is already in the
            // session; otherwise nothing is sent until MsgFormulaMappingInit arrives.
            if (this.IsPostBack == false)
            {
                if (HttpContext.Current.Session[FormulaMappingConst.SessionSource] != null )
                {
                    // Throws if the session entry exists but is not a FormulaInitParam.
                    FormulaInitParam initParam = FormulaMappingConst.GetInitParam() as FormulaInitParam;
                    if (null == initParam)
                    {
                        throw new System.NullReferenceException("formulaInitParam");
                    }

                    CaltaFen.ROL.Definitions.IFormulaDefinitionsController runtimeController
                        = CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();



                    System.Collections.Generic.ICollection<CaltaFen.ROL.Definitions.FormulaSchemeDefine> formulaList
                        = runtimeController.GetAllFormulaSchemeDefines(initParam.TaskId);
                    // Without any formula scheme for the task the form tree is not initialized.
                    if (formulaList == null || formulaList.Count == 0)
                    {
                        return;
                    }

                    //发送消息 初始化页面资源树
                    SendMessage(new MsgInitFormTreeForm(initParam.TaskId, FormulaArgConst.GetFormTreeModelName()));
                }
            }
        }

        private void OnSchemeChange(object sender, MsgSchemeListChange msg)
        {
            // SchemeChange and FormChange are string flags set to "true" for the page to read;
            // this model never sets them back.
            this.Provider.SchemeChange = "true";
        }

        private void OnFormTreeSelect(object sender, MsgFormTreeSelect msg)
        {
            // Selections from any other form tree model are ignored.
            if (msg.FormTreeModelName == FormulaArgConst.GetFormTreeModelName())
            {
                this.Provider.FormChange = "true";
            }
        }

        private void OnFormulaMappingInit(object sender, MsgFormulaMappingInit msgFormulaMappingInit)
        {
            if (null == msgFormulaMappingInit)
            {
                throw new System.ArgumentNullException("msgFormulaMappingInit");
            }

            // The task id and mapping data go into the session first, because
            // GetCurrentPageTotalPage and the later commands read them from there.
            FormulaInitParam formulaInitParam =
                new FormulaInitParam(msgFormulaMappingInit.TaskId, msgFormulaMappingInit.FormulaMappingData);
            HttpContext.Current.Session[FormulaMappingConst.SessionSource] = formulaInitParam;

            //发送消息 初始化页面资源树
            SendMessage(new MsgInitFormTreeForm(formulaInitParam.TaskId, FormulaArgConst.GetFormTreeModelName()));

            FormulaArgConst.IniFormulaSchemeList(this.Domain);
        }


        /// <summary>
        /// Returns a two-element array: index 0 is the current page stored for the selected form
        /// and scheme, index 1 the total page count derived from that form's entry count and the
        /// page size. Throws if the session holds no FormulaInitParam; form code, scheme id and
        /// page size are checked by CheckArgment first.
        /// </summary>
        private int[] GetCurrentPageTotalPage()
        {
            FormulaInitParam formulaInitParam =
                HttpContext.Current.Session[FormulaMappingConst.SessionSource] as FormulaInitParam;
            if (null == formulaInitParam)
            {
                throw new System.NullReferenceException("公式映射数据为空，类型不是FormulaInitParam");
            }

            string formCode = FormulaArgConst.GetFormCode(this.Domain);
            int schemeId = FormulaArgConst.GetSchemeId(this.Domain);
            int pageCount = FormulaMappingConst.GetPageCount();
            FormulaArgConst.CheckArgment(formCode, schemeId, pageCount);
            int currentPage = formulaInitParam.FormulaValues.GetCurrentPage(formCode, schemeId);
            Page pageTool = new Page(pageCount);

            int totalCount = formulaInitParam.FormulaValues.GetMappingDataCountInFormFormula(formCode, schemeId);
            int totalPage = pageTool.GetTotalPage(totalCount);

            int[] array = new int[2];
            array[0] = currentPage;
            array[1] = totalPage;
            return array;
        }

        private void OnFileUpLoad(object sender, MsgUpLoad msgUpLoad)
        {
            // Upload results meant for other models are skipped; the id matches the name passed to
            // PopUpLoadForm in the InputFile command.
            if (msgUpLoad.Id == this.Name)
            {
                // A missing file or stream produces an alert and leaves the session data
                // unchanged.
                if (null == msgUpLoad.FileSection || null == msgUpLoad.FileSection.DataStream)
                {
                    FormulaMappingConst.AlertMessage("请选择上传的文件", this.Domain);
                    return;
                }

                FormulaMappingData originalFormulaMappingData = null;
                using (System.IO.Stream stream = msgUpLoad.FileSection.DataStream)
                {
                    using (System.IO.StreamReader streamReader = new StreamReader(msgUpLoad.FileSection.DataStream))
                    {
                        // The file is parsed into a complete new mapping data set for the current
                        // task.
                        originalFormulaMappingData
                            = CaltaFen.ROL.UI.Common.Mapping.EntityMapping.FormulaMappingDataManager.
                            GetDataFormFile(streamReader,GetTaskId());
                    }
                }

                FormulaInitParam formulaInitParam = (FormulaInitParam)FormulaMappingConst.GetInitParam();

                // The uploaded data replaces the session's mapping data while keeping the existing
                // task id; if no session entry exists, reading TaskId throws.
                FormulaInitParam formulaInitParam2 = new FormulaInitParam(formulaInitParam.TaskId, originalFormulaMappingData);

                HttpContext.Current.Session[FormulaMappingConst.SessionSource] = formulaInitParam2;


                // Page counts are recomputed from the new data before the pager and grid are told
                // to refresh.
                int[] currentPageAndTotalPage = GetCurrentPageTotalPage();
                SendMessage(new MsgRefreshPage(currentPageAndTotalPage[0], currentPageAndTotalPage[1], FormulaMappingConst.ModelName));

                SendMessage(new MsgRefreshTable(FormulaMappingConst.GetTableGridName()));

            }
        }

        private void OnRefreshPage(object sender, MsgRefreshPage msg)
        {
            if (msg.MsgSourceId == FormulaMappingConst.ModelName)
            {
                // Only refreshes raised by this model update the pager; page 3 of 5 becomes
                // "{pageIndex:3,pageCount:5}".
                this.Provider.PageInfo = "{pageIndex:" + msg.CurrentPage + ",pageCount:" + msg.TotalPage + "}";
            }
        }

        public override void Command()
        {
            string commandName = this.Provider.CommandName;
            // Any exception from a command, bad numeric arguments included, is caught and shown as
            // an alert instead of propagating.
            try
            {
                switch (commandName)
                {
                    case "GoPage":
                        // The grid is saved under the current form and scheme before the page
                        // number changes; then the new page is stored and the pager and grid are
                        // refreshed to show it.
                        FormulaArgConst.SaveFormData(this.Domain, FormulaArgConst.GetFormCode(this.Domain), FormulaArgConst.GetSchemeId(this.Domain));

                        FormulaInitParam formulaInitParam =
                                        HttpContext.Current.Session[FormulaMappingConst.SessionSource] as FormulaInitParam;
                        if (null == formulaInitParam)
                        {
                            throw new System.NullReferenceException("公式映射数据为空，类型不是FormulaInitParam");
                        }

                        string formCode = FormulaArgConst.GetFormCode(this.Domain);
                        int schemeId = FormulaArgConst.GetSchemeId(this.Domain);
                        // CommandArgs holds the target page number; Convert.ToInt32 returns 0 for
                        // null and throws on non-numeric text.
                        int page = Convert.ToInt32(this.Provider.CommandArgs);
                        int pageCount = FormulaMappingConst.GetPageCount();
                        formulaInitParam.FormulaValues.SetCurrentPage(formCode, schemeId, page);
                        Page pageTool = new Page(pageCount);

                        int totalCount
                            = formulaInitParam.FormulaValues.GetMappingDataCountInFormFormula(formCode, schemeId);
                        int totalPage = pageTool.GetTotalPage(totalCount);
                        //刷新页面上的计算数据
                        SendMessage(new MsgRefreshPage(page, totalPage, FormulaMappingConst.ModelName));
                        //刷新Grid
                        SendMessage(new MsgRefreshTable(FormulaMappingConst.GetTableGridName()));
                        break;
                    case "SchemeChange":
                        // hisFormCode stays empty when no form is selected, which later suppresses
                        // the refresh.
                        string hisFormCode = string.Empty;
                        if (FormulaArgConst.IsFormDefineSelect(this.Domain))
                        {
                            hisFormCode = FormulaArgConst.GetFormCode(this.Domain);
                        }
                        //保存之前的方案选择
                        if (this.Provider.OldSchemeId != -1
                            && string.IsNullOrEmpty(this.Provider.GetOldFormCode) == false)
                        {
                            // The previous form is saved under the previously selected scheme.
                            FormulaArgConst.SaveFormData(this.Domain, this.Provider.GetOldFormCode, this.Provider.OldSchemeId);
                        }

                        

                        //设置公式方案变化以后刷新数据的结果
                        if ((this.Provider.OldSchemeId != -1)
                            && string.IsNullOrEmpty(hisFormCode) == false)
                        {
                            // Refreshing is skipped when OldSchemeId is -1, which this command
                            // treats as no earlier scheme, or when no form is selected.
                            int[] currentPageAndTotalPage = GetCurrentPageTotalPage();
                            SendMessage(new MsgRefreshPage(currentPageAndTotalPage[0], currentPageAndTotalPage[1], FormulaMappingConst.ModelName));
                            SendMessage(new MsgRefreshTable(FormulaMappingConst.GetTableGridName()));
                        }
                        // Recording the newly selected scheme here makes the next SchemeChange
                        // save the form under it.
                        this.Provider.OldSchemeId = FormulaArgConst.GetSchemeId(this.Domain);
                        break;

                    case "FormChange":
                        //保存|映射关系
                        //如果OldSchemeId<>-1 说明旧方案已经修改过了 保存映射关系
                        if (this.Provider.OldSchemeId != -1
                            && string.IsNullOrEmpty(this.Provider.GetOldFormCode) == false)
                        {
                            // The old form code is saved under the scheme currently selected in
                            // the domain, unlike SchemeChange, which uses OldSchemeId.
                            FormulaArgConst.SaveFormData(this.Domain, this.Provider.GetOldFormCode, FormulaArgConst.GetSchemeId(this.Domain));
                        }

                        //刷新页面 刷新表格
                        int[] currentPageAndTotalPage2 = GetCurrentPageTotalPage();
                        SendMessage(new MsgRefreshPage(currentPageAndTotalPage2[0], currentPageAndTotalPage2[1], FormulaMappingConst.ModelName));
                        SendMessage(new MsgRefreshTable(FormulaMappingConst.GetTableGridName()));
                        // The newly selected form code is recorded through SetOldFormCode after
                        // the refresh, while the save checks in these commands read
                        // GetOldFormCode.
                        this.Provider.SetOldFormCode = FormulaArgConst.GetFormCode(this.Domain);

                        break;
                    case "OutputFile":
                        //保存本页
                        if (string.IsNullOrEmpty(this.Provider.GetOldFormCode) == false
                            && this.Provider.OldSchemeId != -1)
                        {
                            // The current form is saved first so the exported file reflects the
                            // grid's current values.
                            FormulaArgConst.SaveFormData(this.Domain, FormulaArgConst.GetFormCode(this.Domain), FormulaArgConst.GetSchemeId(this.Domain));
                        }

                        string tempFilePath = FormulaMappingConst.GetTempFilePath();

                        //保存文件
                        FormulaMappingConst.SaveMappingDataToFile(tempFilePath);
                        DownloadUrlInfo downloadInfo = new DownloadUrlInfo(tempFilePath,
                            string.Empty,
                            DeleteType.DeleteFile);
                        // The browser is sent to the resolved download URL through a script
                        // assigned to AfterScript; the temporary file is registered with
                        // DeleteType.DeleteFile.
                        this.Domain.AfterScript =
                            string.Format("window.location='{0}'", ResolveUrl(DownLoadConst.GetDownLoadUrl(downloadInfo, HttpContext.Current)));
                        break;
                    case "ClearAllMapping":
                        // Clears all mapping data, then recomputes paging and refreshes the grid
                        // and pager.
                        FormulaMappingConst.DelAllData(this.Domain);

                        int[] currentPageAndTotalPage3 = GetCurrentPageTotalPage();
                        SendMessage(new MsgRefreshTable(FormulaMappingConst.GetTableGridName()));
                        SendMessage(new MsgRefreshPage(currentPageAndTotalPage3[0], currentPageAndTotalPage3[1], FormulaMappingConst.ModelName));

                        break;
                    case "InputFile":
                        // Only opens the upload form; the uploaded file itself is handled later by
                        // OnFileUpLoad.
                        UpLoadConst.PopUpLoadForm(this.Domain.Id, this, this.Name);
                        break;
                    case "DelRows":
                        //命令传参为 "2;3;8;10"
                        //把字符分开
                        string[] rowsStr = this.Provider.CommandArgs.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                        List<int> rowsNum = new List<int>(rowsStr.Length);
                        foreach (string rowStr in rowsStr)
                        {
                            rowsNum.Add(Convert.ToInt32(rowStr));
                        }
                        FormulaMappingConst.DelRow(this.Domain, rowsNum);

                        FormulaInitParam formulaInitParam3 = (FormulaInitParam)FormulaMappingConst.GetInitParam();
                        int[] currentPageAndTotalPage4 = GetCurrentPageTotalPage();
                        SendMessage(new MsgRefreshTable(FormulaMappingConst.GetTableGridName()));
                        SendMessage(new MsgRefreshPage(currentPageAndTotalPage4[0], currentPageAndTotalPage4[1], FormulaMappingConst.ModelName));
                        break;
                    case "SaveMapping": //保存当前页所有公式
                        if (string.IsNullOrEmpty(this.Provider.GetOldFormCode) == false
                            && this.Provider.OldSchemeId != -1)
                        {
                            // Nothing reaches the database unless the grid save returns true; the
                            // mapping data is then written to a temporary file that the domain's
                            // TaltalixConfigModel passes to SaveFormulaToDb.
                            if (FormulaArgConst.SaveFormData(this.Domain, FormulaArgConst.GetFormCode(this.Domain), FormulaArgConst.GetSchemeId(this.Domain)))
                            {
                                ISaveMapping taltaLixConfigModel = this.Domain["TaltalixConfigModel"] as ISaveMapping;

                                string resultMessage = string.Empty;
                                //表格文件
                                string mappingFilePath = FormulaMappingConst.GetTempFilePath();

                                //生成文件
                                FormulaMappingConst.SaveMappingDataToFile(mappingFilePath);

                                //保存

                                if (taltaLixConfigModel.SaveFormulaToDb(mappingFilePath, out resultMessage))
                                {
                                    AlertMessage("保存成功");
                                }
                                else
                                {
                                    // On failure the message returned by SaveFormulaToDb is shown
                                    // after the error prefix.
                                    this.Provider.AlertMessage = "保存出错：" + resultMessage;
                                }
                            }
                        }
                        else
                        {
                            // Without a recorded form code and scheme there is no configuration to
                            // save.
                            AlertMessage("没有进行任何配置");
                        }

                        break;

                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                AlertMessage(ex.Message);
            }
        }

        private BaseMappingConst FormulaMappingConst
        {
            // Same shared formula mapping constants instance that the grid source uses.
            get { return CaltaFen.ROL.UI.Common.Mapping.EntityMapping.BaseMappingConst.FormulaMappingConst; }
        }

        #region IMappingInfo 成员

        public int GetTaskId()
        {
            // Reads the task id from the session init param, so the init message or an upload must
            // have stored it first.
            EntityInitParam pm = FormulaMappingConst.GetInitParam();
            return pm.TaskId;
        }

        public void AlertMessage(string msg)
        {
            // Alerts go through the provider property the page reads, so only the last message set
            // during a request remains.
            this.Provider.AlertMessage = msg;
        }
        #endregion
    }
}
