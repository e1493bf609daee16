using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Survey.Definition;
using System.Collections.Generic;

namespace CaltaFen.ROL.Survey.Controllers
{
    /// <summary>
    /// 运行时调查表控制器接口
    /// </summary>
    public interface ISurveyRuntimeCtrl
    {
        /// <summary>
        /// 根据Survey id 查询调查表
        /// </summary>
        /// <param name="id">调查表 id</param>
        /// <returns>调查表实例</returns>
        SurveyBase QuerySurvey(int id);
        
        /// <summary>
        /// 更新调查表中的题目规则
        /// </summary>
        /// <param name="surveyBase">调查表实例</param>
        void UpdateTopicRules(SurveyBase surveyBase);
    }
    /// <summary>
    /// 设计时调查表控制器接口
    /// </summary>
    public interface ISurveyDesignTimeCtrl : ISurveyRuntimeCtrl, ITaskDesignCtrl
    {
        /// <summary>
        /// 添加新调查表
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="formGroupId"></param>
        /// <param name="survey"></param>
        void AddNewSurvey(int taskId, int formGroupId, ref SurveyBase survey);
        
        /// <summary>
        /// 更新调查表信息
        /// </summary>
        /// <param name="survey"></param>
        /// <returns></returns>
        int UpdateSurveyInfo(SurveyBase survey);

        /// <summary>
        /// 更新调查表ParaDatalinks约束
        /// </summary>
        /// <param name="task"></param>
        /// <param name="survey"></param>
        /// <returns></returns>
        int UpdateSurveyParas(TaskDefine task, SurveyBase survey);
        
        /// <summary>
        /// 删除调查表
        /// </summary>
        /// <param name="surveyId"></param>
        /// <returns></returns>
        int DelSurvey(int surveyId);
        
        /// <summary>
        /// 重新加载调查表
        /// </summary>
        /// <param name="surveyId"></param>
        void ReloadSurvey(int surveyId);
        
        /// <summary>
        /// 拷贝调查表
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="srcSurveyId"></param>
        /// <returns></returns>
        SurveyBase CopySurvey(int groupId, int srcSurveyId);

        /// <summary>
        /// 新增调查表分组
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="parentId"></param>
        /// <param name="formGroup"></param>
        /// <returns></returns>
        FormGroup AddSurveyGroup(int taskId, int parentId, FormGroup formGroup);
        
        /// <summary>
        /// 删除调查表分组
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="groupId"></param>
        void DelSurveyGroup(int taskId, int groupId);
        
        /// <summary>
        /// 更新调查表分组
        /// </summary>
        /// <param name="formGroup"></param>
        void UpdateSurveyGroup(FormGroup formGroup);
        
        /// <summary>
        /// 获取所有非匿名任务
        /// </summary>
        /// <returns></returns>
        IList<TaskDefine> GetAllNonAnonymousTasks();
        
        /// <summary>
        /// 获取所有匿名任务
        /// </summary>
        /// <returns></returns>
        IList<TaskDefine> GetAllAnonymousTasks();
        
        /// <summary>
        /// 设置任务的匿名类型
        /// </summary>
        /// <param name="task"></param>
        void SetTaskAnonymous(TaskDefine task);
        
        /// <summary>
        /// 获取所有非匿名的任务组
        /// </summary>
        /// <returns></returns>
        HashSet<string> GetAllNonAnonymousTaskGroups();
        
        /// <summary>
        /// 获取所有匿名任务组
        /// </summary>
        /// <returns></returns>
        HashSet<string> GetAllAnonymousTaskGroups();
        
        /// <summary>
        /// 根据组名称获取所有非匿名任务
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        IList<TaskDefine> GetAllNonAnonymousTasksByGroupName(string groupName);
        
        /// <summary>
        /// 根据组名称获取所有匿名任务
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        IList<TaskDefine> GetAllAnonymousTasksByGroupName(string groupName);

    }
}
