using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 会计科目模块，查询修改会计科目接口
    /// </summary>
    public interface ISubject
    {
        #region 会计科目概要

        /// <summary>
        /// 通过输入参数新增会计科目
        /// </summary>
        /// <param name="model">科目实体</param>
        /// <param name="tableId"></param>
        /// <returns>返回1，成功;否则异常</returns>
        int InsertSubject(Subject model, int tableId);
        /// <summary>
        /// 按id搜索会计科目
        /// </summary>
        /// <returns>返回会计科目列表，如果没有则返回null</returns>
        List<Subject> GetSubjectList(int tableId);
        /// <summary>
        /// 按分类搜索会计科目
        /// </summary>
        /// <param name="code">分类</param>
        /// <returns>排序了的会计科目列表</returns>
        List<Subject> GetSubjectByCode(int tableId, string code);
        /// <summary>
        /// 按照名称查找会计科目
        /// </summary>
        /// <param name="cldSystemId">会计体系ID</param>
        /// <param name="code">科目代码</param>
        /// <returns>会计科目，失败返回null</returns>
        Subject GetSingleSubject(int cldSystemId, string code);

        /// <summary>
        /// Returns the default chart of accounts for the consolidation system identified by cldId,
        /// as a list of subjects. Unlike GetSubjectList, this takes no table ID, so the result is
        /// not tied to one company's account table. The existing comments on GetSubjectList say
        /// that method returns null when nothing is found; nothing is stated here about the empty
        /// case, so callers should check for both null and an empty list before iterating. Keep the
        /// parameter meaning aligned with GetSingleSubject, which also takes a consolidation system
        /// ID, so that results from the two calls describe the same chart. Code that copies these
        /// subjects into a company table (for example through InserSubjectList) should pass them
        /// through unchanged, because later lookups match on the subject code as the key.
        /// </summary>
        List<Subject> GetDefaultSubjectVersion(int cldId);

        /// <summary>
        /// 修改会计科目
        /// </summary>
        /// <param name="model">修改条目</param>
        /// <param name="tableId"></param>
        /// <param name="code">原会计科目代码</param>
        /// <returns>返回1，成功;否则异常</returns>
        int UpdateSubject(Subject model, int tableId, string code);


        /// <summary>
        /// 根据模板选择直接引入会计科目
        /// </summary>
        /// <param name="subjects"></param>
        /// <returns></returns>
        int InserSubjectList(List<Subject> subjects, int tableId);

        /// <summary>
        /// 使用模版覆盖数据
        /// </summary>
        /// <param name="masterType"></param>
        /// <returns></returns>
        bool CoverData(ParamType masterType,int tableId);

        /// <summary>
        /// 删除会计科目
        /// </summary>
        /// <param name="code">科目代码</param>
        /// <param name="tableId"></param>
        /// <returns>成功则返回影响行，异常则返回0</returns>
        int DeleteSubjects(string code, int tableId);

        /// <summary>
        /// 删除科目前检查往来类型科目
        /// </summary>
        /// <param name="sub"></param>
        /// <returns>string.empty则成功，否则异常</returns>
        string CheckSubjectBeforeDelete(Subject sub, int tdid);

        #endregion

        /// <summary>
        /// 根据任务ID，会计期间ID获取科目信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        Dictionary<string, Subject> GetSubjectInfo(int taskId, string period);

        /// <summary>
        /// 根据指定任务的区域ID获取其对应的会计科目
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="regionId"></param>
        /// <returns></returns>
        List<Subject> GetSubjectByRegionId(int taskId, int tableId, int regionId);

        /// <summary>
        /// 获取系统会计科目表信息
        /// </summary>
        /// <returns></returns>
        List<Subject> GetSystemSubjects();


        /// <summary>
        /// 根据科目代码来判断返回系统的科目
        /// </summary>
        /// <param name="code">科目代码，为空则搜索所有的系统科目</param>
        /// <returns></returns>
        List<Subject> GetSystemSubjectByCode(string code);

        /// <summary>
        /// 更新系统科目表
        /// </summary>
        /// <param name="model"></param>
        int UpdateSystemSubject(Subject model);

        /// <summary>
        /// 添加系统科目表
        /// </summary>
        /// <param name="model"></param>
        int InsertSystemSubject(Subject model);

        /// <summary>
        /// 删除系统科目前检查往来类型科目
        /// </summary>
        /// <param name="sub"></param>
        /// <returns></returns>
        string CheckSystemSubjectBeforeDelete(Subject sub);

        /// <summary>
        /// 删除系统科目
        /// </summary>
        /// <param name="code"></param>
        int DeleteSystemSubjects(string code); 

        /// <summary>
        /// 根据科目代码列表获取系统科目
        /// </summary>
        /// <param name="subCodes"></param>
        /// <returns></returns>
        List<Subject> GetSystemSubjectInList(List<string> subCodes);

        /// <summary>
        /// 批量添加系统科目
        /// </summary>
        /// <param name="tdId"></param>
        /// <param name="models"></param>
        /// <returns></returns>
        int InsertSystemSubjectList(int tdId, List<Subject> models);
    }
}
