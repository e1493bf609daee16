/*
 * Sets the base for change tracers. Subclasses are told of row inserts and deletes, field edits
 * before and after a change, formula-driven changes and data commits, and they persist their work
 * in Save. Each tracer has a version condition, which starts as a fresh empty instance, and an
 * on/off flag, which starts enabled.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;

namespace CaltaFen.ROL.BLL
{
    public abstract class AbsDataChangeTracer : IDataChangeTracer
    {
        public DataMultVerCondition Condition
        {
            get { return _condition; }
            set { _condition = value; }
        }

        public bool IsTracer
        {
            get { return _isTracer; }
            set { _isTracer = value; }
        }

        private DataMultVerCondition _condition = new CaltaFen.ROL.BLL.DataMultVerCondition();

        private bool _isTracer = true;   //是否启动跟踪器

        public abstract void OnRecordInsert(IDataTable dataTable, IDataRow dataRow);

        public abstract void OnRecordDelete(IDataTable dataTable, IDataRow dataRow);

        /// <summary>
        /// This method gets the incoming value and AfterFieldModify gets the previous one, so
        /// together they show a subclass both sides of an edit.
        /// </summary>
        public abstract void BeforeFieldModify(IDataTable dataTable, IDataRow dataRow, int fieldIndex, object newValue);

        public abstract void AfterFieldModify(IDataTable dataTable, IDataRow dataRow, int fieldIndex, object oldValue);
        public abstract void OnFormulaModify(INameValueProvider masterKeys, com.miletra.expression.common.INameValueProvider rowKeys, DataLinkDefine dataLink, FieldDefine fieldDefine, object newValue);
        public abstract void OnDataCommit();

        public abstract void Save();
    }
}
