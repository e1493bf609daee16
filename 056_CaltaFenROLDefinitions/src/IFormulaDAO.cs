using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 运行时公式方案或公式定义服务提供接口
    /// </summary>
    public interface IFormulaDAO
    {        
        /// <summary>
        /// 返回运算公式
        /// </summary>
        /// <returns></returns>
        FormulaDefine GetFormulaByID(int formulaID);
        /// <summary>
        /// 获取运算公式集合
        /// </summary>
        /// <param name="schemeID">方案ID</param>
        /// <returns></returns>
        List<FormulaDefine> GetFormulasBySchemeID(int schemeID);
        /// <summary>
        /// Returns the formulas of one scheme that belong to the given form.
        /// </summary>
        List<FormulaDefine> GetFormulaInForm(int schemeID, int formID);
        /// <summary>
        /// Batch form of GetFormulaInForm over several form IDs within the same scheme.
        /// </summary>
        List<FormulaDefine> GetFormulaInForms(int schemeID, int[] formIDs);
        /// <summary>
        /// 根据公式编码获取公式
        /// </summary>
        /// <param name="formulaCode">公式编码</param>
        /// <returns>公式实例集合,公式编码在不同方案中可能重复</returns>
        List<FormulaDefine> GetFormulaByCode(string formulaCode);
        /// <summary>
        /// 返回运算公式
        /// </summary>
        /// <param name="formulaCode"></param>
        /// <param name="schemeID"></param>
        /// <returns></returns>
        FormulaDefine GetFormulaByCode(string formulaCode,int schemeID);

        /// <summary>
        /// 在某个公式中查找指定公式编码的公式定义
        /// </summary>
        /// <param name="code"></param>
        /// <param name="schemeId"></param>
        /// <returns></returns>
        FormulaDefine GetFormulaByCodeInForm(string code, int formID);

        /// <summary>
        /// 添加运算公式
        /// </summary>
        /// <param name="Formula">添加的
        /// 运算公式</param>
        /// <returns></returns>
        int AddFormula(FormulaDefine formula);
        /// <summary>
        /// 删除运算公式
        /// </summary>
        /// <param name="formulaID"></param>
        void DelFormulaById(int formulaID);
        /// <summary>
        /// Deletes by definition. DelFormulaById does the same by ID.
        /// </summary>
        void DelFormula(FormulaDefine formula);
        /// <summary>
        /// 修改运算公式
        /// </summary>
        /// <param name="formula"></param>
        void UpdateFormula(FormulaDefine formula);
        /// <summary>
        /// 交互顺序
        /// </summary>
        /// <param name="orinFormula"></param>
        /// <param name="targetFormula"></param>
        void SwapFormula(FormulaDefine orinFormula, FormulaDefine targetFormula);

        /// <summary>
        /// 增加运算公式方案
        /// </summary>
        /// <param name="Formula">添加的
        /// 运算公式方案</param>
        /// <returns></returns>
        int AddFormulaScheme(FormulaSchemeDefine formulaScheme);
        /// <summary>
        /// 删除运算公式方案
        /// </summary>
        /// <param name="formulaSchemeID"></param>
        void DelFormulaScheme(FormulaSchemeDefine formulaSchemeID);
        /// <summary>
        /// 修改运算公式方案
        /// </summary>
        /// <param name="formula"></param>
        void UpdateFormulaScheme(FormulaSchemeDefine formulaScheme);
        /// <summary>
        /// 返回运算公式方案
        /// </summary>
        /// <param name="formulaSchemeID"></param>
        /// <returns></returns>
        FormulaSchemeDefine GetFormulaSchemeByID(int formulaSchemeID);
        /// <summary>
        /// 在指定任务中获取公式方案集合
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        List<FormulaSchemeDefine> GetFormulaSchemeInTask(int taskID);
        /// <summary>
        /// 交换公式方案顺序
        /// </summary>
        /// <param name="orinScheme"></param>
        /// <param name="targetScheme"></param>
        void SwapFormulaScheme(FormulaSchemeDefine orinScheme, FormulaSchemeDefine targetScheme);

        /*以下方法原本来自ICurrencyResourceServer，用于方便设计器的IDE设计*/
        void DeleteFormulaDefinesByForm(int formId);
        /// <summary>
        /// Limits the deletion to one scheme. DeleteFormulaDefinesByForm removes the form's
        /// formulas across all schemes.
        /// </summary>
        void DeleteFormulaDefinesByFormInScheme(int formulaSchemeID, int formId);
        /// <summary>
        /// Removes every formula in the scheme. The scheme record itself is removed by
        /// DelFormulaScheme.
        /// </summary>
        void DeleteFormulaDefinesByScheme(int formulaSchemeID);

        /// <summary>
        /// 所有的公式
        /// </summary>
        /// <returns></returns>
        List<FormulaDefine> GetAllFormulas();

        /// <summary>
        /// 所有的公式方案
        /// </summary>
        /// <returns></returns>
        List<FormulaSchemeDefine> GetAllFormulaSchemes();

        /// <summary>
        /// Updates many formulas in one call instead of calling UpdateFormula once per formula.
        /// </summary>
        void BulkUpdateFormula(List<FormulaDefine> formulas);

        /// <summary>
        /// Bulk counterpart of UpdateFormulaScheme.
        /// </summary>
        void BulkUpdateFormulaScheme(List<FormulaSchemeDefine> formulaScheme);

        /// <summary>
        /// Returns only the formulas that belong to the given servers.
        /// </summary>
        List<FormulaDefine> GetAllFormulaByServer(List<Server> servers);

        /// <summary>
        /// Returns only the formula schemes that belong to the given servers.
        /// </summary>
        List<FormulaSchemeDefine> GetAllFormulaSchemeByServer(List<Server> servers);

        /// <summary>
        /// 查询最大的sequence的值
        /// </summary>
        /// <returns></returns>
        int QueryFormulaMaxSequenceValue();

        /// <summary>
        /// 查询表单绑定的脚本
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        FormulaScriptDefine GetFormulaScriptDefine(int taskId);

        /// <summary>
        /// 保存脚本
        /// </summary>
        /// <param name="formulaScriptDefine"></param>
        /// <returns></returns>
        bool InsertFormulaEcriptDefine(FormulaScriptDefine formulaScriptDefine);

        /// <summary>
        /// 批量保存脚本
        /// </summary>
        /// <param name="formulaScriptDefines"></param>
        /// <returns></returns>
        bool InsertFormulaEcriptDefines(List<FormulaScriptDefine> formulaScriptDefines);

        /// <summary>
        /// 删除脚本
        /// </summary>
        /// <param name="formulaScriptDefine"></param>
        /// <returns></returns>
        bool DeleteFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine);

        /// <summary>
        /// 根据任务Id删除相关脚本
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        bool DeleteFormulaScriptDefineByTaskId(int taskId);

        /// <summary>
        /// 更新脚本
        /// </summary>
        /// <param name="formulaScriptDefine"></param>
        /// <returns></returns>
        bool UpdateFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine);

        /// <summary>
        /// Returns all stored scripts. A single task's script comes from GetFormulaScriptDefine.
        /// </summary>
        List<FormulaScriptDefine> GetAllFormulaScriptDefines();

        /// <summary>
        /// Creates a new instance in memory. Nothing is stored until InsertFormulaEcriptDefine is
        /// called.
        /// </summary>
        FormulaScriptDefine CreateFormulaScriptDefine();


    }
}
