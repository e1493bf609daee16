using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 时间定义类型数据控制
    /// </summary>
    public interface IDesignTimeDefinitionsController
    {
        /// <summary>
        /// 获取指定ID的集合
        /// </summary>
        /// <param name="dTableTye">表类型</param>
        /// <param name="count">获取个数</param>
        /// <returns>ID集合</returns>
        int[] GetDefintionsIds(DefinitionTableType dTableTye, int count);

        /// <summary>
        /// 根据指定Id删除相应数据
        /// </summary>
        /// <param name="dTableTye">表枚举</param>
        /// <param name="ids">Id数据</param>
        void DeleteDefinitionsByIds(DefinitionTableType dTableTye, int[] ids);

        /// <summary>
        /// 获取服务端信息
        /// </summary>
        /// <returns></returns>
        ServerInfo GetServerInfo();

        /// <summary>
        /// 获取公式编码列表
        /// </summary>
        /// <param name="FormulaSchemeId">公式方案ID</param>
        /// <param name="ServerCode">公式服务端ID</param>
        /// <param name="FormIndexCode">表单标记编码</param>
        /// <param name="FromNum">序号起始位置</param>
        /// <param name="count">获取记录数</param>
        /// <returns></returns>
        List<string> GetFormulaCodes(int FormulaSchemeId, string ServerCode, string FormIndexCode, int FromNum, int count);

        /// <summary>
        /// 获取系统所有的类型分组（包含描述信息）
        /// </summary>
        /// <returns></returns>
        List<FormulaFunItem> GetAllFormulaFunItems();

        /// <summary>
        /// 获取指定类的公式方法
        /// </summary>
        /// <param name="funType"></param>
        /// <returns></returns>
        List<FormulaFunItem> GetFormulaFunItem(FormulaFunType funType);


        /// <summary>
        /// 获取指定数量UNID
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        List<string> NewStringOrder(int count);

        /// <summary>
        /// 返回指定数量的全局ID
        /// </summary>
        /// <param name="count">获取数量</param>
        /// <returns>自然数ID集合</returns>
        List<long> NewIntOrder(int count);

        /// <summary>
        /// 检索组内任务的主键字段
        /// </summary>
        /// <param name="groupID">组ID</param>
        /// <returns>检索数据集合</returns>
        List<List<FieldDefine>> GetTableEnityKeysInGroup(int groupID);

        /// <summary>
        /// 批量处理定义
        /// </summary>
        /// <param name="datas">序列化流文件</param>
        /// <returns></returns>
        bool BatchMakeDefinition(byte[] datas);

        /// <summary>
        /// 判断是否存在业务表使用当前表单
        /// </summary>
        /// <param name="formId">表单ID</param>
        bool IsExistBizDataByFormId(int formId);

        /// <summary>
        /// 判断是否存在业务表使用当前数据表
        /// </summary>
        /// <param name="tableId">数据表ID</param>
        bool IsExistBizDataByTableId(int tableId);

        /// <summary>
        /// 判断是否存在业务表使用当前数据项
        /// </summary>
        /// <param name="fieldId">数据项ID</param>
        bool IsExistBizDataByFieldId(int fieldId);
    }
}
