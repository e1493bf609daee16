/*
 * Implements IDesignTimeViewController by forwarding most calls to a task-service or form-service
 * proxy held in the fields. ViewTypeConvert maps between local definition types and service-side
 * types: ToWS… methods run before a call and ToDB… methods run on what comes back. Many insert and
 * batch operations check the returned ReturnObject and raise an Exception built from its
 * ErrMessage, while most updates and single deletes ignore the reply. A few operations are built
 * client-side from several calls, such as cascading deletes, recursive form listing, lookup by
 * position and edits to Excel or text data. Several members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Common;
using CaltaFen.ROL.Client.Webservice.Convent;
using Encoding = System.Text.Encoding;
using ReturnObject = CaltaFen.ROL.Client.Webservice.FormService.ReturnObject;
using ParamObject = CaltaFen.ROL.Client.Webservice.FormService.ParamObject;
using WSTaskReturnObject = CaltaFen.ROL.Client.Webservice.TaskService.ReturnObject;
using WSFormDefine = CaltaFen.ROL.Client.Webservice.FormService.FormDefine;
using WSFormGroup = CaltaFen.ROL.Client.Webservice.FormService.FormGroup;
using WSDataLinkDefine = CaltaFen.ROL.Client.Webservice.FormService.DataLinkDefine;
using WSDataRegionDefine = CaltaFen.ROL.Client.Webservice.FormService.DataRegionDefine;
using WSGroupDefine=CaltaFen.ROL.Client.Webservice.FormService.GroupDefine;
using WSTaskPeriodDurDefine = CaltaFen.ROL.Client.Webservice.TaskService.TaskPeriodDurDefine;
using WSTaskExpandDefine = CaltaFen.ROL.Client.Webservice.TaskService.TaskExpandDefine;

namespace CaltaFen.ROL.Client.DefinitionWSImpl
{   
    /// <summary>
    /// 设计实体接口的WebService的实现
    /// </summary>
    public class DesignTimeViewCtrlWSImpl: IDesignTimeViewController
    {        
        #region 属性 
        /// <summary>
        /// Proxy for task definitions, period durations and task expand definitions. Both
        /// constructors create it, and every task-related method in the class uses this one
        /// instance.
        /// </summary>
        private CaltaFen.ROL.Client.Webservice.TaskService.TaskService taskServer;
        /// <summary>
        /// Proxy for forms, form groups, data regions, data links and group links. Most methods
        /// route through it, so its Url decides which server all form design data goes to.
        /// </summary>
        private CaltaFen.ROL.Client.Webservice.FormService.FormService formServer;
        /// <summary>
        /// Created and given a Url in the same way as the other two proxies.
        /// </summary>
        private CaltaFen.ROL.Client.Webservice.DataService.DataService dataServer;
        #endregion 属性

        #region 构造函数
        /// <summary>
        /// Builds all three proxies with no Url assigned, so each keeps the address its proxy class
        /// sets by default.
        /// </summary>
        public DesignTimeViewCtrlWSImpl()
            : base()
        {
            this.taskServer = new CaltaFen.ROL.Client.Webservice.TaskService.TaskService();
            this.formServer = new CaltaFen.ROL.Client.Webservice.FormService.FormService();
            this.dataServer = new CaltaFen.ROL.Client.Webservice.DataService.DataService();
        }

        /// <summary>
        /// Builds the three proxies, then replaces a proxy's Url only when the matching argument is
        /// non-empty. Passing null or "" for one service keeps that proxy's default address while
        /// the others are redirected. For example, ("a", null, "c") changes the task and data
        /// proxies but leaves the form proxy as it was.
        /// </summary>
        public DesignTimeViewCtrlWSImpl(string taskUrl, string formUrl, string dataUrl)
            : base()
        {
            this.taskServer = new CaltaFen.ROL.Client.Webservice.TaskService.TaskService();
            this.formServer = new CaltaFen.ROL.Client.Webservice.FormService.FormService();
            this.dataServer = new CaltaFen.ROL.Client.Webservice.DataService.DataService();
            // The proxies must exist before these checks, because each assignment writes to the
            // Url of an instance that is already built.
            if (!string.IsNullOrEmpty(taskUrl))
                this.taskServer.Url = taskUrl;
            if (!string.IsNullOrEmpty(formUrl))
                this.formServer.Url = formUrl;
            if (!string.IsNullOrEmpty(dataUrl))
                this.dataServer.Url = dataUrl;
        }
        #endregion 构造函数

        #region 任务操作相关接口
        /// <summary>
        /// 创建一个任务
        /// </summary>
        /// <returns>任务定义元数据</returns>
        public TaskDefine CreateTaskDefine()
        {
            // The blank definition is produced by the service and only converted here, so any
            // initial field values it carries come from the server side.
            TaskDefine taskDefine = ViewTypeConvert.ToDBTaskDefine(this.taskServer.CreateTaskDefine());
            return taskDefine;
        }

        /// <summary>
        /// 插入任务定义
        /// </summary>
        /// <param name="taskDefine">任务定义</param>
        /// <returns>保存成功时返回1</returns>
        public int InsertTaskDefine(TaskDefine taskDefine)
        {
            // The local definition is converted to the service type before sending. A reply with
            // HasErr set becomes an Exception whose message is a fixed prefix followed by the
            // server's ErrMessage.
            WSTaskReturnObject iRes = this.taskServer.InsertTaskDefine(ViewTypeConvert.ToWSTaskDefine(taskDefine));
            
            if (iRes.HasErr)
            {
                throw new Exception("创建任务出现异常，" + iRes.ErrMessage);
            }

            // Success always yields the constant 1, whatever the service reported. The caller gets
            // no identifier back from this method.
            return 1;
        }

        /// <summary>
        /// 更新任务定义
        /// </summary>
        /// <param name="taskDefine">任务定义</param>
        public void UpdateTaskDefine(TaskDefine taskDefine)
        {
            this.taskServer.UpdateTaskDefine(ViewTypeConvert.ToWSTaskDefine(taskDefine));
        }

        /// <summary>
        /// 更新任务定义
        /// </summary>
        /// <param name="taskDefine">任务定义</param>
        /// <param name="updateRelatedParam">更新关联参数的标识</param>
        public void UpdateTaskDefine(TaskDefine taskDefine, bool updateRelatedParam)
        {
            // The flag is passed straight through to UpdateTaskDefineEx. The single-argument
            // overload calls UpdateTaskDefine instead and has no such flag.
            this.taskServer.UpdateTaskDefineEx(ViewTypeConvert.ToWSTaskDefine(taskDefine), updateRelatedParam);
        }

        
        /// <summary>
        /// 删除任务定义
        /// </summary>
        /// <param name="taskId">任务定义标识</param>
        /// <param name="delLinkedEntity">标识是否删除任务定义的实体内容</param>
        public void DeleteTaskDefine(int taskId, bool delLinkedEntity)
        {
            // The delete reply is inspected: HasErr is turned into an Exception whose message is
            // exactly the server's ErrMessage. That exception, like any exception from the proxy
            // call, leaves the method through the catch block.
            try
            {
                // 删除任务
                var result = this.taskServer.DeleteTaskDefine(taskId,delLinkedEntity);
               
                // A reply with HasErr false is treated as success, and the method returns
                // normally.
                if (result.HasErr)
                {
                    Exception ex = new Exception(result.ErrMessage);
                    throw ex;
                }               
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 得到一个任务定义
        /// </summary>
        /// <param name="taskId">任务标识</param>
        /// <returns>任务定义</returns>
        public TaskDefine QueryTaskDefine(int taskId)
        {
            // Lookup by numeric id. The result is whatever ViewTypeConvert.ToDBTaskDefine produces
            // from the service's reply, including for an id that does not exist.
            TaskDefine taskDefine = ViewTypeConvert.ToDBTaskDefine(this.taskServer.QueryTaskDefineById(taskId));
            return taskDefine;
        }

        /// <summary>
        /// 根据任务编码得到一个任务定义
        /// </summary>
        /// <param name="taskCode">任务编码</param>
        /// <returns>任务定义</returns>
        public TaskDefine QueryTaskDefineByCode(string taskCode)
        {
            TaskDefine taskDefine = ViewTypeConvert.ToDBTaskDefine(this.taskServer.QueryTaskDefineByCode(taskCode));
            return taskDefine;
        }

        /// <summary>
        /// 根据任务后缀得到一个任务定义
        /// </summary>
        /// <param name="filefix">任务后缀</param>
        /// <returns>任务定义</returns>
        public TaskDefine QueryTaskDefineByFilefix(string filefix)
        {
           TaskDefine taskDefine = ViewTypeConvert.ToDBTaskDefine(this.taskServer.QueryTaskDefineByFilefix(filefix));
            return taskDefine;
        }

        /// <summary>
        /// 获得所有任务定义
        /// </summary>
        /// <returns>所有任务定义</returns>
        public List<TaskDefine> GetAllTaskDefines()
        {
            // The service returns an array, which is converted element by element and copied into
            // a new List. Changing the list does not affect the server.
            return ViewTypeConvert.ToDBTaskDefines(this.taskServer.GetAllTaskDefines()).ToList<TaskDefine>();
        }

        #endregion

        #region 表单操作相关接口
        /// <summary>
        /// 创建表单定义
        /// </summary>
        /// <returns>创建的表单定义对象</returns>
        public FormDefine CreateFormDefine()
        {
            FormDefine formDefine = ViewTypeConvert.ToDBFormDefine(this.formServer.CreateFormDefine());
            return formDefine;
        }

        /// <summary>
        /// 保存表单定义
        /// </summary>
        /// <param name="formDefine">表单定义实例</param>
        /// <returns>保存是否成功</returns>
        public int InsertFormDefine(FormDefine formDefine)
        {
            // Same contract as InsertTaskDefine: a HasErr reply raises an Exception with a
            // prefixed ErrMessage, and success returns 1.
            ReturnObject result = this.formServer.InsertFormDefine(ViewTypeConvert.ToWSFormDefine(formDefine));
            if (result.HasErr)
            {
                throw new Exception("创建表单出现异常，" + result.ErrMessage);
            }
            return 1;
        }

        /// <summary>
        /// Adds the form and links it to the group given by ownerFormGroupId in one service call,
        /// instead of an insert followed by AddFormToGroup.
        /// </summary>
        public int AddNewFormDefine(FormDefine formDefine, int ownerFormGroupId)
        {
            ReturnObject iRes = formServer.AddNewFormDefine(
                ViewTypeConvert.ToWSFormDefine(formDefine), 
                ownerFormGroupId);
            if (iRes.HasErr)
            {
                throw new Exception("创建表单及表单与分组关联时出现异常，" + iRes.ErrMessage);
            }

            // On success the service's ErrMessage text is parsed as the integer result. int.Parse
            // throws FormatException if that text is empty or not a number, and OverflowException
            // if it exceeds Int32.
            return int.Parse(iRes.ErrMessage);
        }

        /// <summary>
        /// 更新表单定义
        /// </summary>
        /// <param name="formDefine">表单定义实例</param>
        public void UpdateFormDefine(FormDefine formDefine)
        {
            this.formServer.UpdateFormDefine(ViewTypeConvert.ToWSFormDefine(formDefine));
        }

        /// <summary>
        /// 更新表单中的字段显示标签属性
        /// </summary>
        /// <param name="formDefine">要更新的表单定义对象</param>
        public void UpdateFormDefineLabels(FormDefine formDefine, bool updateRuntimeFormTimeStamp)
        {
            // The whole form definition is converted and sent along with the flag. A HasErr reply
            // raises an Exception with the server message appended.
            ReturnObject iRes = formServer.UpdateFormDefineLabels(
                ViewTypeConvert.ToWSFormDefine(formDefine),
                updateRuntimeFormTimeStamp);

            if (iRes.HasErr)
            {
                throw new Exception("更新表单出现异常，" + iRes.ErrMessage);
            }
        }

        /// <summary>
        /// 根据表单定义的标识删除一个表单定义
        /// </summary>
        /// <param name="formId">表单定义的标识</param>
        /// <param name="delLinkedEntity">是否删除表单关联的实体内容</param>
        public void DeleteFormDefine(int formId, bool delLinkedEntity)
        {
            // The reply is discarded, so a failure the service reports through its return value is
            // not raised here.
            this.formServer.DeleteFormDefine(formId,delLinkedEntity);
        }

        /// <summary>
        /// 根据任务的标识删除表单定义
        /// </summary>
        /// <param name="taskId">任务定义的标识</param>
        /// <param name="delLinkedEntity">是否删除表单关联的实体内容</param>
        public void DeleteFromDefineByTask(int taskId, bool delLinkedEntity)
        {
            // Cascades on the client: it first fetches every form in the task, then issues one
            // delete call per form. Forms added to the task between the query and the loop are not
            // deleted.
            List<FormDefine> allFormDefines = ((IDesignTimeViewController)this).QueryAllFormDefinesByTask(taskId);
            foreach (FormDefine formDefine in allFormDefines)
            {
                // Deletes run one at a time in list order. If a call throws partway through, forms
                // already deleted stay deleted and the rest are left untouched.
                this.formServer.DeleteFormDefine(formDefine.ID, delLinkedEntity);
            }
        }

        /// <summary>
        /// 删除所有的表单定义
        /// </summary>
        public void DeleteAllFromDefines()
        {
            // Lists every form in the system, then deletes each one by ID. An empty result means
            // no service calls are made.
            List<FormDefine> allFormDefines = ((IDesignTimeViewController)this).QueryAllFormDefines();
            foreach (FormDefine formDefine in allFormDefines)
            {
                // Linked entities are always deleted here. Unlike DeleteFromDefineByTask, the
                // caller has no flag to choose.
                this.formServer.DeleteFormDefine(formDefine.ID, true);
            }

        }
        
        /// <summary>
        /// 通过表单定义的标识进行查找
        /// </summary>
        /// <param name="formId">表单定义标识</param>
        /// <returns>表单定义</returns>
        public FormDefine QueryFormById(int formId)
        {
            FormDefine formDefine = ViewTypeConvert.ToDBFormDefine(this.formServer.QueryFormDefineById(formId));
            return formDefine;
        }

        /// <summary>
        /// 通过表单定义的标识进行查找
        /// </summary>
        /// <param name="formId">表单定义标识</param>
        /// <returns>表单定义</returns>
        public FormDefine QueryRuntimeFormDefineById(int formId)
        {
            // Same conversion as QueryFormById, but it asks the service for the runtime version of
            // the form instead of the design-time one.
            FormDefine formDefine = ViewTypeConvert.ToDBFormDefine(this.formServer.QueryRuntimeFormDefineById(formId));
            return formDefine;
        }

        /// <summary>
        /// 通过任务的标识和表单定义的编码进行查找
        /// </summary>
        /// <param name="taskId">任务的标识</param>
        /// <param name="formDefineCode">表单定义的编码</param>
        /// <returns>表单定义</returns>
        public FormDefine QueryFormByCodeInTask(int taskId, string formDefineCode)
        {
            // The form code is resolved only within the given task. QueryFormsByCode searches
            // every task and returns a list.
            FormDefine formDefine = ViewTypeConvert.ToDBFormDefine(this.formServer.QueryFormDefineByCodeInTask(taskId, formDefineCode));
            return formDefine;
        }

        /// <summary>
        /// 根据表单定义的编码进行查找
        /// </summary>
        /// <param name="formDefineCode">表单定义的编码</param>
        /// <returns>系统管理的所有任务下该编码的表单定义</returns>
        public List<FormDefine> QueryFormsByCode(string formDefineCode)
        {
            // The same code can match forms in several tasks, so this returns a list converted
            // from the service array.
            return ViewTypeConvert.ToDBFormDefines(this.formServer.QueryFormDefineByCode(formDefineCode)).ToList<FormDefine>(); ;
        }

        /// <summary>
        /// 通过任务的标识进行当前任务下所有表单的整体查找
        /// </summary>
        /// <param name="taskId">任务的标识</param>
        /// <returns>表单定义对象列表</returns>
        public List<FormDefine> QueryAllFormDefinesByTask(int taskId)
        {
            return ViewTypeConvert.ToDBFormDefines(this.formServer.GetAllFormDefinesInTask(taskId)).ToList<FormDefine>();
        }

        /// <summary>
        /// 得到系统中所有的表单定义
        /// </summary>
        /// <returns>返回系统中所有的表单定义集合</returns>
        public List<FormDefine> QueryAllFormDefines()
        {
            return ViewTypeConvert.ToDBFormDefines(this.formServer.GetAllFormDefines()).ToList<FormDefine>();
        }

        /// <summary>
        /// 在任务设计视图下，交换两个表单的顺序（当前不做任何操作）
        /// </summary>
        /// <param name="formId1">表单1</param>
        /// <param name="formId2">表单2</param>
        public void ExchangeForm(int formId1, int formId2)
        {
        }

        /// <summary>
        /// 为表单设置报表数据
        /// </summary>
        /// <param name="formId">表单的标识</param>
        /// <param name="reportData">字符格式的报表数据</param>
        public void SetReportDataToForm(int formId, string reportData)
        {
            this.formServer.SetReportDataToForm(formId, reportData);
        }


        /// <summary>
        /// 根据表单的标识从服务端获得报表数据
        /// </summary>
        /// <param name="formId">表单的标识</param>
        /// <returns>报表数据</returns>
        public string GetReportDataFromForm(int formId)
        {
            // Reads the form through QueryFormById, so BinaryData has already been converted to
            // the local type. Null comes back when either the form or its BinaryData is null.
            // Otherwise the bytes are returned Base64-encoded, so that SetReportDataToForm-style
            // string transport can carry them.
            FormDefine form = ((IDesignTimeViewController)this).QueryFormById(formId);
            if (form != null && form.BinaryData != null)
            {
                // 此处传递的是字符串，所以需要进行转换
                return Convert.ToBase64String(form.BinaryData);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据表单的标识从服务端获得Excel数据
        /// </summary>
        /// <param name="formId">表单的标识</param>
        public string GetExcelDataFromForm(int formId)
        {
            // Uses the raw service object without converting it. XlsData is passed to
            // Convert.ToBase64String with no null check, so a null array makes that call throw
            // ArgumentNullException, and a null reply throws NullReferenceException.
            var data = formServer.QueryFormDefineById(formId);
            return Convert.ToBase64String(data.XlsData);
        }

        /// <summary>
        /// 为表单设置Excel数据
        /// </summary>
        /// <param name="formId">表单的标识</param>
        public void SetExcelDataToForm(int formId, string excelData)
        {
            // Read-modify-write: the full current definition is fetched, one field is replaced,
            // and the whole definition is sent back. Any other change made on the server between
            // the two calls is overwritten by the values read here.
            FormDefine form = ViewTypeConvert.ToDBFormDefine(this.formServer.QueryFormDefineById(formId));

            // 此处传递的是字符串，所以需要进行转换
            form.XlsData = Convert.FromBase64String(excelData);
            // excelData must be valid Base64, or Convert.FromBase64String throws FormatException
            // before the update runs. For example, "AQID" decodes to the three bytes 1, 2, 3.
            formServer.UpdateFormDefine(ViewTypeConvert.ToWSFormDefine(form));
        }

        /// <summary>
        /// Same read-modify-write pattern as SetExcelDataToForm, except the string is stored as-is
        /// without any Base64 step.
        /// </summary>
        public void SetTextDataToForm(int formId, string textData)
        {
            FormDefine form = ViewTypeConvert.ToDBFormDefine(this.formServer.QueryFormDefineById(formId));
            form.TextData = textData;
            formServer.UpdateFormDefine(ViewTypeConvert.ToWSFormDefine(form));
        }

        public string GetTextDataFromForm(int formId)
        {
            // Reads TextData straight from the service object with no conversion. A null reply
            // throws NullReferenceException.
            return this.formServer.QueryFormDefineById(formId).TextData;
        }
        #endregion

        #region 表单分组操作相关接口
        /// <summary>
        /// 创建表单分组定义
        /// </summary>
        /// <returns>表单分组定义</returns>
        public FormGroup CreateFormGroup()
        {
            return ViewTypeConvert.ToDBFormGroup(this.formServer.CreateFormGroup());
        }

        /// <summary>
        /// 保存表单分组定义
        /// </summary>
        /// <param name="formGroup">表单分组定义</param>
        /// <returns>保存成功时返回1</returns>
        public int InsertFormGroup(FormGroup formGroup)
        {
            // A HasErr reply raises an Exception with a prefixed ErrMessage. Success returns the
            // constant 1.
            ReturnObject result = this.formServer.InsertFormGroup(ViewTypeConvert.ToWSFormGroup(formGroup));

            if (result.HasErr)
            { 
                throw new Exception("创建表单分组出现异常，" + result.ErrMessage);
            }

            return 1;
        }

        /// <summary>
        /// 更新表单分组定义
        /// </summary>
        /// <param name="formGroup">表单分组定义</param>
        public void UpdateFormGroup(FormGroup formGroup)
        {
            this.formServer.UpdateFormGroup(ViewTypeConvert.ToWSFormGroup(formGroup));
        }

        /// <summary>
        /// 根据id删除表单分组定义
        /// </summary>
        /// <param name="formGroupId">表单分组定义的id</param>
        public void DeleteFormGroup(int formGroupId)
        {
            this.formServer.DeleteFormGroup(formGroupId);
        }

        /// <summary>
        /// 根据任务删除根节点表单分组定义
        /// </summary>
        /// <param name="taskId">任务id</param>
        public void DeleteFormGroupByTask(int taskId)
        {
            // Only the root groups of the task are passed to DeleteFormGroup. Whether their child
            // groups and form links go with them is decided by the service.
            List<FormGroup> allFormGroups = ((IDesignTimeViewController)this).QueryRootGroupsByTask(taskId);
            foreach (FormGroup formGroup in allFormGroups)
            {
                this.formServer.DeleteFormGroup(formGroup.ID);
            }
        }

        /// <summary>
        /// 删除所有根节点表单分组定义
        /// </summary>
        public void DeleteAllFormGroups()
        {
            // Same as DeleteFormGroupByTask but across all tasks. The list is taken first, then
            // the groups are deleted one call at a time.
            List<FormGroup> allFormGroups = ((IDesignTimeViewController)this).QueryRootGroups();
            foreach (FormGroup formGroup in allFormGroups)
            {
                this.formServer.DeleteFormGroup(formGroup.ID);
            }
        }

        /// <summary>
        /// 根据表单分组定义的id进行查询
        /// </summary>
        /// <param name="formGroupId">表单分组定义的id</param>
        /// <returns>表单分组定义</returns>
        public FormGroup QueryFormGroup(int formGroupId)
        {
            return ViewTypeConvert.ToDBFormGroup(this.formServer.QueryFormGroupById(formGroupId));
        }        

        /// <summary>
        /// 根据标题查询表单分组结构
        /// </summary>
        /// <param name="taskId">任务的id</param>
        /// <param name="formGroupTitle">表单分组定义的标题</param>
        /// <returns>表单分组定义列表</returns>
        public List<FormGroup> QueryFormGroupByTitleInTask(int taskId, string formGroupTitle)
        {
            return ViewTypeConvert.ToDBFormGroups(this.formServer.QueryFormGroupByTitleInTask(taskId,formGroupTitle)).ToList<FormGroup>();          
        }

        /// <summary>
        /// 根据表单分组的标题进行查找
        /// </summary>
        /// <param name="formGroupTitle">表单分组定义的标题</param>
        /// <returns>系统管理的所有任务下该标题的表单定义</returns>
        public List<FormGroup> QueryFormGroupsByTitle(string formGroupTitle)
        {
            return ViewTypeConvert.ToDBFormGroups(this.formServer.QueryFormGroupByTitle(formGroupTitle)).ToList<FormGroup>();          
        }

        /// <summary>
        /// 根据任务的标识查询表单分组结构
        /// </summary>
        /// <param name="taskId">任务的id</param>
        /// <returns>表单分组定义列表</returns>
        public List<FormGroup> QueryRootGroupsByTask(int taskId)
        {
            return ViewTypeConvert.ToDBFormGroups(this.formServer.GetRootFormGroupsByTask(taskId)).ToList<FormGroup>();
        }

        /// <summary>
        /// 查询系统管理的所有任务下的根节点的所有表单分组的集合
        /// </summary>
        /// <returns>表单分组定义列表</returns>
        public List<FormGroup> QueryRootGroups()
        {
            return ViewTypeConvert.ToDBFormGroups(this.formServer.GetRootFormGroups()).ToList<FormGroup>();
        }

        /// <summary>
        /// 根据表单定义的id进行查询包含该表单的分组集合
        /// </summary>
        /// <param name="formId">表单定义的id</param>
        /// <returns>表单分组定义列表</returns>
        public List<FormGroup> GetFormGroupsByFormId(int formId)
        {
            // The reply is kept in a local and converted on the next line. The result is every
            // group that contains the form, not only its direct owner.
            var wsFormGroups=this.formServer.GetFormGroupsByFormId(formId);
           return ViewTypeConvert.ToDBFormGroups(wsFormGroups).ToList<FormGroup>();
        }

        /// <summary>
        /// 查询给定分组的子分组集合
        /// </summary>
        /// <param name="formGroupId">表单分组定义的id</param>
        /// <returns>表单分组定义列表</returns>
        public List<FormGroup> GetChildFormGroups(int formGroupId)
        {
            return ViewTypeConvert.ToDBFormGroups(this.formServer.GetChildFormGroups(formGroupId)).ToList<FormGroup>();
        }

        /// <summary>
        /// 将表单添加到表单分组中
        /// </summary>
        /// <param name="formId">表单定义的id</param>
        /// <param name="formGroupId">表单分组定义的id</param>
        public void AddFormToGroup(int formId, int formGroupId)
        {
            // Unlike the insert methods, the Exception message here is the bare server ErrMessage
            // with no prefix.
            ReturnObject result = this.formServer.AddFormToGroup(formId, formGroupId);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        /// <summary>
        /// 将表单从原有的分组中移除
        /// </summary>
        /// <param name="formId">表单定义的id</param>
        /// <param name="formGroupId">表单分组定义的id</param>
        public void RemoveFormFromGroup(int formId, int formGroupId)
        {
            // The service reply is not checked, so this method reports nothing when the form was
            // not in the group.
            this.formServer.RemoveFormFromGroup(formId, formGroupId);
        }

        /// <summary>
        /// 查询分组下的表单
        /// </summary>
        /// <param name="formGroupId">表单分组定义的id</param>
        /// <param name="isRecursion">是否需要递归</param>
        /// <returns>表单定义列表</returns>
        public List<FormDefine> GetAllFormsInGroup(int formGroupId, bool isRecursion)
        {
            // Non-recursive case: a single call returns only the forms placed directly in this
            // group.
            if (!isRecursion)
                return ViewTypeConvert.ToDBFormDefines(this.formServer.GetAllFormsInGroup(formGroupId)).ToList<FormDefine>(); ;

            // Recursive case: the list starts with the group's own forms and then grows in place.
            List<FormDefine> formList = ViewTypeConvert.ToDBFormDefines(this.formServer.GetAllFormsInGroup(formGroupId)).ToList<FormDefine>(); ;
            // Child groups are fetched through the interface, so each level makes one call for
            // forms and one for children. The walk ends only where a group has no children.
            List<FormGroup> childFormGroups = ((IDesignTimeViewController)this).GetChildFormGroups(formGroupId);
            if (childFormGroups.Count > 0)
            {
                foreach (FormGroup frmGroup in childFormGroups)
                {
                    // Depth-first: the whole subtree of each child is appended before moving to
                    // the next child. For example, group A with form f1 and children B (f2) and C
                    // (f3) gives [f1, f2, f3]. A form that sits in several groups of the subtree
                    // appears once per group.
                    List<FormDefine> frms = ((IDesignTimeViewController)this).GetAllFormsInGroup(frmGroup.ID, isRecursion);
                    foreach (FormDefine frc in frms)
                    {
                        formList.Add(frc);
                    }
                }

                // Both branches return the same list. When there are no children it holds just
                // this group's own forms.
                return formList;
            }
            else
                return formList;
        }

        /// <summary>
        /// 在任务设计视图下，交换两个表单分组的顺序（不支持）
        /// </summary>
        /// <param name="groupId1">表单分组1</param>
        /// <param name="groupId2">表单分组2</param>
        public void ExchangeFormGroup(int groupId1, int groupId2)
        {
            // Unlike ExchangeForm, which silently does nothing, swapping group order always
            // throws.
            throw new NotSupportedException();
        }
        #endregion

        #region 数据区域操作相关接口
        /// <summary>
        /// 创建数据区域定义
        /// </summary>
        /// <returns>创建的数据区域定义对象</returns>
        public DataRegionDefine CreateDataRegionDefine()
        {
            return ViewTypeConvert.ToDBDataRegion(this.formServer.CreateDataRegionDefine());
        }

        public int InsertDataRegionDefine(DataRegionDefine dataRegionDefine)
        {
            // A HasErr reply raises an Exception with a prefixed ErrMessage. Success returns the
            // constant 1.
            ReturnObject iRes = this.formServer.InsertDataRegionDefine(ViewTypeConvert.ToWSDataRegion(dataRegionDefine));

            if (iRes.HasErr)
            {
                throw new Exception("创建数据区域出现异常，" + iRes.ErrMessage);
            }

            return 1;
        }

        public void UpdateDataRegionDefine(DataRegionDefine dataRegionDefine)
        {
            this.formServer.UpdateDataRegionDefine(ViewTypeConvert.ToWSDataRegion(dataRegionDefine));
        }

        /// <summary>
        /// 删除数据区域定义，直接删到数据存储
        /// </summary>
        /// <param name="dataRegionId">数据区域id</param>
        public void DeleteDataRegionDefine(int dataRegionId, bool delLinkedEntity)
        {
            // The delete reply is kept only so its message can be printed.
            var result = this.formServer.DeleteDataRegionDefine(dataRegionId, delLinkedEntity);
            // Errors are not raised: ErrMessage is written to the console whatever HasErr says,
            // and the method returns normally.
            System.Console.WriteLine(result.ErrMessage);
        }

        /// <summary>
        /// 根据标识查询数据区域定义
        /// </summary>
        /// <param name="dataRegionId">数据区域id</param>
        public DataRegionDefine QueryDataRegionDefine(int dataRegionId)
        {
          return ViewTypeConvert.ToDBDataRegion(this.formServer.QueryDataRegionDefineById(dataRegionId));            
        }

        public List<DataRegionDefine> GetAllRegionsInForm(int formId)
        {
            return ViewTypeConvert.ToDBDataRegions(formServer.GetAllRegionsInForm(formId)).ToList<DataRegionDefine>();
        }
        #endregion

        #region 数据链接操作相关接口
        /// <summary>
        /// The blank data link comes from the service and is only converted locally. It is not
        /// stored until InsertDataLinkDefine is called.
        /// </summary>
        public DataLinkDefine CreateDataLinkDefine()
        {
            return ViewTypeConvert.ToDBDataLink(this.formServer.CreateDataLinkDefine());
        }

        public int InsertDataLinkDefine(DataLinkDefine dataLinkDefine)
        {
            // Mirrors InsertDataRegionDefine: HasErr raises an Exception with a prefixed message,
            // and success returns 1.
            ReturnObject iRes = this.formServer.InsertDataLinkDefine(ViewTypeConvert.ToWSDataLink(dataLinkDefine));

            if (iRes.HasErr)
            {
                throw new Exception("创建数据链接出现异常，" + iRes.ErrMessage);
            }

            return 1;
        }

        public void UpdateDataLinkDefine(DataLinkDefine dataLinkDefine)
        {
            this.formServer.UpdateDataLinkDefine(ViewTypeConvert.ToWSDataLink(dataLinkDefine));
        }

        public void DeleteDataLinkDefine(int dataLinkId)
        {
            this.formServer.DeleteDataLinkDefine(dataLinkId);
        }

        public void DeleteDataLinkByRegionId(int dataRegionId)
        {
            this.formServer.DeleteDataLinkDefineByRegionId(dataRegionId);
        }

        public DataLinkDefine QueryDataLinkDefine(int dataLinkId)
        {
            return ViewTypeConvert.ToDBDataLink(this.formServer.QueryDataLinkDefineById(dataLinkId));
        }

        /// <summary>
        /// 得到表单中所有数据链接
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <returns>DataLinkDefine对象列表</returns>
        public List<DataLinkDefine> GetAllLinksInForm(int formId)
        {
            return ViewTypeConvert.ToDBDataLinks(this.formServer.GetAllLinksInForm(formId)).ToList<DataLinkDefine>();
        }
        /// <summary>
        /// 根据一组表单得到该组表单中的枚举字段集合
        /// </summary>
        /// <param name="forms">一组表单</param>
        /// <returns>出现在这组表单中的枚举字段集合，及引用这些字段的数据链接集合</returns>
        public List<EnumSetObject> GetAllEnumsInForms(List<FormDefine> forms)
        {
            // The local form list is turned into an array of service forms for one call. The
            // converted reply is collected as EnumSetObject items. A null forms argument throws
            // NullReferenceException at ToArray.
            return ViewTypeConvert.ToDBDataLinks(this.formServer.GetAllEnumsInForms(ViewTypeConvert.ToWSFormDefine(forms.ToArray()))).ToList<EnumSetObject>();
        }

        public List<DataLinkDefine> GetAllLinksInRegion(int dataRegionId)
        {
            return ViewTypeConvert.ToDBDataLinks(this.formServer.GetAllLinksInRegion(dataRegionId)).ToList<DataLinkDefine>();
        }

        public List<FieldDefine> GetAllFieldsByLinksInRegion(int dataRegionId)
        {
            // Always throws NotSupportedException, as does GetAllTableDefineInRegion just below.
            throw new NotSupportedException();
        }

        public List<TableDefine> GetAllTableDefineInRegion(int dataRegionId)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region 其它
        /// <summary>
        /// 根据表单标识和数据区域左上角位置，确定一个数据链接
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <param name="posX">左上角横坐标</param>
        /// <param name="posY">左上角纵坐标</param>
        /// <returns>DataLinkDefine对象，若找不到，则返回null</returns>
        public DataLinkDefine QueryDataLinkDefine(int formId, int posX, int posY)
        {
            // Stays null when no link in the form has exactly this position.
            DataLinkDefine dataLinkDefine = null;

            // Fetches every link in the form with a single call and filters on the client. The
            // cost grows with the number of links in the form.
            foreach (DataLinkDefine dm in ViewTypeConvert.ToDBDataLinks(this.formServer.GetAllLinksInForm(formId)))
            {
                // Both coordinates must match exactly. The loop does not stop at the first match,
                // so if two links share a position the one later in the service's order is
                // returned.
                if (dm.PosX == posX && dm.PosY == posY)
                {
                    dataLinkDefine = dm;
                }
            }

            return dataLinkDefine;
        }
        #endregion 其它

        #region 表单操作相关接口

        /// <summary>
        /// This group of methods mirrors the form queries above but calls the service variants
        /// whose names exclude binary data. Local conversion is the same.
        /// </summary>
        public List<FormDefine> GetAllFormDefinesWithoutBinaryData()
        {
            return ViewTypeConvert.ToDBFormDefines(this.formServer.GetAllFormDefinesWithoutBinaryData()).ToList<FormDefine>();
        }

        public List<FormDefine> GetAllFormDefinesInTaskWithoutBinaryData(int taskId)
        {
            return ViewTypeConvert.ToDBFormDefines(this.formServer.GetAllFormDefinesInTaskWithoutBinaryData(taskId)).ToList<FormDefine>();
        }


        public List<FormDefine> GetAllFormsInGroupWithoutBinaryData(int formGroupId)
        {
            return ViewTypeConvert.ToDBFormDefines(this.formServer.GetAllFormsInGroupWithoutBinaryData(formGroupId)).ToList<FormDefine>();
        }


        public FormDefine QueryFormDefineByCodeInTaskWithoutBinaryData(int taskId, string formDefineCode)
        {
            return ViewTypeConvert.ToDBFormDefine(this.formServer.QueryFormDefineByCodeInTaskWithoutBinaryData(taskId, formDefineCode));
        }

        public List<FormDefine> QueryFormDefineByCodeWithoutBinaryData(string formDefineCode)
        {
            return ViewTypeConvert.ToDBFormDefines(this.formServer.QueryFormDefineByCodeWithoutBinaryData(formDefineCode)).ToList<FormDefine>();
        }

        public FormDefine QueryFormDefineByIdWithoutBinaryData(int formId)
        {
            return ViewTypeConvert.ToDBFormDefine(this.formServer.QueryFormDefineByIdWithoutBinaryData(formId));
        }
        #endregion

        #region 其它接口

        public List<DataLinkDefine> GetRefrencedDataLinkByField(FieldDefine field)
        {
            // Only field.ID is sent to the service, so a null field throws NullReferenceException
            // before any call. The reply is copied to an array before conversion.
            return ViewTypeConvert.ToDBDataLinks(this.formServer.GetRefrencedDataLinkByField(field.ID).ToArray()).ToList<DataLinkDefine>();
        }

        public List<FormDefine> GetAllFormsInGroupWithoutBinaryData(int formGroupId, bool isRecursion)
        {
            if (!isRecursion)
                return ViewTypeConvert.ToDBFormDefines(this.formServer.GetAllFormsInGroupWithoutBinaryData(formGroupId)).ToList<FormDefine>();

            // The recursive case is handed to a single GetAllFormsFromOther call. Unlike
            // GetAllFormsInGroup, it does not walk child groups from the client.
            return ViewTypeConvert.ToDBFormDefines(this.formServer.GetAllFormsFromOther(formGroupId, true, 2)).ToList<FormDefine>();
        }
        #endregion

        #region 批量操作

        /// <summary>
        /// 批量插入数据区域定义
        /// </summary>
        /// <param name="dataRegionDefines">插入数据区域定义</param>
        /// <returns>空的标识列表，无数据时返回null</returns>
        public List<int> InsertDataRegionDefines(DataRegionDefine[] dataRegionDefines)
        {
            // Created before the argument checks, but only returned on success.
            List<int> ids = new List<int>();
            // A null or empty array makes no service call and returns null, not an empty list.
            if (dataRegionDefines == null || dataRegionDefines.Length <= 0)
            {
                return null;
            }

            WSDataRegionDefine[] wsRegionDefine = ViewTypeConvert.ToWSDataRegions(dataRegionDefines);
            ReturnObject result = this.formServer.InsertDataRegionDefines(wsRegionDefine);
            if (result.HasErr)
            {
                throw new Exception("批量插入数据区域出现异常");
            }

            // Nothing is read from the service reply on success, so the list returned is the empty
            // one created above. The inserted objects' IDs are not reported.
            return ids;
        }

        /// <summary>
        ///  批量更新数据区域定义
        /// </summary>
        /// <param name="dataRegionDefines">更新数据区域定义</param>
        public void UpdateDataRegionDefines(DataRegionDefine[] dataRegionDefines)
        {
            // A null or empty array returns before any conversion or service call.
            if (dataRegionDefines == null || dataRegionDefines.Length <= 0)
            {
                return;
            }

            WSDataRegionDefine[] wsDataRegions = ViewTypeConvert.ToWSDataRegions(dataRegionDefines);
            ReturnObject result = this.formServer.UpdateDataRegionDefines(wsDataRegions);
            if (result.HasErr)
            {
                throw new Exception("批量更新数据区域出现异常");
            }

        }

        /// <summary>
        /// 批量删除数据区域定义
        /// </summary>
        /// <param name="dataRegionIds">删除数据区域定义的标识列表</param>
        public void DeleteDataRegionDefines(int[] dataRegionIds, bool delLinkedEntities)
        {
            // The id array goes to the service unchecked: there is no null or empty guard, unlike
            // the other batch methods. HasErr raises an Exception with a fixed message that leaves
            // out the server's ErrMessage.
            ReturnObject result = this.formServer.DeleteDataRegionDefines(dataRegionIds, delLinkedEntities);
            if (result.HasErr)
            {
                throw new Exception("批量删除数据区域出现异常");
            }
        }

        /// <summary>
        /// 批量创建数据区域定义
        /// </summary>
        /// <param name="count">数据区域定义数</param>
        public List<DataRegionDefine> CreateDataRegionDefines(int count)
        {
            // count goes straight to the service, which decides how many blank regions come back.
            WSDataRegionDefine[] wsRegions = this.formServer.CreateDataRegionDefines(count);
            // A null reply is returned as null rather than as an empty list.
            if (wsRegions == null)
            {
                return null;
            }
            return ViewTypeConvert.ToDBDataRegions(wsRegions).ToList<DataRegionDefine>();
        }

        /// <summary>
        /// 批量保存数据链接定义
        /// </summary>
        /// <param name="dataLinkDefines">数据链接定义列表</param>
        /// <returns>空的标识列表，无数据时返回null</returns>
        public List<int> InsertDataLinkDefines(DataLinkDefine[] dataLinkDefines)
        {
            // Same contract as InsertDataRegionDefines: null for null or empty input, otherwise an
            // empty list once the insert succeeds.
            List<int> ids = new List<int>();
            if (dataLinkDefines == null || dataLinkDefines.Length <= 0)
            {
                return null;
            }

            WSDataLinkDefine[] wsLinks = ViewTypeConvert.ToWSDataLinks(dataLinkDefines);
            ReturnObject result = this.formServer.InsertDataLinkDefines(wsLinks);
            if (result.HasErr)
            {
                throw new Exception("批量插入数据链接出现异常");
            }

            return ids;
        }

        /// <summary>
        /// 批量更新数据链接定义
        /// </summary>
        /// <param name="dataLinkDefines">数据链接定义列表</param>
        public void UpdateDataLinkDefines(DataLinkDefine[] dataLinkDefines)
        {
            if (dataLinkDefines == null || dataLinkDefines.Length <= 0)
            {
                return;
            }

            WSDataLinkDefine[] wsDataLinks = ViewTypeConvert.ToWSDataLinks(dataLinkDefines);
            ReturnObject result = this.formServer.UpdateDataLinkDefines(wsDataLinks);
            if (result.HasErr)
            {
                throw new Exception("批量更新数据链接出现异常");
            }
        }

        /// <summary>
        /// 批量删除数据链接定义
        /// </summary>
        /// <param name="dataLinkIds">删除数据链接定义的标识列表</param>
        public void DeleteDataLinkDefines(int[] dataLinkIds)
        {
            // A null or empty id array returns before calling the service, so no request is sent.
            if (dataLinkIds == null || dataLinkIds.Length == 0)
            {
                return;
            }

            ReturnObject result = this.formServer.DeleteDataLinkDefines(dataLinkIds);
            if (result.HasErr)
            {
                throw new Exception("批量删除数据链接出现异常");
            }
        }

        /// <summary>
        /// 创建数据链接定义,无主键
        /// </summary>
        /// <param name="count">数据链接定义的不带ID的对象数</param>
        /// <returns>数据链接定义列表</returns>
        public List<DataLinkDefine> CreateDataLinkDefines(int count)
        {
            WSDataLinkDefine[] dataLinks = this.formServer.CreateDataLinkDefines(count);
            if (dataLinks == null)
            {
                return null;
            }

            return ViewTypeConvert.ToDBDataLinks(dataLinks).ToList<DataLinkDefine>();
        }

        /// <summary>
        /// 删除数据连接定义集合根据字段
        /// </summary>
        /// <param name="fieldid">字段标识</param>
        public void DeleteDataLinkDefinesByFieldId(int fieldid)
        {
            // A fresh ParamObject is built for each call, and IsDesign is the only property set on
            // it.
            ParamObject pv = new ParamObject();
            pv.IsDesign = true;
            var result = this.formServer.DeleteDataLinkDefinesByFieldId(pv, fieldid);
             if (result.HasErr)
            {
                throw new System.Exception(result.ErrMessage);
            }
        }

        /// <summary>
        /// 删除数据连接定义集合根据字段
        /// </summary>
        /// <param name="fieldids">字段数组</param>
        public void DeleteDataLinkDefinesByFieldIds(int[] fieldids)
        {
            // A null or empty array returns without a call. The single-id overload above has no
            // such guard.
            if (fieldids == null || fieldids.Length == 0)
            {
                return;
            }

            ParamObject pv = new ParamObject();
            pv.IsDesign = true;
            var result = this.formServer.DeleteDataLinkDefinesByFieldIds(pv, fieldids);

            if (result.HasErr)
            {
                throw new System.Exception(result.ErrMessage);
            }
        }

        #endregion 批量操作

        #region 分组连接操作

        /// <summary>
        /// 获得设计阶段的所有表单分组的连接
        /// </summary>
        /// <returns>分组连线对象列表</returns>
        public List<GroupDefine> GetAllFormGroupLink()
        {
            // Converts every group link the service returns into a local GroupDefine list.
            return ViewTypeConvert.ToDBGroupDefines(formServer.GetAllFormGroupLink()).ToList<GroupDefine>();
        }

        #endregion

        #region 自定义方法

        public int GetFormsCountInGroup(int fromGroupId, bool recursion)
        {
            // Always throws NotSupportedException, so callers cannot get a form count this way.
            throw new NotSupportedException();
        }

        public List<FormGroup> GetAllFormGroups()
        {
            return ViewTypeConvert.ToDBFormGroups(this.formServer.GetAllFormGroups()).ToList<FormGroup>();
        }
        #endregion 自定义方法

        #region 根据单表获取数据区域

        public List<DataRegionDefine> GetDataRegionsBySingleTableID(int tableID)
        {
            return ViewTypeConvert.ToDBDataRegions(this.formServer.GetDataRegionsBySingleTableID(tableID)).ToList<DataRegionDefine>();
        }

        #endregion

        public List<DataLinkDefine> GetAllLinks()
        {
            throw new NotSupportedException();
        }

        

        #region 分期时长相关

        /// <summary>
        /// The service's bool reply is returned unchanged. No Exception is raised on failure.
        /// </summary>
        public bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return this.taskServer.AddTaskPeriodDurDefine(ViewTypeConvert.ToWSTaskPeriodDurationDefine(taskPeriodDurDefine));
        }

        public bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines)
        {
            // Builds the service array one element at a time, converting each local definition.
            List<WSTaskPeriodDurDefine> wsTaskPeriodDefines = new List<WSTaskPeriodDurDefine>();
            // A null input array throws NullReferenceException here. An empty array leads to a
            // call with an empty array.
            foreach (TaskPeriodDurDefine taskPeriodDefine in taskPeriodDurDefines)
            {
                wsTaskPeriodDefines.Add(ViewTypeConvert.ToWSTaskPeriodDurationDefine(taskPeriodDefine));
            }
            // Returns the service's bool for the whole batch, with no detail on which element
            // failed.
            return this.taskServer.InsertTaskPeriodDurDefines(wsTaskPeriodDefines.ToArray());
        }

        public bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return this.taskServer.DelTaskPeriodDurDefine(ViewTypeConvert.ToWSTaskPeriodDurationDefine(taskPeriodDurDefine));
        }

        public bool DelTaskPeriodDurDefinesByTaskId(int taskId)
        {

            return this.taskServer.DelTaskPeriodDurDefinesByTaskId(taskId);
        }

        public TaskPeriodDurDefine GetTaskPeriodDurDefine(int taskId, string periodCode)
        {
            return ViewTypeConvert.ToDBTaskPeriodDurDefine(this.taskServer.GetTaskPeriodDurDefine(taskId, periodCode));
        }

        public List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefines()
        {
            // The list is filled by converting each element of the service array in order.
            List<TaskPeriodDurDefine> taskPeriodDefines = new List<TaskPeriodDurDefine>();
            WSTaskPeriodDurDefine[] wsTaskPeriodDefines = this.taskServer.GetAllTaskPeriodDurDefines();
            // A null reply from the service throws NullReferenceException in this foreach. An
            // empty array gives an empty list.
            foreach (WSTaskPeriodDurDefine taskPeriodDefine in wsTaskPeriodDefines)
            {
                taskPeriodDefines.Add(ViewTypeConvert.ToDBTaskPeriodDurDefine(taskPeriodDefine));
            }
            return taskPeriodDefines;
        }

        public List<TaskPeriodDurDefine> GetTaskPeriodDurDefinesByTaskId(int taskId)
        {
            List<TaskPeriodDurDefine> taskPeriodDefines = new List<TaskPeriodDurDefine>();
            // Same conversion loop as GetAllTaskPeriodDurDefines, limited to one task.
            WSTaskPeriodDurDefine[] wsTaskPeriodDefines = this.taskServer.GetTaskPeriodDurDefinesByTaskId(taskId);
            foreach (WSTaskPeriodDurDefine taskPeriodDefine in wsTaskPeriodDefines)
            {
                taskPeriodDefines.Add(ViewTypeConvert.ToDBTaskPeriodDurDefine(taskPeriodDefine));
            }
            return taskPeriodDefines;
        }

        public bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return this.taskServer.UpdateTaskPeriodDurDefine(ViewTypeConvert.ToWSTaskPeriodDurationDefine(taskPeriodDurDefine));
        }

        #endregion

        #region 任务扩展属性
        /// <summary>
        /// 获取任务扩展属性
        /// </summary>
        public List<TaskExpandDefine> GetAllTaskExpandDefines()
        {
            List<TaskExpandDefine> taskExpandDefines = new List<TaskExpandDefine>();
            // The reply array is converted element by element into the new list.
            WSTaskExpandDefine[] wsTaskExpandDefines = this.taskServer.GetAllTaskExpandDefines();

            // A null array from the service throws NullReferenceException here. An empty one
            // yields an empty list.
            foreach (WSTaskExpandDefine wsTaskExpandDefine in wsTaskExpandDefines)
            {
                taskExpandDefines.Add(ViewTypeConvert.ToDBTaskExpandDefine(wsTaskExpandDefine));
            }
            return taskExpandDefines;
        }

        public TaskExpandDefine QueryTaskExpandDefineByTaskId(int taskId)
        {
            // One expand definition per task is requested, and the conversion is applied to
            // whatever the service returns for that id.
            return ViewTypeConvert.ToDBTaskExpandDefine(this.taskServer.QueryTaskExpandDefineByTaskId(taskId));
        }

        public bool AddTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            return this.taskServer.AddTaskExpandDefine(ViewTypeConvert.ToWSTaskExpandDefine(taskExpandDefine));
        }

        public bool DelTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            return this.taskServer.DelTaskExpandDefine(ViewTypeConvert.ToWSTaskExpandDefine(taskExpandDefine));
        }


        public bool DelTaskExpandDefineByTaskId(int taskId)
        {
            return this.taskServer.DelTaskExpandDefineByTaskId(taskId);
        }

        public bool UpdateTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            return this.taskServer.UpdateTaskExpandDefine(ViewTypeConvert.ToWSTaskExpandDefine(taskExpandDefine));
        }
        #endregion

        #region 智能提示
        public Dictionary<int, List<FormDefine>> GetFormByField(List<FieldDefine> fieldDefines, int taskId)
        {
            // Keyed by field ID, so each key maps to the forms found for that field.
            Dictionary<int, List<FormDefine>> dic = new Dictionary<int, List<FormDefine>>();
            // All fields go to the service in one call. The reply is an array of arrays whose
            // outer index lines up with the position of each field in fieldDefines.
            WSFormDefine[][] clientFormDefines = formServer.GetFormByField(ViewTypeConvert.ToFSFieldDefines(fieldDefines.ToArray()), taskId);
            
            // Walks the outer array. Its length, not the field count, decides how many entries are
            // attempted.
            for (int i = 0; i < clientFormDefines.Length; i++)
            {
                // Outer entries beyond the number of fields are ignored. If the service returns
                // fewer arrays than there are fields, the later fields get no key at all.
                if (fieldDefines.Count > i)
                {
                    FormDefine[] dbFormDefines = ViewTypeConvert.ToDBFormDefines(clientFormDefines[i]);
                    // Pairs position i with fieldDefines[i].ID. For example, fields with IDs 7 and
                    // 9 and a reply of two arrays give {7: forms of array 0, 9: forms of array 1}.
                    // Two fields sharing an ID make Dictionary.Add throw ArgumentException.
                    dic.Add(fieldDefines[i].ID, dbFormDefines.ToList<FormDefine>());
                }
            }
            return dic;
        }
        #endregion

        #region 其它方法

        public int SyncFormAnalyData(FormDefine formDefine)
        {
            // The converted form is sent for synchronization, and any return value from the
            // service is discarded.
            formServer.SynachrizeFormDefine((ViewTypeConvert.ToWSFormDefine(formDefine)));
            // Always returns 0 unless the service call throws. SyncFormStyle follows the same
            // pattern.
            return 0;
        }

        public int SyncFormStyle(FormDefine formDefine)
        {
            formServer.SynachrizeFormStyle((ViewTypeConvert.ToWSFormDefine(formDefine)));
            return 0;
        }

        public int SyncFormLabels(FormDefine designtimeFormDefine)
        {
            // Unlike the two sync methods above, this one checks the reply and raises HasErr as an
            // Exception with the bare ErrMessage before returning 0.
            ReturnObject result = formServer.SyncFormLabels(ViewTypeConvert.ToWSFormDefine(designtimeFormDefine));
             if (result.HasErr)
            {
                throw new System.Exception(result.ErrMessage);
            }
            return 0;
        }

        public List<FormDefine> GetAllFormDefinesExceptBinaryData()
        {
            // Always throws NotSupportedException. GetAllFormDefinesWithoutBinaryData is the
            // implemented way to list forms without their binary data.
            throw new NotSupportedException();
        }

        #endregion

        #region 自定义方法

        public bool DelTaskPeriodDurDefineByTaskNPeriodCode(int taskID, string periodCode)
        {
            // Always throws NotSupportedException. DelTaskPeriodDurDefine with a full definition
            // object is the implemented single-item delete.
            throw new NotSupportedException();
        }

        #endregion
    }
}
