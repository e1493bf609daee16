/*
 * Holds one expression variable whose value is always kept as an AbstractData of the variable's
 * own DataType. Both setters go through VarValue. VarValue turns null or null-valued input into
 * the typed null value and converts everything else with convertTo, so readers never see a value
 * of another type.
 */
using System;
using com.miletra.expression.data;

namespace com.miletra.expression.var
{
    /// <summary>
    /// 表达式变量：名称、类型（DataType）与当前值；值总是按变量的类型保存。
    /// </summary>
    [Serializable]
    public class Variable
    {
        private AbstractData _value;

        public Variable(string varName, int dataType)
            : this(varName, dataType, null, false)
        {
        }

        public Variable(string varName, int dataType, string title, bool isReadOnly)
        {
            VarName = varName;
            DataType = dataType;
            Title = title;
            IsReadOnly = isReadOnly;
            // Starts with the typed null value from AbstractData.getNullValue rather than an unset
            // field.
            _value = AbstractData.getNullValue(dataType);
        }

        public string VarName { get; private set; }

        public int DataType { get; private set; }

        public string Title { get; set; }

        /// <summary>变量的中文标题（同 Title）</summary>
        public string VarTitle
        {
            get { return Title; }
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>显示时所在的分组</summary>
        public string ShowGroup { get; set; }

        /// <summary>当前值（按变量类型转换后保存）</summary>
        public AbstractData VarValue
        {
            get { return _value; }
            set { _value = value == null || value.isNull ? AbstractData.getNullValue(DataType) : value.convertTo(DataType); }
        }

        /// <summary>当前值的对象形式</summary>
        public object Value
        {
            get { return _value.AsObject; }
            // Goes through AbstractData.valueOf and then the VarValue setter, so the same null
            // handling and type conversion apply.
            set { VarValue = AbstractData.valueOf(value); }
        }

        public override string ToString()
        {
            return VarName + "=" + _value.AsString;
        }
    }
}
