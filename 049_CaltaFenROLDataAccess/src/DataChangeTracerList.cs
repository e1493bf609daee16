/*
 * Passes data-change notifications to every registered IDataChangeTracer: row insert and delete,
 * before and after a field is set, a SET FORM formula change, and commit. Each method calls the
 * tracers in list order with its arguments unchanged; an exception from one tracer propagates, and
 * the tracers after it are not called.
 */
using System.Collections.Generic;

using com.miletra.expression.common;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 数据修改精灵列表类
    /// </summary>
    public class DataChangeTracerList : List<IDataChangeTracer>
    {
        /// <summary>
        /// 单位数据插入行时发生
        /// </summary>
        public void OnRecordInsert(IDataTable dataTable, IDataRow dataRow)
        {
            // Count is read once before the loop starts, so a tracer added to the list during a
            // notification is not called in that pass.
            for (int i = 0, j = Count; i < j; i++)
            {
                this[i].OnRecordInsert(dataTable, dataRow);
            }
        }

        /// <summary>
        /// 单位数据删除行时发生
        /// </summary>
        public void OnRecordDelete(IDataTable dataTable, IDataRow dataRow)
        {
            for (int i = 0, j = Count; i < j; i++)
            {
                this[i].OnRecordDelete(dataTable, dataRow);
            }
        }

        /// <summary>
        /// 当字段值在发生修改(Set)之前时发生
        /// </summary>
        public void BeforeFieldModify(IDataTable dataTable, IDataRow dataRow, int fieldIndex, object newValue)
        {
            // Before-modify receives the new value and after-modify receives the old one, so a
            // tracer that handles both sees both sides of a change.
            for (int i = 0, j = Count; i < j; i++)
            {
                this[i].BeforeFieldModify(dataTable, dataRow, fieldIndex, newValue);
            }
        }

        /// <summary>
        /// 当字段值在发生修改(Set)之后时发生
        /// </summary>
        public void AfterFieldModify(IDataTable dataTable, IDataRow dataRow, int fieldIndex, object oldValue)
        {
            for (int i = 0, j = Count; i < j; i++)
            {
                this[i].AfterFieldModify(dataTable, dataRow, fieldIndex, oldValue);
            }
        }

        /// <summary>
        /// 当指标计算公式（SET FORM的公式）被修改后发生
        /// </summary>
        public void OnFormulaModify(INameValueProvider masterKeys, INameValueProvider rowKeys,
            DataLinkDefine dataLink, FieldDefine fieldDefine, object newValue)
        {
            for (int i = 0, j = Count; i < j; i++)
            {
                this[i].OnFormulaModify(masterKeys, rowKeys, dataLink, fieldDefine, newValue);
            }
        }

        /// <summary>
        /// 当数据提交时执行
        /// </summary>
        public void OnDataCommit()
        {
            for (int i = 0, j = Count; i < j; i++)
            {
                this[i].OnDataCommit();
            }
        }
    }
}
