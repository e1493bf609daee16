/*
 * Declares the web-facing set of consolidation system operations: manuscript styles and their
 * details, subjects and subject versions, consolidation tables and entities, and creating,
 * checking, modifying and finding systems. Many members repeat ICldSystem signatures, such as
 * CreateSubjectTable, UpdateSubjectStruct and GetTableSequences. Most results are int flags, and
 * the doc comments give the meaning of some of them. Several members end in Test and take few or
 * no arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    public interface ICldSystemWebService
    {
        /// <summary>
        /// Adds a style and returns an int; details are added separately through
        /// AddManuscriptStyleDetail.
        /// </summary>
        int AddManuscriptStyle(ManuscriptStyle model);

        int AddManuscriptStyleDetail(ManuscriptStyleDetail model);

        bool BackoutSubjectTest();

        /// <summary>
        /// 查看合并体系是否被关联
        /// </summary>
        /// <param name="id">体系ID</param>
        /// <returns>0：为被关联；-1：已关联</returns>
        int CheckCldSystemLinkTask(int id);

        /// <summary>
        /// 校验合并体系
        /// </summary>
        /// <param name="cldId">体系ID</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="bt">开始时间</param>
        /// <param name="et">结束时间</param>
        /// <returns>标志</returns>
        int CheckCldSystemTask(int cldId, int taskId, string bt, string et);        

        /// <summary>
        /// 校验合并体系
        /// </summary>
        /// <param name="lct">合并体系集合</param>
        /// <param name="model">合并体系对象</param>
        /// <returns>标志</returns>
        int CheckCldSystemTask2(List<CldSystem> lct, CldSystem model);

        /// <summary>
        /// Same signature as ICldSystem.CldSystemIsUsed.
        /// </summary>
        int CldSystemIsUsed(int id);

        List<DateTime> ConvertStringTimeToDateTime(List<CldSystem> lct);

        /// <summary>
        /// Takes a ParamType and a table id, while CoverDataTest takes only the table id.
        /// </summary>
        bool CoverData(ParamType masterType, int tableId);

        bool CoverDataTest(int tableId);

        /// <summary>
        /// Spelled CreateenumTest here but CreateEnumTest in ICldSystem, so a class implementing
        /// both interfaces needs both names.
        /// </summary>
        void CreateenumTest();

        /// <summary>
        /// 创建指标层级及指标层级视图
        /// </summary>
        /// <param name="model">合并体系对象</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>标志</returns>
        int CreateSubjectEnumTable(CldSystem model, int taskId);        

        /// <summary>
        /// 创建科目表
        /// </summary>
        /// <param name="model">合并体系对象</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>标志</returns>
        string CreateSubjectTable(CldSystem model, int taskId);

        /// <summary>
        /// Takes no filter at all, unlike DeleteCldTableByStoreId below, which takes a tdid.
        /// </summary>
        void DeleteAllCldTable();

        void DeleteCldTableByStoreId(int tdid);

        int DeleteManuscriptStyle(int id);

        int DeleteManuscriptStyleDetail(int id);

        /// <summary>
        /// Deletes the details of one manuscript style, narrowed by an int type.
        /// </summary>
        int DeleteManuscriptStyleDetailByMSId(int manuscriptStyleId, int type);

        /// <summary>
        /// DeleteSubject and DeleteSubjectWithVersion take the same code and table id, and each has
        /// a parameterless Test companion.
        /// </summary>
        int DeleteSubject(string code, int tableId);

        int DeleteSubjectTest();

        int DeleteSubjectWithVersion(string code, int tableId);

        int DeleteSubjectWithVersionTest();
        /// <summary>
        /// 查看合并体系是否存在
        /// </summary>
        /// <param name="name">体系名称</param>
        /// <returns>0：不存在；1：存在</returns>
        int ExistCldSystem(string name);
        /// <summary>
        /// 查看合并体系是否存在
        /// </summary>
        /// <param name="cldId">体系ID</param>
        /// <returns>0：不存在；1：存在</returns>
        int ExistCldSystemById(int cldId);        

        /// <summary>
        /// ExistCodeOrName and ExistCodeOrNameTest take no arguments; the checks that take a
        /// Subject and table id follow.
        /// </summary>
        int ExistCodeOrName();

        /// <summary>
        /// Has the same (Subject, tableId) signature and int result as ExistSubjectByCodeOrName.
        /// </summary>
        int ExistCodeOrName1(Subject model, int tableId);

        int ExistCodeOrNameTest();

        int ExistSubjectByCodeOrName(Subject model, int tableId);

        /// <summary>
        /// Keyed by manuscript style id and subject title, not by table id.
        /// </summary>
        int ExistSubjectName(int manuscriptStyleId, string subjectTitle);

        List<CaltaFen.ROL.Definitions.FormulaSchemeDefine> GetAllFormulaScheme();

        List<ManuscriptStyle> GetAllManuscriptStyles(int cldSystemId);

        IList<CaltaFen.ROL.Definitions.TaskDefine> GetAllTaskDefines();

        /// <summary>
        /// Returns a list of strings for one table id.
        /// </summary>
        List<string> GetAllUsedSubjects(int tableId);

        /// <summary>
        /// 根据ID获取合并体系
        /// </summary>
        /// <param name="cldSystemId">体系ID</param>
        /// <returns>合并体系实例</returns>
        CldSystem GetCldSystemById(int cldSystemId);

        /// <summary>
        /// 查询全部合并体系
        /// </summary>
        /// <returns>结果集</returns>
        DataTable GetCldSystemDT();

        /// <summary>
        /// 查询全部合并体系
        /// </summary>
        /// <returns>结果集</returns>
        List<CldSystem> GetCldSystemList();        

        /// <summary>
        /// 查询表类型
        /// </summary>
        /// <returns>结果集</returns>
        List<CldTableList> GetCldTableList();

        /// <summary>
        /// 查询报表类型
        /// </summary>
        /// <param name="cldTableType">类型</param>
        /// <returns>结果集</returns>
        List<CldTableList> GetCldTableListByTableType(CldTableType cldTableType);

        /// <summary>
        /// Returns an EntityViewDefine from CaltaFen.ROL.Definitions for a table id.
        /// </summary>
        EntityViewDefine GetDefaultEntityViewByTable(int tableId);

        List<Subject> GetDefaultSubjectVersion(int cldId);

        List<ManuscriptStyleDetail> GetManuscriptStyleDetails(int id);

        List<TaskPeriod> GetPeriodByTaskId(int taskId);

        List<Subject> GetSubjectByCode(int tableId, string code);

        /// <summary>
        /// 根据任务ID查询指标体系
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>指标体系集合</returns>
        List<Subject> GetSubjectByTaskId(int taskId, int cldsysid);        

        List<Subject> GetSubjectCategoryList(int tableId);

        List<Subject> GetSubjectCategorys(int cldSystemId);

        int GetSubjectEnumTableEntityViewId(int cldId);

        List<Subject> GetSubjectList();

        /// <summary>
        /// Builds subjects from a PresetSubjectType (Default, NewRule or OldRule) and a tree
        /// structure string.
        /// </summary>
        List<Subject> GetSubjectListByXml(PresetSubjectType pst, string treeStruct);

        List<Subject> GetSubjectListVersion(int tableId);

        /// <summary>
        /// 获取科目表名
        /// </summary>
        /// <param name="cldId">合并体系</param>
        /// <returns>表名称</returns>
        string GetSubjectTableName(int cldId);

        /// <summary>
        /// 查询表定义
        /// </summary>
        /// <param name="tableId">表ID</param>
        /// <returns>表定义</returns>
        TableDefine GetTableDefineByTableId(int tableId);

        /// <summary>
        /// Returns only a string for a table id, while GetTableDefineByTableId returns the whole
        /// TableDefine.
        /// </summary>
        string GetTableName(int tableId);

        int GetTableSequences();

        /// <summary>
        /// Inserts a whole list of subjects into one table and returns one int.
        /// </summary>
        int InserSubjectList(List<Subject> subjects, int tableId);

        /// <summary>
        /// 插入合并体系
        /// </summary>
        /// <param name="model">合并体系</param>
        /// <returns>标志</returns>
        int InsertCldSystem(CldSystem model);

        int InsertCldTable(CldTableList cldtable);

        /// <summary>
        /// Takes a CldTableType, three raw int ids and a subject code string, while InsertCldTable
        /// takes a whole CldTableList.
        /// </summary>
        int InsertCldTableInfo(int TD_ID, int FM_ID, int DL_ID, CldTableType Cctl_Tabletype, String SubCodeString);

        int InsertEntity(int entityViewId);

        /// <summary>
        /// InsertSubject and InsertSubject2 have the same signature.
        /// </summary>
        int InsertSubject(Subject model, int tableId);

        int InsertSubject2(Subject model, int tableId);

        /// <summary>
        /// 修改合并体系
        /// </summary>
        /// <param name="model">合并体系</param>
        /// <returns>标志</returns>
        int ModifyCldSystem(CldSystem model);

        /// <summary>
        /// ModifyEntity and InsertEntity both take only an entity view id.
        /// </summary>
        int ModifyEntity(int entityViewId);

        /// <summary>
        /// ModifySubjectVersion, PublishSubjectEnumTable and RevokeSubjectTest take no arguments
        /// and return bool.
        /// </summary>
        bool ModifySubjectVersion();

        bool PublishSubjectEnumTable();

        bool RevokeSubjectTest();

        // 从结构树修改相应的科目
        void UpdateField(string newTree, int tableId);

        int UpdateManuscriptStyle(ManuscriptStyle model);

        int UpdateManuscriptStyleDetail(ManuscriptStyleDetail model);

        /// <summary>
        /// 修改合并科目
        /// </summary>
        /// <param name="subject">合并科目</param>
        /// <param name="tableid">表ID</param>
        /// <returns>标志</returns>
        int UpdateSubject(Subject subject, int tableid);        

        /// <summary>
        /// Adds a code string to the (Subject, tableId) pair that UpdateSubject takes.
        /// </summary>
        int UpdateSubject2(Subject model, int tableId, string code);

        void UpdateSubjectStruct(int tableId, string treeStruct);

        int UpdateSubjectTest();
    }
}
