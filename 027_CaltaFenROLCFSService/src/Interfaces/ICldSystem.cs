/*
 * Declares the consolidation system (CldSystem) service: building subject enum tables, subject
 * tables and their TableDefine, publishing them, adding, modifying and deleting systems, listing
 * systems, tables, tasks and periods, and switching the default system. The signatures show a
 * staged path: CreateSubjectTableDefine yields a TableDefine that
 * CreateSubjectFieldDefineAndEntity, PublishSubject and AddCldSystem each accept. Some results are
 * int or bool flags, and others are ReturnBackInfo or StepRunInfo entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;
using System.Data;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    public interface ICldSystem
    {
        /// <summary>
        /// The Definitions types are written with their full names because this file does not
        /// import CaltaFen.ROL.Definitions.
        /// </summary>
        List<CaltaFen.ROL.Definitions.FormulaSchemeDefine> GetAllFormulaScheme();

        void CreateEnumTest();
        /// <summary>
        /// 创建指标层级及指标层级视图
        /// </summary>
        /// <param name="model"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        int CreateSubjectEnumTable(CldSystem model, int taskId);
        /// <summary>
        /// 创建科目表
        /// </summary>
        /// <param name="model"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        string CreateSubjectTable(CldSystem model, int taskId);
        // 从结构树修改相应的科目

        void UpdateField(string newTree, int tableId);


        /// <summary>
        /// Takes the subject tree as a string, the same form UpdateField and UpdateSubjectStruct
        /// accept.
        /// </summary>
        CaltaFen.ROL.Definitions.TableDefine CreateSubjectTableDefine(int taskid, string treeStruct);

        void CreateSubjectFieldDefineAndEntity(CaltaFen.ROL.Definitions.TableDefine td);

        bool PublishSubject(CaltaFen.ROL.Definitions.TableDefine td);

        /// <summary>
        /// This overload also takes the TableDefine and returns bool; the one below takes only the
        /// model and returns an int.
        /// </summary>
        bool AddCldSystem(CldSystem model, CaltaFen.ROL.Definitions.TableDefine td);

        int AddCldSystem(CldSystem model);
        /// <summary>
        /// 修改合并体系
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int ModifyCldSystem(CldSystem model);
        /// <summary>
        /// 删除合并体系
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int DeleteCldSyatem(CldSystem model);

        bool IsSysUsed(CldSystem model);

        CldSystem GetCldSystemById(int id);

        /// <summary>
        /// Returns an ADO.NET DataTable from System.Data, unlike GetCldSystemList, which returns
        /// typed CldSystem objects.
        /// </summary>
        DataTable GetCldSystemDT();

        List<CldSystem> GetCldSystemList();

        CldSystem GetCldSystemByTaskAndPeriod(int taskid, string period);

        string GetSubjectTableName(int cldId);

        int GetSubjectTableId(int id);

        int ExistCldSystem(string name);

        int ExistCldSystemById(int cldId);

        int CldSystemIsUsed(int id);

        int GetTableSequences();

        int GetSubjectEnumTableEntityViewId(int cldId);

        void UpdateSubjectStruct(int tableId, string treeStruct);

        /// <summary>
        /// Takes the same three inputs as Process, but returns nothing, while Process returns
        /// StepRunInfo entries.
        /// </summary>
        void CreateAndPublish(CldSystem cldSystemModel, IEnumerable<Subject> subjects, IEnumerable<FieldDefineInfo> fieldDefineInfos);

        void AddMultiModel(CaltaFen.Nep.DA.IDao dao,CldSystem cldSystemModel);

        /// <summary>
        /// The parameters arrive as object, so the compiler does not check their type and any wrong
        /// type shows only at run time.
        /// </summary>
        void RunCreateAndPublishAndSetInfo(object systemParams);

        IEnumerable<StepRunInfo> Process(CldSystem cldSystemModel, IEnumerable<Subject> subjects, IEnumerable<FieldDefineInfo> fieldDefineInfos);

        void ClearProcessInfos();

        IList<CaltaFen.ROL.Definitions.TaskDefine> GetAllTaskDefine();

        IList<CldSystem> GetCldSystemByTaskId(int taskId);

        /// <summary>
        /// Takes the id of the system to become default and reports the outcome as ReturnBackInfo.
        /// </summary>
        ReturnBackInfo SetDefaultCldsystem(int cldsystemId);

        /// <summary>
        /// Two overloads rebuild field and entity view references, one from CldSystem objects and
        /// one from ids; both take a commit flag and return ReturnBackInfo.
        /// </summary>
        ReturnBackInfo ReBuildFieldAndEntityViewRefrence(CldSystem oldDefaultCldSystemId, CldSystem newDefaultCldSystemId, bool commit);
        ReturnBackInfo ReBuildFieldAndEntityViewRefrence(int oldDefaultCldSystemId, int newDefaultCldSystemId, bool commit);

        IList<CldTableList> GetCldTableListByTaskId(int taskId);

        IList<CldTableList> GetCldTableListByCldId(int cldSystemId);
        IList<CaltaFen.ROL.Definitions.TableDefine> GetTablesByTaskId(int taskId);

        /// <summary>
        /// Checks one model, while the overload below checks a model against the list lct; both
        /// return an int flag.
        /// </summary>
        int CheckCldSystemTask(CldSystem model);

        int CheckCldSystemTask(List<CldSystem> lct, CldSystem model);

        /// <summary>
        /// Turns a list of systems into a list of DateTime values.
        /// </summary>
        List<DateTime> ConvertStringTimeToDateTime(List<CldSystem> lct);

        List<DateTime> GetCorrelativeTaskBeginTime(int cldId);

        int CheckCorrelativeBind(int correlativeTaskId);

        List<TaskPeriod> GetPeriodByTaskId(int taskId);

        IList<CaltaFen.ROL.Definitions.TaskDefine> GetAllTaskDefines();

        CaltaFen.ROL.Definitions.TaskDefine QueryTaskDefine(int taskId);

        /// <summary>
        /// 判断某个字段是否在固定报表中
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        bool CheckFieldIsInFixedForm(int fieldId);
        /// <summary>
        /// 获取字段名和报表体系名称
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        string GetFieldNameAndFormName(int fieldId);
        /// <summary>
        /// 添加新的合并体系
        /// </summary>
        /// <param name="csi">合并体系对象</param>
        /// <returns>标志</returns>
        int InsertCfsSystem(object csi);

        /// <summary>
        ///插入合并层级体系消息
        /// </summary>
        ParamCheck.ParamCheck.JobStateWapper[] GetInsertCfsSysMessage();

        /// <summary>
        /// 判断当前阶梯服务器是不是一级部
        /// </summary>
        bool IsThisServerTop();
    }
}
