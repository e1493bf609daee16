using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml;

using CaltaFen.Framework.FrameworkUI;
using CaltaFen.Framework.BaseDataObject;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Paras;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.Survey.Controllers
{
    #region SurveyDesignTimeCtrl 调查表的设计维护控制器

    /// <summary>
    /// 调查表的设计维护控制器
    /// </summary>
    class SurveyDesignTimeCtrl : TaskDesignCtrl, ISurveyDesignTimeCtrl
    {
        #region 问卷调查的操作

        /// <summary>
        /// 添加一个新的问卷调查
        /// </summary>
        /// <param name="taskId">问卷调查所属任务</param>
        /// <param name="survey">问卷调查的信息，添加时填写所有除编码外的属性</param>
        public void AddNewSurvey(int taskId, int formGroupId, ref SurveyBase survey)
        {
            if (formGroupId == 0)
            {
                throw new Exception("分组不能为空");
            }
            CaltaFen.ROL.Definitions.FormDefine f = DesignCtrl.ViewCtrl.CreateFormDefine();
            f.Title = survey.Title;
            f.TaskId = taskId;
            f.SubTitle = survey.Subtitle;
            f.Description = survey.Description;
            f.Code = "Q" + f.ID;
            f.FormType = CaltaFen.ROL.Definitions.FormType.Survey;
            f.ActiveCondition = survey.ActiveCondition;
            DesignCtrl.ViewCtrl.InsertFormDefine(f);
            survey.Id = f.ID;
            survey.Code = f.Code;
            SurveyService.GetDesinTimeCache().AddSurvey(survey.Id, survey);
            DesignCtrl.ViewCtrl.AddFormToGroup(survey.Id, formGroupId);
        }

        /// <summary>
        /// 更新问卷调查基本信息
        /// </summary>
        /// <param name="survey">问卷调查的新信息，更新时不能修改编码</param>
        /// <returns>更新结果</returns>
        public int UpdateSurveyInfo(SurveyBase survey)
        {
#if DEBUG
            Debug.Print("SurveyDesignCtrl.UpdateSurvey()");
#endif
            CaltaFen.ROL.Definitions.FormDefine f = DesignCtrl.ViewCtrl.QueryFormById(survey.Id);
            f.FormType = CaltaFen.ROL.Definitions.FormType.Survey;
            SurveyXmlConverter.BaseInfoSurvey2Form(survey, ref f);
            DesignCtrl.ViewCtrl.UpdateFormDefine(f);
            SurveyService.GetDesinTimeCache().UpdateSurvey(survey.Id, survey);

            return 1;
        }

        /// <summary>
        /// 更新问卷调查计算方案
        /// </summary>
        /// <param name="task"></param>
        /// <param name="survey"></param>
        /// <returns></returns>
        public int UpdateSurveyParas(CaltaFen.ROL.Definitions.TaskDefine task, SurveyBase survey)
        {
#if DEBUG
            Debug.Print("SurveyDesignCtrl.UpdateSurvey()");
#endif
            SurveyDefCtrl ctrl = new SurveyDefCtrl(task, survey);
            ctrl.UpdateParasFromSurvey();
            // 保存计算方案时保险起见重新更新一遍问卷定义的信息
            CaltaFen.ROL.Definitions.FormDefine f = DesignCtrl.ViewCtrl.QueryFormById(survey.Id);
            SurveyXmlConverter.BaseInfoSurvey2Form(survey, ref f);
            DesignCtrl.ViewCtrl.UpdateFormDefine(f);

            SurveyService.GetDesinTimeCache().UpdateSurvey(survey.Id, survey);

            return 1;
        }

        /// <summary>
        /// 删除一个问卷调查
        /// </summary>
        /// <param name="surveyId">要删除的问卷调查编号</param>
        /// <returns>删除是否成功</returns>
        public int DelSurvey(int surveyId)
        {
#if DEBUG
            Debug.Print("SurveyDesignTimeCtrl.DelSurvey()");
#endif

            IDesignTimeViewController viewCtrl = DesignCtrl.ViewCtrl;

            SurveyBase survey = QuerySurvey(surveyId);
            HashSet<int> groupIds = new HashSet<int>();
            if (survey.RefSurveyId == 0)    // 如果自身是引用问卷，则不删除引用的表
            {
                List<CaltaFen.ROL.Definitions.TableDefine> tmpTables = DesignCtrl.DataCtrl.QueryTableDefineByForm(surveyId);
                foreach (CaltaFen.ROL.Definitions.TableDefine table in tmpTables)
                {
                    if (table.Kind == CaltaFen.ROL.Definitions.TableKind.Original)
                    {
                        if (!groupIds.Contains(table.OwnerGroupID))
                        {
                            groupIds.Add(table.OwnerGroupID);
                        }

                        DesignCtrl.DataCtrl.DeleteTableDefine(table.ID, true);
                    }
                }
            }

            viewCtrl.DeleteFormDefine(surveyId, true);

            // 如果删除问卷表后为空 则删除数据表的分组
            foreach (int groupId in groupIds)
            {
                List<CaltaFen.ROL.Definitions.TableDefine> tmpTables = DesignCtrl.DataCtrl.QueryTableDefineByGroupId(groupId);
                List<CaltaFen.ROL.Definitions.FieldGroup> tmpFieldGroups = DesignCtrl.DataCtrl.GetChildFieldGroups(groupId);
                if (tmpTables.Count == 0 && tmpFieldGroups.Count == 0)
                {
                    DesignCtrl.DataCtrl.DeleteFieldGroup(groupId, false);
                }
            }

            SurveyService.GetDesinTimeCache().DelSurvey(surveyId);
            return 1;
        }

        /// <summary>
        /// 重新加载问卷调查
        /// </summary>
        /// <param name="surveyId">要重新加载的问卷调查编号</param>
        public void ReloadSurvey(int surveyId)
        {
            SurveyService.GetDesinTimeCache().DelSurvey(surveyId);
        }

        /// <summary>
        /// 复制问卷调查
        /// </summary>
        /// <param name="groupId">问卷调查的目标分组编码</param>
        /// <param name="srcSurveyId">问卷调查的源问卷调查编码</param>
        /// <returns>问卷调查拷贝的新编号</returns>
        public SurveyBase CopySurvey(int groupId, int srcSurveyId)
        {
            try
            {
                SurveyBase srcSurvey = QuerySurvey(srcSurveyId);
                CaltaFen.ROL.Definitions.FormDefine form = SurveyDefCtrl.CopyFormRef(srcSurveyId, groupId, "复制_" + srcSurvey.Title, null);
                
                SurveyBase newSurvey = new SurveyBase();
                SurveyXmlConverter.BaseInfoForm2Survey(form, ref newSurvey);
                SurveyService.GetDesinTimeCache().AddSurvey(newSurvey.Id, newSurvey);

                return newSurvey;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 添加一个调查表分组
        /// </summary>
        /// <param name="taskId">调查表的任务编码</param>
        /// <param name="parentId">调查表的父组编码</param>
        /// <param name="formGroup">调查表的分组信息</param>
        /// <returns>添加后的分组信息</returns>
        public CaltaFen.ROL.Definitions.FormGroup AddSurveyGroup(int taskId, int parentId, CaltaFen.ROL.Definitions.FormGroup formGroup)
        {
            CaltaFen.ROL.Definitions.FormGroup formGroupNew = DesignCtrl.ViewCtrl.CreateFormGroup();
            int id = formGroupNew.ID;
            formGroupNew.CopyFrom(formGroup);
            formGroupNew.ID = id;

            //ROLSY功能添加
            formGroupNew.ServerCode = SurveyParasUtil.ServerCode;

            formGroupNew.ParentID = parentId;

            //子分组
            if (parentId == 0 && taskId != 0)
            {
                formGroupNew.TaskId = taskId;
            }
           
            DesignCtrl.ViewCtrl.InsertFormGroup(formGroupNew);

            //增加相应的问卷表的表分组 begin
            List<CaltaFen.ROL.Definitions.FieldGroup> fieldGroups = DesignCtrl.DataCtrl.QueryFieldGroupByTitleInTask(taskId, formGroup.Title);
            if (fieldGroups.Count > 0)
            {
                return formGroupNew;
            }

            CaltaFen.ROL.Definitions.FieldGroup fieldGroup = DesignCtrl.DataCtrl.CreateFieldGroup();
            fieldGroup.Title = formGroupNew.Title;

            //ROLSY功能添加
            fieldGroup.ServerCode = SurveyParasUtil.ServerCode;

            if (parentId > 0)
            {
                CaltaFen.ROL.Definitions.FormGroup parentGroup = DesignCtrl.ViewCtrl.QueryFormGroup(parentId);
                fieldGroups = DesignCtrl.DataCtrl.QueryFieldGroupByTitleInTask(taskId, parentGroup.Title);
                if (fieldGroups.Count == 0)
                {
                    return formGroupNew;
                }
                fieldGroup.ParentID = fieldGroups[0].ID;
            }
            DesignCtrl.DataCtrl.InsertFieldGroup(fieldGroup);
            //增加相应的问卷表的表分组 end

            return formGroupNew;
        }

        /// <summary>
        /// 删除调查表分组
        /// </summary>
        /// <param name="groupId">调查表分组编码</param>
        public void DelSurveyGroup(int taskId, int groupId)
        {
            List<CaltaFen.ROL.Definitions.FormDefine> forms = DesignCtrl.ViewCtrl.GetAllFormsInGroup(groupId, true);
            if (forms.Count == 0)
            {
                DesignCtrl.ViewCtrl.DeleteFormGroup(groupId);
                return;
            }

            int viewId = 0;

            CaltaFen.ROL.Definitions.TaskDefine task = DesignCtrl.ViewCtrl.QueryTaskDefine(taskId);
            //跳过周期实体
            foreach (int entityViewId in task.MasterEntitiesID)
            {
                if (!SurveyService.GetDesignTimeCtrl().IsPeriodEntityViewId(entityViewId))
                {
                    viewId = entityViewId;
                    break;
                }
            }

            if (viewId == 0)
            {
                throw new Exception(string.Format("参数错误，请联系管理员：任务[{0}]的主控实体有误", taskId));
            }

            BatchDefinitionsUpdater updater = new BatchDefinitionsUpdater();
            CaltaFen.ROL.Definitions.EntityViewDefine entityView = DesignCtrl.EntityViewCtrl.QueryEntityView(viewId);
            int f_dm_tableId = entityView.TableID;
            foreach (CaltaFen.ROL.Definitions.FormDefine form in forms)
            {
                if (form.FormType == CaltaFen.ROL.Definitions.FormType.Survey)
                {
                    throw new Exception("请先删除分组下边的问卷");
                }
                if (CaltaFen.ROL.Survey.Paras.TaskDesignCtrl.IsFmdm(form, taskId, f_dm_tableId))  // 面码表，直接删除
                {
                    List<CaltaFen.ROL.Definitions.DataRegionDefine> allRegions = DesignCtrl.ViewCtrl.GetAllRegionsInForm(form.ID);
                    foreach (CaltaFen.ROL.Definitions.DataRegionDefine region in allRegions)
                    {
                        List<CaltaFen.ROL.Definitions.DataLinkDefine> allLinks = DesignCtrl.ViewCtrl.GetAllLinksInRegion(region.ID);
                        foreach (CaltaFen.ROL.Definitions.DataLinkDefine link in allLinks)
                        {
                            updater.DeleteDataLink(link.ID);
                        }
                        updater.DeleteDataRegion(region.ID);
                    }
                    updater.RemoveFormFromGroup(form.ID, 0);
                    updater.DeleteFormDefine(form.ID);
                    break;
                }
                else
                {
                    throw new Exception("当前分组不是问卷分组，无法删除，请联系管理员。");
                }
            }

            updater.DeleteFormGroup(groupId);
            updater.EndUpdate();
        }

        /// <summary>
        /// 更新调查表分组的信息
        /// </summary>
        /// <param name="formGroup">新的调查表分组的信息</param>
        public void UpdateSurveyGroup(CaltaFen.ROL.Definitions.FormGroup formGroup)
        {
            CaltaFen.ROL.Definitions.FormGroup oldGroup = DesignCtrl.ViewCtrl.QueryFormGroup(formGroup.ID);
            DesignCtrl.ViewCtrl.UpdateFormGroup(formGroup);
            if (!oldGroup.Title.Equals(formGroup.Title))
            {
                List<CaltaFen.ROL.Definitions.FieldGroup> fieldGroups = DesignCtrl.DataCtrl.QueryFieldGroupByTitleInTask(0, oldGroup.Title);
                if (fieldGroups.Count > 0)
                {
                    fieldGroups[0].Title = formGroup.Title;
                    DesignCtrl.DataCtrl.UpdateFieldGroup(fieldGroups[0]);
                }
            }
        }

        /// <summary>
        /// 获取指定编码的问卷调查信息
        /// </summary>
        /// <param name="id">问卷调查编码</param>
        /// <returns>指定编码的问卷调查信息</returns>
        public SurveyBase QuerySurvey(int id)
        {
            SurveyBase survey;
            survey = SurveyService.GetDesinTimeCache().QuerySurvey(id);

            if (survey == null)
            {
                IDesignTimeViewController viewCtrl = DesignCtrl.ViewCtrl;
                CaltaFen.ROL.Definitions.FormDefine f = viewCtrl.QueryFormById(id);
                survey = new SurveyBase();
                SurveyXmlConverter.BaseInfoForm2Survey(f, ref survey);

                SurveyService.GetDesinTimeCache().AddSurvey(survey.Id, survey);
            }

            return survey;
        }

        /// <summary>
        /// 更新问卷调查的页面强校验规则，新增、修改、删除校验规则请直接操作SurveyBase对象，然后调用此方法保存您所作的修改。
        /// </summary>
        /// <param name="surveyBase"></param>
        public void UpdateTopicRules(SurveyBase surveyBase)
        {
            CaltaFen.ROL.Definitions.FormDefine f = DesignCtrl.ViewCtrl.QueryFormById(surveyBase.Id);
            SurveyXmlConverter.BaseInfoSurvey2Form(surveyBase, ref f);
            DesignCtrl.ViewCtrl.UpdateFormDefine(f);
        }

        #endregion // 问卷调查的操作

        #region 调查任务

        /// <summary>
        /// 创建空的调查任务
        /// </summary>
        /// <returns>调查任务</returns>
        public CaltaFen.ROL.Definitions.TaskDefine CreateTask()
        {
            TaskDesignCtrl tdc = new TaskDesignCtrl();
            return tdc.CreateTask();
        }

        /// <summary>
        /// 添加调查
        /// </summary>
        /// <param name="task">调查任务</param>
        /// <param name="dwEntityViewId">调查任务的调查单位视图</param>
        /// <param name="sqEntityViewId">调查任务的上级单位视图</param>
        /// <param name="periodType">调查任务的周期类型</param>
        /// <param name="periodList">调查任务周期排序集合，应与task.MasterEntityList集合【按顺序】一致</param>
        /// <returns>添加之后的调查任务</returns>
        public CaltaFen.ROL.Definitions.TaskDefine InsertTask(CaltaFen.ROL.Definitions.TaskDefine task, int dwEntityViewId, int sqEntityViewId, int periodType, params string[] periodList)
        {
            TaskDesignCtrl tdc = new TaskDesignCtrl();
            return tdc.InsertTask(task, dwEntityViewId, sqEntityViewId, periodType, periodList);
        }

        /// <summary>
        /// 修改调查方案
        /// </summary>
        /// <param name="task">调查任务信息</param>
        /// <param name="updatePeriod">是否修改了周期设置</param>
        /// <param name="periodList">调查任务周期排序集合，应与task.MasterEntityList集合【按顺序】一致,只有 updatePeriod 为true的时候才有效</param>
        /// <returns>修改之后的调查任务</returns>
        public CaltaFen.ROL.Definitions.TaskDefine UpdateTask(CaltaFen.ROL.Definitions.TaskDefine task, bool updatePeriod, params string[] periodList)
        {
            TaskDesignCtrl tdc = new TaskDesignCtrl();
            return tdc.UpdateTask(task, updatePeriod, periodList);
        }

        /// <summary>
        /// 删除调查方案
        /// </summary>
        /// <param name="id">调查任务编号</param>
        public void DelTask(int id, bool delLinkedParas)
        {
            TaskDesignCtrl tdc = new TaskDesignCtrl();
            tdc.DelTask(id, delLinkedParas);
        }
        #endregion

        #region 任务和分组操作
        /// <summary>
        /// 查询所有的非匿名调查任务
        /// </summary>
        /// <returns></returns>
        public IList<CaltaFen.ROL.Definitions.TaskDefine> GetAllNonAnonymousTasks()
        {
            IList<CaltaFen.ROL.Definitions.TaskDefine> taskDefines = DesignCtrl.ViewCtrl.GetAllTaskDefines();
            if (taskDefines == null)
            {
                return new List<CaltaFen.ROL.Definitions.TaskDefine>();
            }
            for (int i = taskDefines.Count - 1; i >= 0; i--)
            {
                CaltaFen.ROL.Definitions.TaskDefine task = taskDefines[i];
                if (IsAnonymousTask(task))
                {
                    taskDefines.RemoveAt(i);
                }
            }
            return taskDefines;
        }

        /// <summary>
        /// 查询所有的匿名调查任务
        /// </summary>
        /// <returns></returns>
        public IList<CaltaFen.ROL.Definitions.TaskDefine> GetAllAnonymousTasks()
        {
            IList<CaltaFen.ROL.Definitions.TaskDefine> taskDefines = DesignCtrl.ViewCtrl.GetAllTaskDefines();
            if (taskDefines == null)
            {
                return new List<CaltaFen.ROL.Definitions.TaskDefine>();
            }
            for (int i = taskDefines.Count - 1; i >= 0; i--)
            {
                CaltaFen.ROL.Definitions.TaskDefine task = taskDefines[i];
                if (!IsAnonymousTask(task))
                {
                    taskDefines.RemoveAt(i);
                }
            }
            return taskDefines;
        }
        
        /// <summary>
        /// 将调查任务标记为匿名任务
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public void SetTaskAnonymous(CaltaFen.ROL.Definitions.TaskDefine task)
        {
            if (string.IsNullOrEmpty(task.TaskExtensionProperty))
            {
                XmlDocument doc = new XmlDocument();
                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "gb2312", null);
                doc.AppendChild(dec);
                XmlElement extensionNode = doc.CreateElement("taskExtensionProperty");
                doc.AppendChild(extensionNode);
                XmlElement anonymousNode = doc.CreateElement("isAnonymousTask");
                anonymousNode.InnerText = "true";
                extensionNode.AppendChild(anonymousNode);
                task.TaskExtensionProperty = doc.OuterXml;
            }
            else
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(task.TaskExtensionProperty);
                XmlElement extensionNode = doc.DocumentElement;
                XmlNodeList nodeList = extensionNode.GetElementsByTagName("isAnonymousTask");
                if (nodeList.Count == 0)
                {
                    XmlElement anonymousNode = doc.CreateElement("isAnonymousTask");
                    anonymousNode.InnerText = "true";
                    extensionNode.AppendChild(anonymousNode);
                }
                else
                {
                    XmlNode anonymousNode = nodeList[0];
                    anonymousNode.InnerText = "true";
                }
                task.TaskExtensionProperty = doc.OuterXml;
            }
        }

        private bool IsAnonymousTask(CaltaFen.ROL.Definitions.TaskDefine taskDefine)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                if (string.IsNullOrEmpty(taskDefine.TaskExtensionProperty))
                {
                    return false;
                }
                else
                {
                    doc.LoadXml(taskDefine.TaskExtensionProperty);
                    XmlElement extensionNode = doc.DocumentElement;
                    XmlNodeList nodeList = extensionNode.GetElementsByTagName("isAnonymousTask");
                    if (nodeList.Count == 0)
                    {
                        return false;
                    }
                    else
                    {
                        XmlNode tagNode = nodeList[0];
                        bool flag = false;
                        bool.TryParse(tagNode.InnerText, out flag);
                        return flag;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 查询所有非匿名调查任务的分组
        /// </summary>
        /// <returns></returns>
        public HashSet<string> GetAllNonAnonymousTaskGroups()
        {
            HashSet<string> resultSet = new HashSet<string>();
            IList<CaltaFen.ROL.Definitions.TaskDefine> taskDefines = GetAllNonAnonymousTasks();
            foreach (CaltaFen.ROL.Definitions.TaskDefine task in taskDefines)
            {
                string groupName = task.GroupName;
                if (!string.IsNullOrEmpty(groupName) && !resultSet.Contains(groupName))
                {
                    resultSet.Add(groupName);
                }
            }
            return resultSet;
        }

        /// <summary>
        /// 查询所有匿名调查任务的分组
        /// </summary>
        /// <returns></returns>
        public HashSet<string> GetAllAnonymousTaskGroups()
        {
            HashSet<string> resultSet = new HashSet<string>();
            IList<CaltaFen.ROL.Definitions.TaskDefine> taskDefines = GetAllAnonymousTasks();
            foreach (CaltaFen.ROL.Definitions.TaskDefine task in taskDefines)
            {
                string groupName = task.GroupName;
                if (!string.IsNullOrEmpty(groupName) && !resultSet.Contains(groupName))
                {
                    resultSet.Add(groupName);
                }
            }
            return resultSet;
        }
        /// <summary>
        /// 查询所有非匿名调查任务的分组下边的任务
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public IList<CaltaFen.ROL.Definitions.TaskDefine> GetAllNonAnonymousTasksByGroupName(string groupName)
        {
            IList<CaltaFen.ROL.Definitions.TaskDefine> taskDefines = GetAllNonAnonymousTasks();
            for (int i = taskDefines.Count - 1; i >= 0; i--)
            {
                CaltaFen.ROL.Definitions.TaskDefine task = taskDefines[i];
                if (string.IsNullOrEmpty(task.GroupName) && string.IsNullOrEmpty(groupName))
                {
                }
                else if (!string.IsNullOrEmpty(groupName) && !string.IsNullOrEmpty(task.GroupName) && task.GroupName.Equals(groupName)) 
                {

                }
                else
                {
                    taskDefines.RemoveAt(i);
                }
            }
            return taskDefines;
        }

        /// <summary>
        /// 查询所有匿名调查任务的分组下边的任务
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public IList<CaltaFen.ROL.Definitions.TaskDefine> GetAllAnonymousTasksByGroupName(string groupName)
        {
            IList<CaltaFen.ROL.Definitions.TaskDefine> taskDefines = GetAllAnonymousTasks();
            for (int i = taskDefines.Count - 1; i >= 0; i--)
            {
                CaltaFen.ROL.Definitions.TaskDefine task = taskDefines[i];
                if (string.IsNullOrEmpty(task.GroupName) && string.IsNullOrEmpty(groupName))
                {
                }
                else if (!string.IsNullOrEmpty(groupName) && !string.IsNullOrEmpty(task.GroupName) && task.GroupName.Equals(groupName)) 
                {

                }
                else
                {
                    taskDefines.RemoveAt(i);
                }
            }
            return taskDefines;
        }
        #endregion
    }
    #endregion
}
