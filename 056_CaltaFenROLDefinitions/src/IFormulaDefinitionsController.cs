using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 公式定义服务提供接口
    /// </summary>
    public interface IFormulaDefinitionsController
    {
        #region 方案定义相关的方法
        /// <summary>
        /// 获取所有公式方案
        /// </summary>
        /// <returns></returns>
        ICollection<FormulaSchemeDefine> GetAllFormulaScheme();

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
        ICollection<FormulaSchemeDefine> GetAllFormulaSchemeDefines(int taskID);               
        #endregion

        #region 公式定义相关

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
        FormulaDefine FindFormulaDefine(string formulaDefineCode, int schemeID);

        /// <summary>
        /// 在某个识别码中查找指定编码的公式
        /// </summary>
        /// <param name="formId">识别码</param>
        /// <returns></returns>
        FormulaDefine FindFormulaByCodeInForm(string formulaCode, int formId);

        /// <summary>
        /// 查询所有方案里的公式, 不同方案里可能会有同编码的公式
        /// </summary>
        /// <param name="formulaDefineCode">公式代码</param>
        /// <returns>查询结果集合</returns>
        ICollection<FormulaDefine> FindFormulaDefine(string formulaDefineCode);

        /// <summary>
        /// 获取指定方案内的所有公式
        /// </summary>
        /// <param name="formulaSchemeID">指定方案ID</param>
        /// <returns>指定方案内的所有公式集合</returns>
        ICollection<FormulaDefine> GetAllFormulasInScheme(int formulaSchemeID);

        /// <summary>
        /// 获取指定任务下对应的公式
        /// </summary>
        /// <param name="formulaSchemeID"></param>
        /// <param name="formID"></param>
        /// <returns></returns>
        ICollection<FormulaDefine> GetAllFormulasInForm(int formulaSchemeID, int formID);
        #endregion

        #region 公式定义增删改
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
        /// <param name="formulaDefine">待修改
        /// 运算公式方案</param>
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
        /// 创建运算公式
        /// </summary>
        /// <returns>创建好的
        /// 运算公式实例
        /// </returns> 
        FormulaDefine CreateFormulaDefine();

        /// <summary>
        /// 添加运算公式
        /// </summary>
        /// <param name="formulaDefine">添加的
        /// 运算公式</param>
        /// <returns></returns>
        int InsertFormulaDefine(FormulaDefine formulaDefine);
        /// <summary>
        /// 修改运算公式
        /// </summary>
        /// <param name="formulaDefine">待修改
        /// 运算公式</param>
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
        /// 查询最大的公式SequenceId
        /// </summary>
        /// <returns></returns>
        int QueryFormulaMaxSequenceValue();
        #endregion

        #region 脚本定义相关

        /// <summary>
        /// 取到所有脚本
        /// </summary>
        /// <returns></returns>
        List<FormulaScriptDefine> GetAllFormulaScriptDefines();

        /// <summary>
        /// 获取表单绑定的脚本
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        FormulaScriptDefine GetFormulaScriptDefineByTaskId(int taskId);

        /// <summary>
        /// 获取表单绑定的脚本
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        bool InsertFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine);

        /// <summary>
        /// 更新脚本
        /// </summary>
        /// <param name="formulaScriptDefine"></param>
        /// <returns></returns>
        bool UpdateFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine);

        /// <summary>
        /// 执行脚本
        /// </summary>
        /// <param name="formulaScriptDefine"></param>
        /// <returns></returns>
        int SynchronousScript(FormulaScriptDefine formulaScriptDefine);

        #endregion
    }
}
