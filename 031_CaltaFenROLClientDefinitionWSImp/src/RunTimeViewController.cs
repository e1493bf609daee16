/*
 * Answers runtime queries about tasks, forms, form groups, data regions, links and fields, and
 * reads and writes the fill-in windows of task periods, by calling one of three web-service
 * proxies made in the constructor. Service objects are mapped to definition types through
 * ViewTypeConvert, and arrays become new lists. A few methods are built from the others: recursive
 * collection of a group's forms, expansion of a task's groups, and lookup of a link by cell
 * position. The write-permission check reads a period definition and compares its window with the
 * current local time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Client.Webservice.Convent;
using com.miletra.expression.common;
namespace CaltaFen.ROL.Client.DefinitionWSImpl
{
    /// <summary>
    /// Each method works on whole definition objects fetched from the services, with no caching, so
    /// every call is at least one remote round trip.
    /// </summary>
    public class RunTimeViewController : IRunTimeViewController
    {
        /// <summary>
        /// Proxy for task definitions and task period windows, shared by all calls on this
        /// instance.
        /// </summary>
        Webservice.TaskService.TaskService taskServer = null;
        /// <summary>
        /// Proxy for forms, form groups, data regions and links; most lookups here go through it.
        /// </summary>
        Webservice.FormService.FormService formServer = null;
        /// <summary>
        /// Proxy used only to read field definitions by id.
        /// </summary>
        Webservice.DataService.DataService dataServer = null;

        /// <summary>
        /// Each new controller builds its own set of three proxies, so controllers do not share
        /// them.
        /// </summary>
        public RunTimeViewController()
        {
            taskServer = new CaltaFen.ROL.Client.Webservice.TaskService.TaskService();
            formServer = new CaltaFen.ROL.Client.Webservice.FormService.FormService();
            dataServer = new CaltaFen.ROL.Client.Webservice.DataService.DataService();
        }

        #region IRunTimeViewController 成员

        /// <summary>
        /// 提取任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public TaskDefine QueryTaskDefine(int taskId)
        {
            // The service result goes straight to the converter with no null check here.
            return ViewTypeConvert.ToDBTaskDefine(taskServer.QueryTaskDefineById(taskId));
        }

        /// <summary>
        /// 获取所有的任务定义，不包括详细信息
        /// </summary>
        /// <returns></returns>
        public IList<TaskDefine> GetAllTaskDefines()
        {
            Webservice.TaskService.TaskDefine[] tasks = taskServer.GetAllTaskDefines();
            // ToList copies the converted sequence into a new list that the caller may change.
            return ViewTypeConvert.ToDBTaskDefines(tasks).ToList();
        }

        /// <summary>
        /// 根据任务编码提取任务
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public TaskDefine QueryTaskDefineByCode(string code)
        {
            return ViewTypeConvert.ToDBTaskDefine(taskServer.QueryTaskDefineByCode(code));
        }
        
        /// <summary>
        /// 根据任务文件名提取任务
        /// </summary>
        /// <param name="filefix"></param>
        /// <returns></returns>
        public TaskDefine QueryTaskDefineByFilefix(string filefix)
        {
            return ViewTypeConvert.ToDBTaskDefine(taskServer.QueryTaskDefineByFilefix(filefix));
        }

        /// <summary>
        /// 据表ID提取报表
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public FormDefine QueryFormById(int formId)
        {
            return ViewTypeConvert.ToDBFormDefine(formServer.QueryFormDefineById(formId));
        }

        /// <summary>
        /// Unlike QueryFormsByCode, the code lookup is limited to one task, so one form comes back,
        /// not a list.
        /// </summary>
        public FormDefine QueryFormByCodeInTask(int taskId, string formDefineCode)
        {
            return ViewTypeConvert.ToDBFormDefine(formServer.QueryFormDefineByCodeInTask(taskId, formDefineCode));
        }

        /// <summary>
        /// 据以表code查找表，支持跨任务
        /// </summary>
        /// <param name="formDefineCode"></param>
        /// <returns></returns> 
        public IList<FormDefine> QueryFormsByCode(string formDefineCode)
        {
            Webservice.FormService.FormDefine[] forms = formServer.QueryFormDefineByCode(formDefineCode);
            return ViewTypeConvert.ToDBFormDefines(forms).ToList();

        }


        /// <summary>
        /// 根据任务ID提取任务下所有的报表
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>报表定义集合</returns>
        public IList<FormDefine> QueryAllFormDefinesByTask(int taskId)
        {
            Webservice.FormService.FormDefine[] forms = formServer.GetAllFormDefinesInTask(taskId);
            return ViewTypeConvert.ToDBFormDefines(forms).ToList();
        }

        /// <summary>
        /// 获取所有报表,补充用于业务表相关操作
        /// </summary>
        /// <returns></returns>
        public IList<FormDefine> QueryAllFormDefines()
        {
            Webservice.FormService.FormDefine[] forms = formServer.GetAllFormDefines();
            return ViewTypeConvert.ToDBFormDefines(forms).ToList();
        }

        /// <summary>
        /// 获取表达式业务表报告页
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public string GetReportDataFromForm(int formId)
        {
            // The whole form definition is fetched only to take its BinaryData. A null array makes
            // Convert.ToBase64String throw ArgumentNullException, and a null form throws
            // NullReferenceException.
            return Convert.ToBase64String(formServer.QueryFormDefineById(formId).BinaryData);

        }

        /// <summary>
        /// 获取Excel业务表Excel页
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public string GetExcelDataFromForm(int formId)
        {
            // Same path as the report page, but it encodes XlsData.
            return Convert.ToBase64String(formServer.QueryFormDefineById(formId).XlsData);
        }
        /// <summary>
        /// 获取业务表文本定义
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public string GetTextDataFromForm(int formId)
        {
            // The text definition is returned as stored, with no Base64 step.
            return formServer.QueryFormDefineById(formId).TextData;
        }

        /// <summary>
        /// 提取表组
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <returns></returns>
        public FormGroup QueryFormGroup(int formGroupId)
        {
            return ViewTypeConvert.ToDBFormGroup(formServer.QueryFormGroupById(formGroupId));
        }

        /// <summary>
        /// 提取顶级表组
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public IList<FormGroup> QueryRootGroupsByTask(int taskId)
        {
            Webservice.FormService.FormGroup[] formGroups = formServer.GetRootFormGroupsByTask(taskId);
            return ViewTypeConvert.ToDBFormGroups(formGroups).ToList();
        }

        /// <summary>
        /// 获取所有的顶层表组
        /// </summary>
        /// <returns></returns>
        public IList<FormGroup> QueryRootGroups()
        {
            Webservice.FormService.FormGroup[] formGroups = formServer.GetRootFormGroups();
            return ViewTypeConvert.ToDBFormGroups(formGroups).ToList();
        }

        /// <summary>
        /// 根据formId获得其所在的全部表组
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IList<FormGroup> GetFormGroupsByFormId(int formId)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// 获取所有的子表组
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <returns></returns>
        public IList<FormGroup> GetChildFormGroups(int formGroupId)
        {
            // The recursive GetAllFormsInGroup relies on this call to find the groups it descends
            // into.
            Webservice.FormService.FormGroup[] forms = formServer.GetChildFormGroups(formGroupId);
            return ViewTypeConvert.ToDBFormGroups(forms).ToList();
        }

        /// <summary>
        /// 获取所有的表
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <returns></returns>
        public IList<FormDefine> GetAllFormsInGroup(int formGroupId)
        {
            // Returns only the forms placed directly in the group, the same as the non-recursive
            // branch of the two-argument overload.
            Webservice.FormService.FormDefine[] forms = formServer.GetAllFormsInGroup(formGroupId);
            return ViewTypeConvert.ToDBFormDefines(forms).ToList();
        }

        /// <summary>
        /// 获取组节点下的全部表单，isRecursion代表是否遍历子节点表单
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <param name="isRecursion">true为递归遍历子节点表单</param>
        public IList<FormDefine> GetAllFormsInGroup(int formGroupId, bool isRecursion)
        {
            // With no recursion this matches the one-argument overload.
            if (isRecursion == false)  //不递归
            {
                Webservice.FormService.FormDefine[] forms = formServer.GetAllFormsInGroup(formGroupId);
                return ViewTypeConvert.ToDBFormDefines(forms).ToList();
            }
            else
            {
                // The group's own forms come first, so the result lists forms parent first, then
                // each child subtree in service order.
                List<FormDefine> returnValue = ViewTypeConvert.ToDBFormDefines(formServer.GetAllFormsInGroup(formGroupId)).ToList();

                List<FormGroup> childGroups = GetChildFormGroups(formGroupId).ToList();

                if(childGroups.Count > 0)
                {
                    foreach(FormGroup g in childGroups)
                    {
                        // Depth-first recursion. Example: group 1 holds A and B and has child
                        // groups 2 (holding C) and 3 (holding D), which gives A, B, C, D. It stops
                        // at groups with no children, so the hierarchy must have no cycles. A form
                        // found in several groups is added once per group.
                        List<FormDefine> forms = GetAllFormsInGroup(g.ID,isRecursion).ToList();
                        foreach (FormDefine d in forms)
                        {
                            returnValue.Add(d);
                        }
                    }
                    return returnValue;
                }
				// A group with no children returns just its own forms.
				return  returnValue;
            }

        }

        public int GetFormsCountInGroup(int formGroupId, bool isRecursion)
        {
            // The count comes from building the full list. With recursion this costs two service
            // calls per group visited, and a form in several groups is counted more than once.
            return GetAllFormsInGroup(formGroupId, isRecursion).Count;
        }


        /// <summary>
        /// 获取表组节点下的表组列表
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <returns></returns>
        public IList<FormGroup> GetAllGroupsInGroup(int formGroupId)
        {
            // Calls the same service method as GetChildFormGroups, so both give the same groups.
            Webservice.FormService.FormGroup[] forms = formServer.GetChildFormGroups(formGroupId);
            return ViewTypeConvert.ToDBFormGroups(forms).ToList();
        }

        /// <summary>
        /// 获取任务内所有的表组
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public IList<FormGroup> GetAllFormGroupsInTask(int taskId)
        {
            // The root groups of the task are fetched first, then the child groups of every
            // group in the list are appended, so all nested groups are included.
            Webservice.FormService.FormGroup[] formGroup = formServer.GetRootFormGroupsByTask(taskId);
            List<FormGroup> result = ViewTypeConvert.ToDBFormGroups(formGroup).ToList();
            // result.Count is read again on each pass, so groups appended by earlier passes are
            // expanded too. Example: roots R1 and R2, where R1 has child C1, give R1, R2, C1, then
            // C1's children. The loop ends only if the hierarchy has no cycles.
            for (int i = 0; i < result.Count; i++)
            {
                result.AddRange(GetChildFormGroups(result[i].ID));
            }
            return result;
        }

        /// <summary>
        /// 提取报表中的数据区域
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public DataRegionDefine QueryDataRegionDefine(int dataRegionId)
        {
            return ViewTypeConvert.ToDBDataRegion(formServer.QueryDataRegionDefineById(dataRegionId));
        }

        /// <summary>
        /// 获取报表代码所有的数据区域
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IList<DataRegionDefine> GetAllRegionsInForm(int formId)
        {
            Webservice.FormService.DataRegionDefine[] dataRegionDefine = formServer.GetAllRegionsInForm(formId);
            return ViewTypeConvert.ToDBDataRegions(dataRegionDefine).ToList();
        }

        /// <summary>
        /// 提取链接
        /// </summary>
        /// <param name="dataLinkId"></param>
        /// <returns></returns>
        public DataLinkDefine QueryDataLinkDefine(int dataLinkId)
        {
            return ViewTypeConvert.ToDBDataLink(formServer.QueryDataLinkDefineById(dataLinkId));
        }

        /// <summary>
        /// 获取报表代码所有的链接
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IList<DataLinkDefine> GetAllLinksInForm(int formId)
        {
            Webservice.FormService.DataLinkDefine[] dataLinkDefineViews = formServer.GetAllLinksInForm(formId);
            return ViewTypeConvert.ToDBDataLinks(dataLinkDefineViews).ToList();
        }

        /// <summary>
        /// 获取数据区域中的所有链接
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public IList<DataLinkDefine> GetAllLinksInRegion(int dataRegionId)
        {
            Webservice.FormService.DataLinkDefine[] dataLinkDefines = formServer.GetAllLinksInRegion(dataRegionId);

            return ViewTypeConvert.ToDBDataLinks(dataLinkDefines).ToList();
        }

        /// <summary>
        /// 获取数据区域中链接对应的指标
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public IList<FieldDefine> GetAllFieldsByLinksInRegion(int dataRegionId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取数据区域中链接对应的表
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public IList<TableDefine> GetAllTableDefineInRegion(int dataRegionId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取数据区域中链接对应的指标
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public Dictionary<int, FieldDefine> GetFieldsDictionaryByLinksInRegion(int dataRegionId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 提取链接
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="posX"></param>
        /// <param name="posY"></param>
        /// <returns></returns>
        public DataLinkDefine QueryDataLinkDefine(int formId, int posX, int posY)
        {
            // All links of the form are fetched on every call, then searched in memory.
            IList<DataLinkDefine> links = GetAllLinksInForm(formId);

            foreach (DataLinkDefine link in links)
            {
                // Both coordinates must match exactly. The first match in service order wins.
                if (link.PosX == posX && link.PosY == posY)
                {
                    return link;
                }
            }

            // When no link sits at the given position the caller gets null.
            return null;
        }

        /// <summary>
        /// 通过id查询指标
        /// </summary>
        /// <param name="fieldDefinID"></param>
        /// <returns></returns>
        public FieldDefine QueryFieldDefineByID(int fieldDefinID)
        {
            Webservice.DataService.FieldDefine fieldDefine = dataServer.QueryFieldDefineById(fieldDefinID);
            return ViewTypeConvert.ToDBFieldDefine(fieldDefine);

        }

        /// <summary>
        /// 获得指标引用的报表信息
        /// </summary>
        /// <param name="fieldDefines"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public Dictionary<int, List<FormDefine>> GetFormByField(List<FieldDefine> fieldDefines,
        int taskId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获得指标引用的布局区域信息
        /// </summary>
        /// <param name="fieldDefines"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public Dictionary<int, List<DataRegionDefine>> GetDataRegionByField(List<FieldDefine> fieldDefines,
        int taskId)
        {
            throw new NotImplementedException();
        }

        //获得指标引用的链接
        public Dictionary<int, List<DataLinkDefine>> GetDataLinkByField(List<FieldDefine> fieldDefines, int taskId)
        {
            throw new NotImplementedException();
        }

        public IList<DataLinkDefine> GetAllLinksInFormFilterBySelectorViewId(int formId)
        {
            throw new NotImplementedException();
        }

        public IList<string> GetAllDimensionsInForm(int formId)
        {
            throw new NotImplementedException();
        }

        public IList<DataLinkDefine> GetAllLinksInFormFilterBySelectorViewId(int formId, DataLinkEditMode dataLinkEditMode)
        {
            throw new NotImplementedException();
        }

        /************填报起止时间*************/
        public List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefines()
        {
            List<TaskPeriodDurDefine> taskPeriodLists = new List<TaskPeriodDurDefine>();
            // A null array from the service would make the foreach throw NullReferenceException.
            var taskPeriodDefines= taskServer.GetAllTaskPeriodDurDefines();
            foreach (var Define in taskPeriodDefines)
            {
                // Each service object is converted one at a time, and service order is kept.
                taskPeriodLists.Add(ViewTypeConvert.ToDBTaskPeriodDurDefine(Define));
            }
            return taskPeriodLists;
        }
        public TaskPeriodDurDefine GetTaskPeriodDurDefine(int taskId, string periodCode)
        {
            Webservice.TaskService.TaskPeriodDurDefine taskPeriodDurDefine= taskServer.GetTaskPeriodDurDefine(taskId, periodCode);
            return ViewTypeConvert.ToDBTaskPeriodDurDefine(taskPeriodDurDefine);
        }
        /// <summary>
        /// 根据任务Id获取该任务下的所有填报时期定义
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <returns>该任务下的所有填报时期定义</returns>
        public List<TaskPeriodDurDefine> GetTaskPeriodDurDefinesByTaskId(int taskId)
        {
            List<TaskPeriodDurDefine> taskPeriodLists = new List<TaskPeriodDurDefine>();
            var taskPeriodDefines = taskServer.GetTaskPeriodDurDefinesByTaskId(taskId);
            foreach (var Define in taskPeriodDefines)
            {
                taskPeriodLists.Add(ViewTypeConvert.ToDBTaskPeriodDurDefine(Define));
            }
            return taskPeriodLists;
        }
        public bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            // The definition is converted to its web-service form before it is sent, and the
            // service's bool is returned unchanged.
            Webservice.TaskService.TaskPeriodDurDefine wstaskPeriodDurDefine = ViewTypeConvert.ToWSTaskPeriodDurationDefine(taskPeriodDurDefine);
            return taskServer.AddTaskPeriodDurDefine(wstaskPeriodDurDefine);
        }
        public bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            Webservice.TaskService.TaskPeriodDurDefine wstaskPeriodDurDefine = ViewTypeConvert.ToWSTaskPeriodDurationDefine(taskPeriodDurDefine);
            return taskServer.DelTaskPeriodDurDefine(wstaskPeriodDurDefine);
        }
        public bool DelTaskPeriodDurDefinesByTaskId(int taskId)
        {
            // Removes every period definition of the task in a single service call.
            return taskServer.DelTaskPeriodDurDefinesByTaskId(taskId);
        }
        public bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines)
        {
             // The whole batch goes in one service call, in input order. A null input array throws
             // in the foreach.
             List<Webservice.TaskService.TaskPeriodDurDefine> wsTaskPeriodDurDefines = new List<Webservice.TaskService.TaskPeriodDurDefine>();
            foreach (TaskPeriodDurDefine taskPeriodDefine in taskPeriodDurDefines)
            {
                wsTaskPeriodDurDefines.Add(ViewTypeConvert.ToWSTaskPeriodDurationDefine(taskPeriodDefine));
            }
            return taskServer.InsertTaskPeriodDurDefines(wsTaskPeriodDurDefines.ToArray());
        }
        public bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            Webservice.TaskService.TaskPeriodDurDefine wstaskPeriodDurDefine = ViewTypeConvert.ToWSTaskPeriodDurationDefine(taskPeriodDurDefine);
            return taskServer.UpdateTaskPeriodDurDefine(wstaskPeriodDurDefine);
        }
        /// <summary>
        /// 当前时期是否可填
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="periodCode"></param>
        /// <returns></returns>
        public bool IsCurrentPeriodCanWrite(int taskId, string periodCode)
        {
            // The definition is read fresh on each check, so window changes take effect at once.
            Webservice.TaskService.TaskPeriodDurDefine taskPeriodDurDefine= taskServer.GetTaskPeriodDurDefine(taskId, periodCode);
            // When the task and period have no definition, the period counts as not writable.
            if (taskPeriodDurDefine != null)
            {
                switch (taskPeriodDurDefine.WriteType)
                {
                    // Permit allows writing whatever the stored dates are.
                    case Webservice.TaskService.TaskPeriodWriteType.TaskPeriodWriteType_Permit:
                        return true;
                    // DeGrade blocks writing whatever the stored dates are.
                    case Webservice.TaskService.TaskPeriodWriteType.TaskPeriodWriteType_DeGrade:
                        return false; 
                    // UserDef applies the stored window, with both ends included. Example: start
                    // 08:00 and end 17:00 give true at 17:00 and false at 07:59 or 17:01.
                    case Webservice.TaskService.TaskPeriodWriteType.TaskPeriodWriteType_UserDef:
                        DateTime nowTime = DateTime.Now;
                        if (nowTime.CompareTo(taskPeriodDurDefine.WriteStartDate) >= 0)
                        {
                            return (DateTime.Now.CompareTo(taskPeriodDurDefine.WriteEndDate) <= 0);
                        }
                        else
                        {
                            return false;
                        }

                    // Any other write type throws a plain Exception instead of returning false, so
                    // callers must be ready for it.
                    default: throw new Exception("当前时期的填报类型不明确，请确认！"); 
                }
            }
            else
            {
                return false;
            }
          
        }

        #endregion
        #region 同步表的信息到运行期
        /// <summary>
        /// 同步表的分析性数据到运行期
        /// </summary>
        /// <param name="formDefine"></param>
        /// <returns></returns>
        public int SyncFormAnalyData(FormDefine formDefine)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 同步表的样式到运行期
        /// </summary>
        /// <param name="formDefine"></param>
        /// <returns></returns>
        public int SyncFormStyle(FormDefine formDefine)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 同步表的标签到运行期
        /// </summary>
        /// <param name="designtimeFormDefine"></param>
        /// <returns></returns>
        public int SyncFormLabels(FormDefine designtimeFormDefine)
        {
            throw new NotImplementedException();
        }

       

        #endregion

        public List<int> GetCanOperFormsByActiveCond(NameValueSet entityKeys, string dataAreaCode, int taskId, int operationId)
        {
            throw new NotImplementedException();
        }

        #region IRunTimeViewController 成员


        public Dictionary<string, object> GetHiddenFormGroups(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, object> GetHiddenForms(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, object> GetHiddenGroups(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
