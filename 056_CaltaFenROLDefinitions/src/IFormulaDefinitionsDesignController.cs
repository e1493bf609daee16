using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 公式定义服务提供接口
    /// </summary>
    public interface IFormulaDefinitionsDesignController
    {
        #region 方案定义相关的方法
        /// <summary>
        /// 公式方案
        /// </summary>
        FormulaSchemeDefine CreateFormulaSchemeDefine();
        /// <summary>
        /// 增加运算公式方案
        /// </summary>
        /// <param name="formulaDefine">添加的运算公式方案</param>
        /// <returns>公式方案ID</returns>
        int InsertFormulaSchemeDefine(FormulaSchemeDefine formulaSchemeDefine);
        /// <summary>
        /// 修改运算公式方案
        /// </summary>
        /// <param name="formulaDefine">待修改运算公式方案</param>
        void UpdateFormulaSchemeDefine(FormulaSchemeDefine formulaSchemeDefine);
        /// <summary>
        /// 删除运算公式方案
        /// </summary>
        /// <param name="formulaSchemeID">运算公式方案ID</param>
        void DeleteFormulaSchemeDefine(int formulaSchemeID);
        /// <summary>
        /// 交换两个公式方案顺序
        /// </summary>
        /// <param name="orinFormulaSchemeID">原始方案</param>
        /// <param name="targetFormulaSchemeID">目标方案</param>
        void ExchangeFormulaSchemeOrder(int orinFormulaSchemeID, int targetFormulaSchemeID);
        /// <summary>
        /// 查询指定公式方案
        /// </summary>
        /// <param name="formulaSchemeID">公式方案ID</param>
        /// <returns>指定公式方案</returns>
        FormulaSchemeDefine QueryFormulaSchemeDefine(int formulaSchemeID);
        /// <summary>
        /// 查询指定任务下公式方案
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns>指定任务下公式方案</returns>
        List<FormulaSchemeDefine> GetAllFormulaSchemeDefines(int taskID);               
        #endregion
        #region 公式定义相关
        /// <summary>
        /// 创建公式定义
        /// </summary>
        /// <returns>创建好的公式定义实例</returns>
        FormulaDefine CreateFormulaDefine();

        /// <summary>
        /// 添加运算公式
        /// </summary>
        /// <param name="formulaDefine">添加的运算公式</param>
        /// <returns></returns>
        int InsertFormulaDefine(FormulaDefine formulaDefine);
        /// <summary>
        /// 修改运算公式
        /// </summary>
        /// <param name="formulaDefine">待修改运算公式</param>
        void UpdateFormulaDefine(FormulaDefine formulaDefine);
        /// <summary>
        /// 删除运算公式
        /// </summary>
        /// <param name="formulaID">运算公式ID</param>
        void DeleteFormulaDefine(int formulaID);
        /// <summary>
        /// 交换两个公式的顺序
        /// </summary>
        /// <param name="orinFormulaID">原公式ID</param>
        /// <param name="targetFormulaID">目标公式ID</param>
        void ExchangeFormulaOrder(int orinFormulaID, int targetFormulaID);
        /// <summary>
        /// 查询指定公式
        /// </summary>
        /// <param name="formulaID">公式ID</param>
        /// <returns>满足指定ID的公式</returns>
        FormulaDefine QueryFormulaDefine(int formulaID);

        /// <summary>
        /// 查询方案里的公式
        /// </summary>
        /// <param name="formulaDefineCode">公式代码</param>
        /// <param name="schemeID">公式方案</param>
        /// <returns>满足条件的公式定义</returns>
        FormulaDefine FindFormulaDefineInScheme(string formulaDefineCode, int schemeID);
        /// <summary>
        /// 查询所有方案里的公式
        /// </summary>
        /// <param name="formulaDefineCode">公式代码</param>
        /// <returns>查询结果集合</returns>
        List<FormulaDefine> FindFormulaDefine(string formulaDefineCode);
        /// <summary>
        /// 获取方案内所有公式
        /// </summary>
        /// <param name="formulaSchemeID">公式方案ID</param>
        /// <returns>方案内所有公式集合</returns>
        List<FormulaDefine> GetAllFormulasInScheme(int formulaSchemeID);
        /// <summary>
        /// 获取一个指定方案内由同一个表单定义的公式集合
        /// </summary>
        /// <param name="formulaSchemeID"></param>
        /// <param name="formID"></param>
        /// <returns></returns>
        List<FormulaDefine> GetAllFormulasInForm(int formulaSchemeID, int formID);
        /// <summary>
        /// 添加运算公式
        /// </summary>
        /// <param name="formulaDefines">添加的运算公式</param>
        /// <returns></returns>
        List<int> InsertFormulaDefines(FormulaDefine[] formulaDefines);
        /// <summary>
        /// 修改运算公式
        /// </summary>
        /// <param name="formulaDefines">待修改运算公式</param>
        void UpdateFormulaDefines(FormulaDefine[] formulaDefines);
        /// <summary>
        /// 删除运算公式
        /// </summary>
        /// <param name="formulaID"></param>
        void DeleteFormulaDefines(int[] formulaIds);
        /// <summary>
        /// 创建公式定义
        /// </summary>
        /// <returns>创建好的公式定义实例</returns>
        List<FormulaDefine> CreateFormulaDefines(int count);
        /// <summary>
        /// 查询方案里的公式
        /// </summary>
        /// <param name="formulaDefineCode">公式代码</param>
        /// <param name="schemeID">公式方案</param>
        /// <returns>满足条件的公式定义</returns>
        List<FormulaDefine> FindFormulaDefinesInScheme(string[] formulaDefineCodes, int schemeID);
        /// <summary>
        /// Batch form of GetAllFormulasInForm over several forms in one scheme.
        /// </summary>
        List<FormulaDefine> GetAllFormulasInForms(int formulaSchemeID, int[] formIDs);
        #endregion

        #region 删除相关

        /// <summary>
        /// 删除定义表单相关的公式
        /// </summary>
        /// <param name="formId">表单ID</param>
        void DeleteFormulaDefinesByForm(int formId);

        /// <summary>
        /// 删除定义表单相关的公式
        /// </summary>
        /// <param name="formId">表单ID</param>
        void DeleteFormulaDefinesByFormInScheme(int formulaSchemeID, int formId);

        /// <summary>
        /// 删除定义表单相关的公式
        /// </summary>
        /// <param name="formId">表单ID</param>
        void DeleteFormulaDefinesByScheme(int formulaSchemeID);

        /// <summary>
        /// 次方法用于手机台账方案
        /// </summary>
        /// <param name="taskId"></param>
        void DeleteFormulaDefinesByTask(int taskId);
        #endregion

        #region 其他
        /// <summary>
        /// 获取所有公式
        /// </summary>
        /// <returns></returns>
        List<FormulaDefine> GetAllFormulas();

        /// <summary>
        /// 获取所有公式方案
        /// </summary>
        /// <returns></returns>
        List<FormulaSchemeDefine> GetAllFormulaSchemes();

        #endregion

        #region 辅助方法
        /// <summary>
        /// 获得所有的脚本
        /// </summary>
        /// <returns></returns>
        List<FormulaScriptDefine> GetAllFormulaScriptDefines();

        /// <summary>
        /// 获取表单绑定的脚本
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        FormulaScriptDefine GetFormulaScriptDefineByTaskId(int taskId);

        /// <summary>
        /// 插入脚本
        /// </summary>
        /// <param name="formulaScriptDefine"></param>
        /// <returns></returns>
        bool InsertFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine);

        /// <summary>
        /// 根据任务ID删除脚本
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        bool DeleteFormulaScriptDefineByTaskId(int taskId);

        /// <summary>
        /// 修改脚本
        /// </summary>
        /// <param name="formulaScriptDefine"></param>
        /// <returns></returns>
        bool UpdateFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine);

        /// <summary>
        /// 检查脚本
        /// </summary>
        /// <param name="script"></param>
        /// <returns></returns>
        List<System.CodeDom.Compiler.CompilerError> CheckScript(int taskId, string script);

        /// <summary>
        /// 执行脚本
        /// </summary>
        /// <param name="formulaScriptDefine"></param>
        ReturnObject SynchronousScript(FormulaScriptDefine formulaScriptDefine);

        #endregion

        /// <summary>
        /// Creates a script definition instance. It must still be stored with
        /// InsertFormulaScriptDefine.
        /// </summary>
        FormulaScriptDefine CreateFormulaScriptDefine();
    }
}
