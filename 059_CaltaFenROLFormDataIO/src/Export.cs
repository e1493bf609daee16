/*
 * Collects form rows and turns them into tab-separated text held as bytes. Init fixes the field
 * names, taken from a string array, a fields info object or field definitions, and marks the state
 * as inited. The AppendData overloads wrap values in FormDataRow objects that share the current
 * field names and adapter. Flush writes a header line and then one line per row into memory with
 * Encoding.Default. ToByteArray, ToFile, ToString and Length all read that buffer, so Flush must
 * run after the last append. Init must come before any append, because each row keeps the
 * FieldNames array it was given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.FormDataIO
{
	/// <summary>
	/// 从筹基的Txt文件中导出数据.
	/// </summary>
	public class Export : IExport
	{
		/// <summary>
		/// Encoded output of the latest Flush. It stays null until Flush runs, so Length and ToFile
		/// dereference null before then.
		/// </summary>
		byte[] __DataArray;

		/// <summary>
		/// 构造方法
		/// </summary>
		public Export()
			: this(DefaultFormDataAdapter.Instance)
		{ }

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="adapter">Form数据适配器</param>
		public Export(IFormDataAdapter adapter)
		{
			State = ExportState.NoInited;
			Rows = new List<IFormDataRow>();
			DataAdapter = adapter;
			__DataArray = null;
		}

		/// <summary>
		/// 状态
		/// </summary>
		public ExportState State
		{
			get;
			set;
		}
		/// <summary>
		/// 数据行列表
		/// </summary>
		public List<IFormDataRow> Rows
		{
			get;
			set;
		}

		/// <summary>
		/// 字段名列表
		/// </summary>
		public string[] FieldNames
		{
			get;
			set;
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
		///  按字段列表初始化
		/// </summary>
		/// <param name="fieldNames">字段列表</param>
		public void Init(string[] fieldNames)
		{
			FieldNames = fieldNames;
			State = ExportState.Inited;
		}

		/// <summary>
		///  按字段列表初始化
		/// </summary>
		/// <param name="fieldsInfo">字段列表</param>
		public void Init(IFieldsInfo fieldsInfo)
		{
			// Slots whose field define is null stay null. For example, FieldCount 3 with no define
			// at index 1 gives {code0, null, code2}, and the header then has an empty column
			// there.
			var fields = new string[fieldsInfo.FieldCount];
			for (int i = 0; i < fieldsInfo.FieldCount; i++)
			{
				var fieldDefine = fieldsInfo.GetFieldDefine(i);
				if (fieldDefine != null)
					fields[i] = fieldDefine.Code;
            }
			Init(fields);
        }

		/// <summary>
		///  按字段列表初始化
		/// </summary>
		/// <param name="fields">字段列表</param>
		public void Init(ICollection<FieldDefine> fields)
		{
			var fieldNames = new string[fields.Count];
			for (int i = 0; i < fields.Count; i++)
			{
				// ElementAt follows the collection's enumeration order, and that order becomes the
				// column order of the export.
				fieldNames[i] = fields.ElementAt(i).Code;
			}
			Init(fieldNames);
        }

		/// <summary>
		/// 添加数据
		/// </summary>
		/// <param name="functiondata">功能字段数据</param>
		/// <param name="data">文本型数据(以字段名列表排序)</param>
		public void AppendData(object[] functiondata, object[] data)
		{
			// The row keeps a reference to the current FieldNames array. A later Init assigns a
			// new array, so rows that were added earlier keep their old names.
			var row = new FormDataRow()
			{
				FunctionDatas = functiondata,
				DataAdapter = DataAdapter,
				Datas = data,
				FieldNames = FieldNames
			};
			Rows.Add(row);
		}

		/// <summary>
		///  添加数据
		/// </summary>
		/// <param name="functionDatas">功能字段数据</param>
		/// <param name="dataDic">数据内容字典</param>
		public void AppendData(object[] functionDatas, Dictionary<string, object> dataDic)
		{
			// A field name missing from the dictionary throws KeyNotFoundException. A value that
			// is not a string makes the cast throw, while null passes through.
			var datas = new string[FieldNames.Length];
			for (int i = 0; i < FieldNames.Length; i++)
			{
				var fieldName = FieldNames[i];
				datas[i] = (string)dataDic[fieldName];
			}
			AppendData(functionDatas, datas);
		}

		/// <summary>
		///  添加数据
		/// </summary>
		/// <param name="functiondatas">功能字段数据</param>
		/// <param name="rows">数据源</param>
		public void AppendDatas(IList<object[]> functiondatas, IList<IDataRow> rows)
		{
			// The loop below runs over functiondatas.Count, so rows needs at least that many
			// entries.
			if (rows.Count == 0) return;
			//将可导出的字段名转换成字段定义
			Dictionary<string, FieldDefine> exportFields = null;
			for (int i = 0; i < functiondatas.Count; i++)
			{
				IDataRow defaultGetRow = rows[i];
				// The code-to-definition map is built once from the first row's FieldsInfo, and
				// every later row is read through those same definitions. A duplicate code makes
				// Add throw.
				if (exportFields == null)
				{
					exportFields = new Dictionary<string, FieldDefine>();
					for (int j = 0; j < defaultGetRow.FieldsInfo.FieldCount; j++)
					{
						var fieldDef = defaultGetRow.FieldsInfo.GetFieldDefine(j);
						if (fieldDef != null)
						{
							exportFields.Add(fieldDef.Code, fieldDef);
						}
					}
				}
				var data = new string[FieldNames.Length];
				for (int j = 0; j < FieldNames.Length; j++)
				{
					// A FieldNames entry with no matching code in the first row's fields throws
					// KeyNotFoundException.
					var fieldDef = exportFields[FieldNames[j]];
					data[j] = defaultGetRow.GetAsString(fieldDef);
				}
				AppendData(functiondatas[i], data);
			}
		}

		/// <summary>
		///  根据数据行列表用实体的键数据添加数据
		/// </summary>
		/// <param name="rows">数据行列表</param>
		public void AppendEntityDatas(IList<IDataRow> rows)
		{
			IList<object[]> functiondatas = new List<object[]>();
			foreach (var row in rows)
			{
				// The order entity key, then FormRowState.None, matches the default adapter, which
				// reads the key from index 0 and parses the state from index 1.
				functiondatas.Add(new object[] { row.EntityKeyData, FormRowState.None });
			}
			AppendDatas(functiondatas, rows);
		}

		/// <summary>
		/// 导出为字节数组
		/// </summary>
		/// <returns></returns>
		public byte[] ToByteArray()
		{
			return __DataArray;
		}

		/// <summary>
		/// 导出到文件
		/// </summary>
		/// <param name="path">文件名</param>
		public void ToFile(string path)
		{
			var data = ToByteArray();
			// FileMode.CreateNew throws IOException if the file already exists, so an export never
			// overwrites a file.
			var fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write);
			fs.Write(data, 0, data.Length);
			fs.Flush();
			fs.Close();
		}

		/// <summary>
		/// 字符串输出
		/// </summary>
		/// <returns>返回导出的字符串</returns>
		public override string ToString()
		{
			var byteData = ToByteArray();
			// Flush writes with Encoding.Default, so the bytes are decoded with the same encoding.
			return Encoding.Default.GetString(byteData);
		}

		/// <summary>
		/// 文件写入
		/// </summary>
		public void Flush()
		{
			MemoryStream mem = new MemoryStream();
			TextWriter writer = new StreamWriter(mem, Encoding.Default);
			// The header holds only field names. Each row line starts with the adapter's function
			// values, so data lines have FunctionFieldsCount more columns than the header, which
			// is the layout the text import splits on.
			writer.WriteLine(string.Join(DefaultConst.ColSeperator.ToString(), FieldNames));
			for (int i = 0; i < Rows.Count; i++)
			{
				IFormDataRow row = Rows[i];
				writer.WriteLine(row.ToString());
			}
			// The writer is flushed first so its buffered text reaches the MemoryStream before
			// ToArray copies it.
			writer.Flush();
			__DataArray = mem.ToArray();
			writer.Close();
			State = ExportState.Flushed;
		}

		/// <summary>
		/// 长度
		/// </summary>
		public int Length
		{
			get { return __DataArray.Length; }
		}
    }
}
