/*
 * Holds one form row as function values (key and state, read through the adapter) plus data values
 * that are indexed the same way as FieldNames. Key and State come from the adapter. Lookups by
 * field name search FieldNames linearly and read the same index in Datas. ToString joins the
 * function values and then the data values with the column separator, which makes one line of the
 * text export. The adapter, FieldNames, FunctionDatas and Datas must all be set before any of
 * these are used.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FormDataIO
{
    /// <summary>
    /// Form中的数据行
    /// </summary>
    public class FormDataRow : IFormDataRow
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public FormDataRow()
        {
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="_FunctionDatas">功能字段</param>
        /// <param name="_Datas">数据</param>
        /// <param name="_FieldNames">字段名</param>
        /// <param name="_FormDataAdapter">Form数据适配器</param>
        public FormDataRow(object[] _FunctionDatas, object[] _Datas, string[] _FieldNames, IFormDataAdapter _FormDataAdapter)
        {
            FunctionDatas = _FunctionDatas;
            Datas = _Datas;
            FieldNames = _FieldNames;
            DataAdapter = _FormDataAdapter;
        }

        /// <summary>
        /// 字段名字列表
        /// </summary>
        public string[] FieldNames
        {
            get;
            set;
        }

        /// <summary>
        /// 功能字段集(0:id,1:操作状态(0,1,2))
        /// </summary>
        public object[] FunctionDatas
        {
            get;
            set;
        }

        /// <summary>
        /// 数据列
        /// </summary>
        public object[] Datas
        {
            get;
            set;
        }

        /// <summary>
        /// 取得该行的主键
        /// </summary>
        public string Key
        {
            get
            {
                // With the default adapter this is FunctionDatas[0].ToString(), and a null key
                // throws.
                return DataAdapter.GetKey(this);
            }
        }

        /// <summary>
        /// 行状态
        /// </summary>
        public FormRowState State
        {
            get
            {
                // The default adapter parses the text of FunctionDatas[1] as a FormRowState name
                // or number. Unparsable text throws ArgumentException.
                return DataAdapter.GetRowState(this);
            }
        }

        /// <summary>
        /// 检查是否有数据
        /// </summary>
        /// <param name="fieldName">字段名</param>
        /// <returns>是否有数据</returns>
        public bool HasData(string fieldName)
        {
            int idx = IndexOfFieldNames(fieldName);
            if (idx < 0)
            {
                throw new ImportExportException("找不到字段");
            }
            // Only checks that the field's index falls within Datas, not whether the value is null
            // or empty. With 5 field names and 3 values, the fields at index 3 and 4 report false.
            if (idx < Datas.Length)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Form数据适配器
        /// </summary>
        public IFormDataAdapter DataAdapter
        {
            get;
            set;
        }

        /// <summary>
        /// Exact ordinal match that returns the first hit or -1, so with duplicate names only the
        /// first is reachable.
        /// </summary>
        private int IndexOfFieldNames(string fieldName)
        {
            int result = -1;
            for (int i = 0; i < FieldNames.Length; i++)
            {
                if (FieldNames[i] == fieldName)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 取得某个字段的值,
        /// </summary>
        /// <typeparam name="TType">值类型</typeparam>
        /// <param name="fieldName">字段名称</param>
        /// <returns></returns>
        public TType GetValue<TType>(string fieldName)
        {
            int idx = IndexOfFieldNames(fieldName);
            if (idx < 0)
            {
                throw new ImportExportException("找不到字段");
            }
            // Throws IndexOutOfRangeException when Datas is shorter than FieldNames, which
            // text-imported rows can be.
            var data = Datas[idx];
            // Strings go through the adapter, and the default adapter returns the text unchanged.
            // A stored value that is not a string makes the (string) cast throw. Other types are
            // unboxed directly, so the stored object must be exactly TType.
            if (typeof(TType) == typeof(string))
                return DataAdapter.StringToObject<TType>(fieldName, (string)data);
            else
                return (TType)data;
        }

        /// <summary>
        /// 返回字符串
        /// </summary>
        /// <param name="fieldIndex">字段索引</param>
        public string GetAsString(int fieldIndex)
        {
            // Unlike the name-based overload, null becomes an empty string here.
            var data = Datas[fieldIndex];
            if (data != null)
                return data.ToString();
            else
                return string.Empty;
        }
        /// <summary>
        /// 返回字符串
        /// </summary>
        /// <param name="fieldName">字段名称</param>
        public string GetAsString(string fieldName)
        {
            return GetValue<string>(fieldName);
        }

        /// <summary>
        /// 取得功能字段值的字符串形式
        /// </summary>
        /// <param name="index">索引号</param>
        public string GetFunctionValueAsString(int index)
        {
            return FunctionDatas[index].ToString();
        }

        /// <summary>
        /// 重载这个方法用来产成文本行
        /// </summary>
        /// <returns>行字符串</returns>
        public override string ToString()
        {
            // Width is the field count plus the function count. With 3 fields and 2 function
            // fields the line has 5 columns: key, state, then the three values.
            string[] datas = new string[FieldNames.Length + DataAdapter.FunctionFieldsCount];
            int i = 0;
            for (; i < DataAdapter.FunctionFieldsCount; i++)
            {
                datas[i] = GetFunctionValueAsString(i);
            }
            for (; i < FieldNames.Length + DataAdapter.FunctionFieldsCount; i++)
            {
                // i continues from FunctionFieldsCount, so subtracting it gives the data index;
                // with 2 function fields, column 2 reads field 0.
                string fieldName = FieldNames[i - DataAdapter.FunctionFieldsCount];
                var data = GetValue<string>(fieldName);
                datas[i] = data;
            }
            return string.Join(DefaultConst.ColSeperator.ToString(), datas);
        }
    }
}
