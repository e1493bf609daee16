using System.Collections.Generic;
namespace CaltaFen.ROL.DataTransfer.AscParam
{
    /// <summary>
    /// Internal, so only this assembly can supply or consume Asi parameters.
    /// </summary>
    internal interface IAscParam
    {


        /// <summary>
        /// Returns the task settings that the table and code lookups below belong to.
        /// </summary>
        AsiTaskConfig GetTaskConfig();

        /// <summary>
        /// 获取所有指标表
        /// </summary>
        /// <returns></returns>
        IEnumerable<AsiTable> GetAllTables();

        /// <summary>
        /// 使用分目代码模型
        /// </summary>
        /// <returns></returns>
        string GetFmdmCode();

        /// <summary>
        /// 获取全部表名，加上fmdm前缀
        /// </summary>
        /// <returns></returns>
        string[] GetAllTablesNameWithFmdm();

        /// <summary>
        /// 获取所有机构类型
        /// </summary>
        /// <returns></returns>
        AsiCodes GetCodes();

        /// <summary>
        /// 取出所有分目代码值
        /// </summary>
        /// <returns></returns>
        IEnumerable<AsiCode> GetAllFmdmCodes();

        /// <summary>
        /// 根据机构类型代码取出对应的枚举对象
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        AsiEnum GetEnumByCode(string code);

        /// <summary>
        /// 取出一个指标表中的全部字段（包括备用字段），不包括主键字段
        /// </summary>
        /// <param name="tableCode">指标表编码</param>
        /// <returns></returns>
        IEnumerable<AsiField> GetAllFieldByTable(string tableCode);

        /// <summary>
        /// 尝试查询AscField对象
        /// </summary>
        /// <param name="tableCode"></param>
        /// <param name="fieldCode"></param>
        /// <param name="asiField"></param>
        /// <returns></returns>
        bool TryGetAscFieldByTable(string tableCode, string fieldCode, out AsiField asiField);


    }
}
