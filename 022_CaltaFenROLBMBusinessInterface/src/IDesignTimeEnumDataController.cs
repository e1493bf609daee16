using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 业务数据类型控制接口类
    /// </summary>
    public interface IDesignTimeEnumDataController
    {
        /// <summary>
        /// 获取指定手机表的数据对象实现类
        /// </summary>
        /// <param name="tableId">数据表ID</param>
        /// <returns>提取出来的规则数据</returns>
        EnumClass GetEnumDataByTable(int tableId);

        /// <summary>
        /// 获取指定实体视图数据对象实现类
        /// </summary>
        /// <param name="entityViewId">实体视图ID</param>
        /// <returns>提取出来的规则数据</returns>
        EnumClass GetEnumDataByEntityView(int entityViewId);

        /// <summary>
        /// 获取指定ID集合中的数据对象实现类
        /// </summary>
        /// <param name="tableIds">数据表ID列表</param>
        /// <returns>提取出来的规则数据</returns>
        List<EnumClass> GetEnumDatasByTable(List<int> tableIds);

        /// <summary>
        /// 获取指定ID集合中的数据对象实现类
        /// </summary>
        /// <param name="entityViewIds">实体视图ID列表</param>
        /// <returns>提取出来的规则数据</returns>
        List<EnumClass> GetEnumDatasByEntityView(List<int> entityViewIds);

        /// <summary>
        /// 保存对象数据类
        /// </summary>
        /// <param name="ec">对象数据类</param>
        /// <returns>true 成功 false 失败</returns>
        bool SaveEnumData(EnumClass ec);

        /// <summary>
        /// 批处理数据
        /// </summary>
        /// <param name="ecs">对象数据类列表</param>
        /// <returns>true 成功 false 失败</returns>
        bool SaveEnumDatas(List<EnumClass> ecs);

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="ec"></param>
        void InsertEnumData(EnumClass ec);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="ec"></param>
        void UpdateEnumData(EnumClass ec);

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="ec"></param>
        /// <param name="cascadeDeletion"></param>
        void DeleteEnumData(EnumClass ec, bool cascadeDeletion);

        /// <summary>
        /// 公式验证
        /// </summary>
        /// <param name="exprType">表达式类型</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="formId">表单ID</param>
        /// <param name="mainExpression">主表达式</param>
        /// <param name="subExpression">子表达式</param>
        /// <returns></returns>
        string SyntaxCheck(CheckExprType exprType, int taskId, int formId, string mainExpression, string subExpression);

        /// <summary>
        /// 公式验证
        /// </summary>
        /// <param name="exprs"></param>
        /// <param name="taskId"></param>
        /// <param name="formId"></param>
        /// <param name="mainExpres"></param>
        /// <param name="subExpres"></param>
        /// <returns></returns>
        List<string> FormulasSyntaxCheck(List<CheckExprType> exprs, int taskId, int formId, List<string> mainExpres, List<string> subExpres);

        /// <summary>
        /// 取数公式验证
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="expression">公式表达式</param>
        /// <param name="analTaskId">导向任务ID</param>
        /// <returns></returns>
        string CheckAnalFetchSyntax(int formId, string expression, int analTaskId);

        /// <summary>
        /// 过滤公式验证
        /// </summary>
        /// <param name="formId">表单Id</param>
        /// <param name="expression">表达式</param>
        /// <param name="analTaskId">导向任务ID</param>
        /// <returns></returns>
        string CheckAnalFilterSyntax(int formId, string expression, int analTaskId);

        /// <summary>
        /// EFDC公式计算
        /// </summary>
        /// <param name="expression">公式内容</param>
        /// <param name="defaultTaskId">默认TASK_ID</param>
        /// <param name="defaultFormName">默认表单名称</param>
        /// <param name="formulaFlag">公式标记FlagA、FlagT、FlagS、FlagU</param>
        /// <returns></returns>
        string ValidateEFDCFormula(string expression, int defaultTaskId, string defaultFormName, string formulaFlag);

        /// <summary>
        /// 批量方式计算EFDC公式
        /// </summary>
        /// <param name="expressions"></param>
        /// <param name="defaultTaskId"></param>
        /// <param name="defaultFormCode"></param>
        /// <param name="formulaFlags"></param>
        /// <returns></returns>
        List<string> ValidateEFDCFormulas(List<string> expressions, int defaultTaskId, string defaultFormCode, List<string> formulaFlags);

        /// <summary>
        /// 获取引用集合检索
        /// </summary>
        /// <param name="fieldDefines">字段信息</param>
        /// <param name="miniMode">迷你模式，不包含对象信息</param>
        /// <param name="checkEntity">匹配实体校验</param>
        /// <returns>检索引用列表</returns>
        List<FieldRefrenceInfo> GetFieldRefrenceInfo(List<FieldDefine> fieldDefines, bool miniMode, RefrenceEntity checkEntity);
    }
}
