/*
 * Holds one named, typed column of values for a bulk database operation. The name and type are
 * fixed at construction, while the value array is checked to be one-dimensional and may be swapped
 * later with SetParameterValues. Equality and hashing use only the name, so two parameters with
 * the same name count as the same one in sets and lookups.
 */
using System;
using System.Data;

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 批量数据参数对象类。批量数据的每个参数名称需要唯一。
    /// </summary>
    public sealed class BulkValuesParameter
    {
        readonly string _parameterName;
        readonly DbType _type;
        /// <summary>
        /// Not readonly because SetParameterValues may replace it.
        /// </summary>
        Array _parameterValues;

        /// <summary>
        /// 批量数据参数对象构造函数。
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="dbType">参数类型</param>
        /// <param name="parameterValues">参数值</param>
        /// <exception cref="ArgumentException">参数类型出现错误，见异常描述。参数名为空或空字符串；批量参数数组不是一维数组</exception>
        public BulkValuesParameter(string parameterName, DbType dbType, Array parameterValues)
        {
            if (string.IsNullOrEmpty(parameterName))
                throw new ArgumentException("参数名称为空引用或空字符串", "parameterName");
            // A null array is accepted; only a non-null array with more than one dimension is
            // rejected.
            if ((parameterValues != null) && (parameterValues.Rank != 1))
                throw new ArgumentException("所分配的数组不是一维数组", "parameterValues");

            _parameterName = parameterName;
            _type = dbType;
            _parameterValues = parameterValues;
        }

        /// <summary>
        /// 参数名称。
        /// </summary>
        public string ParameterName
        {
            get { return _parameterName; }
        }

        /// <summary>
        /// 参数类型。
        /// </summary>
        public DbType DbType
        {
            get { return _type; }
        }
        
        /// <summary>
        /// 参数数组值。
        /// </summary>
        public Array ParameterValues
        {
            get { return _parameterValues; }
        }
        
        /// <summary>
        /// 创建该对象后，可重新给对象参数值分配新的参数值。
        /// </summary>
        /// <param name="parameterValues"></param>
        /// <exception cref="PropertyValueException">参数数组不是一个维度的，抛出该异常</exception>
        public void SetParameterValues(Array parameterValues)
        {
            // Same rule as the constructor, but the failure is reported as PropertyValueException
            // instead of ArgumentException.
            if (parameterValues != null && parameterValues.Rank > 1)
                throw new PropertyValueException("所分配的数组不是一维数组", "ParameterValues");
            _parameterValues = parameterValues;
        }

        public override bool Equals(object obj)
        {
            if (obj == this) return true;
            BulkValuesParameter param = obj as BulkValuesParameter;
            if (param == null) return false;
            // Name comparison is ordinal and case-sensitive, so "Id" and "id" are different
            // parameters.
            return String.Equals(_parameterName, param._parameterName);
        }

        public override int GetHashCode()
        {
            // The constructor forbids a null or empty name, so this hash never sees null.
            return _parameterName.GetHashCode();
        }
    }
}
