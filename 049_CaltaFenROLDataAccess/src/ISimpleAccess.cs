/*
 * Contract for reading and writing values on the single data row that RowLocator picks.
 * Expressions are built, evaluated or judged as conditions for a task, optionally with extra
 * DynamicDataFinder sources. Fields and data links are read and written either as AbstractData and
 * objects or as strings. Lookups go from a key field or data link to another field or to an entity
 * view caption. ChangeBizDataKey takes a key field's change from an old to a new value within a
 * data area.
 */
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 简单数据访问：在RowLocator指定的行上计算表达式、读写字段和数据链接的值
    /// </summary>
    public interface ISimpleAccess : IDataAssist
    {
        /// <summary>
        /// 定位数据行的主键值
        /// </summary>
        NameValueSet RowLocator { get; set; }

        /// <summary>
        /// Only this overload makes the finders optional, defaulting to null; BuildExpression and
        /// JudgeCondition require them to be passed.
        /// </summary>
        AbstractData Evaluate(int taskId, string expression, IEnumerable<DynamicDataFinder> externalDataFinders = null);

        Expression BuildExpression(int taskId, string expression, IEnumerable<DynamicDataFinder> externalDataFinders);

        AbstractData Evaluate(Expression exprNode);

        bool JudgeCondition(int taskId, string condition, IEnumerable<DynamicDataFinder> externalDataFinders);

        AbstractData GetValue(FieldDefine fieldDefine);

        AbstractData GetValue(DataLinkDefine dataLink);

        void SetValue(FieldDefine fieldDefine, object value);

        void SetValue(DataLinkDefine dataLink, object value);

        string GetAsString(FieldDefine fieldDefine);

        string GetAsString(DataLinkDefine dataLink);

        void SetAsString(FieldDefine fieldDefine, string value);

        void SetAsString(DataLinkDefine dataLink, string value);

        AbstractData GetLookupValue(FieldDefine keyFieldDefine, FieldDefine valueFieldDefine);

        AbstractData GetLookupAsString(DataLinkDefine dataLink, FieldDefine valueFieldDefine);

        AbstractData GetLookupCaption(DataLinkDefine keyDataLink, int entityViewID);

        void ChangeBizDataKey(string dataAreaCode, bool isDesignTimeData, INameValueProvider restrictingKeys, FieldDefine valueChangedField, object oldValue, object newValue);
    }
}
