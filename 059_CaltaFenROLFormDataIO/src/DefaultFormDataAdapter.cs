namespace CaltaFen.ROL.FormDataIO
{
	/// <summary>
	/// 默认的FormData适配器
	/// </summary>
	public class DefaultFormDataAdapter : IFormDataAdapter
	{
		/// <summary>
		/// One shared adapter instance; the parameterless Export and Import constructors use it.
		/// </summary>
		static DefaultFormDataAdapter __Instance = new DefaultFormDataAdapter();

		/// <summary>
		/// 实例
		/// </summary>
		public static DefaultFormDataAdapter Instance
		{
			get
			{
				return __Instance;
			}
		}

		/// <summary>
		/// 附加数据的字段数
		/// </summary>
		public int FunctionFieldsCount
		{
			get
			{
				// Rows start with two function fields: index 0 is the key and index 1 is the row
				// state. Text and Excel readers slice rows by this count.
				return 2;//主键|数据状态
			}
		}

		/// <summary>
		/// 将对象存为字符串
		/// </summary>
		/// <param name="fieldName">字段名字</param>
		/// <param name="data">对象</param>
		/// <returns>字符串</returns>
		public string ObjectToString(string fieldName, object data)
		{
			if (data != null)
				return data.ToString();
			else
				return null;
		}

		/// <summary>
		/// 将字符串转换为对象
		/// </summary>
		/// <typeparam name="TType">对象类型</typeparam>
		/// <param name="fieldName">字段名称</param>
		/// <param name="data">数据</param>
		/// <returns>对象</returns>
		public TType StringToObject<TType>(string fieldName, string data)
		{
			// Only string targets come back with a value. Any other TType gets a null cast, so a
			// value type would throw here.
			if (typeof(TType) == typeof(string))
				return (TType)(object)data;
			else
				return (TType)(object)null;
		}

		/// <summary>
		/// 从数据行(IFormDataRow)中取得主键
		/// </summary>
		/// <param name="dataRow">数据行</param>
		/// <returns>主键</returns>
		public string GetKey(IFormDataRow dataRow)
		{
			// Throws if the row has no function data or a null key.
			return dataRow.FunctionDatas[0].ToString();
		}

		/// <summary>
		/// 取得行的状态
		/// </summary>
		/// <param name="dataRow">数据行</param>
		/// <returns>行状态</returns>
		public FormRowState GetRowState(IFormDataRow dataRow)
		{
			// The state cell must hold an enum name or a numeric value of FormRowState, or
			// Enum.Parse throws.
			return (FormRowState)System.Enum.Parse(typeof(FormRowState), dataRow.FunctionDatas[1].ToString());
		}
	}
}
