/*
 * Describes a database table as a set of uniquely named Field objects, with the primary-key fields
 * also kept in a separate list in the order they were added.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess
{
	/// <summary>
	/// 数据库表对象
	/// </summary>
	public class Table
	{
		private readonly Dictionary<string, Field> FieldSearch;

		internal readonly IList<Field> PrimaryFields;

		internal string TableName { get; private set; }

		internal Table(string tableName)
		{
			TableName = tableName;
			FieldSearch = new Dictionary<string, Field>();
			PrimaryFields = new List<Field>();
		}

		public Field GetField(string fieldName)
		{
			Field field;
			if (FieldSearch.TryGetValue(fieldName, out field))
			{
				return field;
			}
			else
			{
                throw new System.ArgumentException(
                    string.Format("不存在【{0}】字段。", fieldName));
			}
		}

		internal void AddField(Field field, bool isPrimary = false)
		{
			// Names are compared with the dictionary's default ordinal comparer, so 'ID' and 'Id'
			// count as different fields; a repeat name throws before anything is stored.
			if (FieldSearch.ContainsKey(field.Name))
			{
				throw new System.ArgumentException(string.Format("已经添加了【{0}】字段。", field.Name));
			}

			FieldSearch.Add(field.Name, field);

			if (isPrimary)
			{
				PrimaryFields.Add(field);
			}
		}
	}
}
