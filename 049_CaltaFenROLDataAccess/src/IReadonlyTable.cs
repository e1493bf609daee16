using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.executors;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Versions;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 只读的数据表：查询结果的行、字段信息、主键及在表上计算表达式的回调接口
    /// </summary>
    public interface IReadonlyTable : System.IDisposable
    {
        /// <summary>
        /// 数据域代码
        /// </summary>
        string DataAreaCode { get; }

        /// <summary>
        /// 数据表的字段信息
        /// </summary>
        IFieldsInfo FieldsInfo { get; }

        /// <summary>
        /// 缺省的任务ID
        /// </summary>
        int DefaultTaskId { get; set; }

        /// <summary>
        /// 主键值
        /// </summary>
        INameValueProvider MasterKeys { get; }

        /// <summary>
        /// 主键维度
        /// </summary>
        DimensionSet MasterDimensions { get; }

        /// <summary>
        /// 行维度
        /// </summary>
        DimensionSet RowDimensions { get; }

        /// <summary>
        /// 查询的版本日期（终止）
        /// </summary>
        DateTime QueryVersionDate { get; }

        /// <summary>
        /// 查询的版本日期（起始）
        /// </summary>
        DateTime QueryVersionStartDate { get; }

        /// <summary>
        /// 单一排序条件列的Index，没有则为-1
        /// </summary>
        int SingleOrderByFieldIndex { get; }

        /// <summary>
        /// 页数
        /// </summary>
        int PageCount { get; }

        /// <summary>
        /// 不分页时的总行数
        /// </summary>
        int TotalCount { get; }

        /// <summary>
        /// 当前页的行数
        /// </summary>
        int Count { get; }

        IDataRow this[int index] { get; }

        /// <summary>
        /// 按行主键查找行，找不到则返回null
        /// </summary>
        IDataRow FindRow(DimValueSet rowKeys);

        IDataRow FindRow(string rowKeyData);

        /// <summary>
        /// 按BuildExtraSearch指定的列的值查找行
        /// </summary>
        void BuildExtraSearch(int fieldIndex);

        IDataRow ExtraSearch(string fieldAsStringValue);

        IDataRow FindByRowRecID(object rowRecID);

        /// <summary>
        /// 解析一个在本表上计算的表达式
        /// </summary>
        Expression BuildExpression(string expression);

        /// <summary>
        /// 版本集合
        /// </summary>
        VersionCollection Versions { get; }

        /// <summary>
        /// 获取满足条件的行
        /// </summary>
        IList<IDataRow> GetMatchRows(String condition);
    }
}
