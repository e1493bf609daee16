/*
 * Converts between system field types, DbType values and integer expression types through three
 * lookup tables built once in the static constructor. Forward lookups index by the field type cast
 * to byte, and reverse lookups index by the expression type. Sentinel values (DbType.Object, 127
 * and field type 0) mark unmapped slots, and the conversion methods turn these into DataTypeError.
 * The class also exposes MaxDecimalValues, a table of decimal limits whose first twenty entries
 * are the literal powers of ten, for example index 3 holding 1000m.
 */
using System;
using System.Data;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl
{
	/// <summary>
	/// 实现字段类型与数据库类型，公式类型的相互转换
	/// </summary>
	public static class ROLConvert
	{
		#region Fields
		/// <summary>
		/// The field-type tables have 20 slots, so every mapped field type must cast to a byte
		/// below 20; the reverse table covers expression types 0 to 127.
		/// </summary>
		private static readonly int[] FieldType2ExprType;
		private static readonly DbType[] FieldType2DbType;
		private static readonly FieldType[] ExprType2FieldType;

		/// <summary>
		/// 十进制20位最大值
		/// </summary>
		private static readonly decimal MaxDec_20 = new decimal(1661992960, 1808227885, 5, false, 0);
		/// <summary>
		/// 十进制21位最大值
		/// </summary>
		private static readonly decimal MaxDec_21 = new decimal(-559939584, 902409669, 54, false, 0);
		/// <summary>
		/// 十进制22位最大值
		/// </summary>
		private static readonly decimal MaxDec_22 = new decimal(-1304428544, 434162106, 542, false, 0);
		/// <summary>
		/// 十进制23位最大值
		/// </summary>
		private static readonly decimal MaxDec_23 = new decimal(-159383552, 46653770, 5421, false, 0);
		/// <summary>
		/// 十进制24位最大值
		/// </summary>
		private static readonly decimal MaxDec_24 = new decimal(-1593835520, 466537709, 54210, false, 0);
		/// <summary>
		/// 十进制25位最大值
		/// </summary>
		private static readonly decimal MaxDec_25 = new decimal(1241513984, 370409800, 542101, false, 0);
		/// <summary>
		/// 十进制26位最大值
		/// </summary>
		private static readonly decimal MaxDec_26 = new decimal(-469762048, -590869294, 5421010, false, 0);
		/// <summary>
		/// 十进制27位最大值
		/// </summary>
		private static readonly decimal MaxDec_27 = new decimal(-402653184, -1613725636, 54210108, false, 0);
		/// <summary>
		/// 十进制28位最大值
		/// </summary>
		private static readonly decimal MaxDec_28 = new decimal(268435456, 1042612833, 542101086, false, 0);

		//小数位数与十进制最大值对应
		public static readonly decimal[] MaxDecimalValues = {
			1m,
			10m, 
			100m, 
			1000m, 
			10000m, 
			100000m, 
			1000000m, 
			10000000m, 
			100000000m,
			1000000000m, 
			10000000000m, 
			100000000000m, 
			1000000000000m, 
			10000000000000m, 
			100000000000000m, 
			1000000000000000m,
			10000000000000000m, 
			100000000000000000m, 
			1000000000000000000m, 
			10000000000000000000m, 
			MaxDec_20, 
			MaxDec_21, 
			MaxDec_22, 
			MaxDec_23, 
			MaxDec_24, 
			MaxDec_25, 
			MaxDec_26,
			MaxDec_27, 
			MaxDec_28
		};
		#endregion

		/// <summary>
		/// Runs once before first use: every slot is first set to its sentinel, then each FieldType
		/// enum value fills its slots; enum values the switch does not handle keep their sentinels
		/// and fail conversion.
		/// </summary>
		static ROLConvert()
		{
			//初始化默认SqlDbType
			FieldType2ExprType = new int[20];
			FieldType2DbType = new DbType[20];
			ExprType2FieldType = new FieldType[128];
			for (int i = 0; i < ExprType2FieldType.Length; i++)
			{
				// Field type 0 doubles as the unmapped marker that ToFieldType checks.
				ExprType2FieldType[i] = (FieldType)0;
			}
			for (int i = 0; i < FieldType2DbType.Length; i++)
			{
				FieldType2DbType[i] = DbType.Object;
			}
			for (int i = 0; i < FieldType2ExprType.Length; i++)
			{
				// 127 is the no-expression-type marker that ToExprssionType rejects.
				FieldType2ExprType[i] = 127;
			}
			foreach (FieldType fieldType in Enum.GetValues(typeof(FieldType)))
			{
				switch (fieldType)
				{
					case FieldType.FIELDTYPE_FLOAT:
						{
							ExprType2FieldType[1] = fieldType;

							FieldType2DbType[(byte)fieldType] = DbType.Double;
							FieldType2ExprType[(byte)fieldType] = 1;
							break;
						}
					case FieldType.FIELDTYPE_STRING:
						{
							ExprType2FieldType[2] = fieldType;

							FieldType2DbType[(byte)fieldType] = DbType.String;
							FieldType2ExprType[(byte)fieldType] = 2;
							break;
						}
					case FieldType.FIELDTYPE_INTEGER:
						{
							ExprType2FieldType[3] = fieldType;

							FieldType2DbType[(byte)fieldType] = DbType.Int32;
							FieldType2ExprType[(byte)fieldType] = 3;
							break;
						}
					case FieldType.FIELDTYPE_LOGIC:
						{
							ExprType2FieldType[4] = fieldType;

							FieldType2DbType[(byte)fieldType] = DbType.Byte;
							FieldType2ExprType[(byte)fieldType] = 4;
							break;
						}
					case FieldType.FIELDTYPE_DATE:
						{
							ExprType2FieldType[5] = fieldType;

							FieldType2DbType[(byte)fieldType] = DbType.Date;
							FieldType2ExprType[(byte)fieldType] = 5;
							break;
						}
					case FieldType.FIELDTYPE_DATETIME:
						{
							ExprType2FieldType[6] = fieldType;

							FieldType2DbType[(byte)fieldType] = DbType.DateTime;
							FieldType2ExprType[(byte)fieldType] = 6;
							break;
						}
					case FieldType.FIELDTYPE_PICTURE:
						{
							// Slots 32 and 33 both map back to FIELDTYPE_PICTURE, so a reverse
							// lookup of expression type 32 yields PICTURE.
							ExprType2FieldType[32] = FieldType.FIELDTYPE_PICTURE;
							ExprType2FieldType[33] = fieldType;

							FieldType2DbType[(byte)fieldType] = DbType.Guid;
							FieldType2ExprType[(byte)fieldType] = 32;
							break;
						}
					case FieldType.FIELDTYPE_DECIMAL:
						{
							ExprType2FieldType[14] = fieldType;

							FieldType2DbType[(byte)fieldType] = DbType.Decimal;
							FieldType2ExprType[(byte)fieldType] = 14;
							break;
						}
					case FieldType.FIELDTYPE_ACCURATE:
						{
							// The reverse slot 37 is separate from the forward value 32, so
							// expression type 32 does not convert back to FIELDTYPE_ACCURATE.
							ExprType2FieldType[37] = fieldType;

							// Accurate is stored as DbType.Decimal.
							FieldType2DbType[(byte)fieldType] = DbType.Decimal;
							FieldType2ExprType[(byte)fieldType] = 32;
							break;
						}
					case FieldType.FIELDTYPE_FMT_STRING:
						{
							ExprType2FieldType[34] = fieldType;
							FieldType2DbType[(byte)fieldType] = DbType.String;
							// Formatted string, file, binary, accurate and picture fields all
							// share expression type 32, so the round trip through ToFieldType is
							// not one-to-one for them.
							FieldType2ExprType[(byte)fieldType] = 32;
							break;
						}
					case FieldType.FIELDTYPE_FILE:
						{
							ExprType2FieldType[35] = fieldType;

							FieldType2DbType[(byte)fieldType] = DbType.Binary;
							FieldType2ExprType[(byte)fieldType] = 32;
							break;
						}
					case FieldType.FIELDTYPE_BINARY:
						{
							ExprType2FieldType[36] = fieldType;
                        
							FieldType2DbType[(byte)fieldType] = DbType.Binary;
							FieldType2ExprType[(byte)fieldType] = 32;
							break;
						}
				}
                    
			}
		}

		/// <summary>
		/// 将系统定义的字段类型随意某类型转换为数据库类型
		/// </summary>
		/// <param name="fieldType">系统字段类型</param>
		/// <returns>数据库类型</returns>
		public static DbType ToDbType(this FieldType fieldType)
		{
			// Example: FIELDTYPE_DATE maps to DbType.Date, while a field type left at the
			// DbType.Object sentinel throws DataTypeError.
			DbType type = FieldType2DbType[(byte)fieldType];
			if (type == DbType.Object)
			{
				throw new com.miletra.expression.data.DataTypeError("不能转换成有效的数据库类型");
			}
			return type;
		}

		/// <summary>
		/// 将系统定义的字段类型转换为公式结果类型
		/// </summary>
		/// <param name="fieldType">系统字段类型</param>
		/// <returns>公式结果类型</returns>
		public static int ToExprssionType(FieldType fieldType)
		{
			// Example: FIELDTYPE_DECIMAL gives 14, while an unmapped type reads 127 and throws.
			int type = FieldType2ExprType[(byte)fieldType];
			if (type == 127)
			{
				throw new com.miletra.expression.data.DataTypeError("不能转换成有效的公式类型");
			}
			return type;
		}

		/// <summary>
		/// 将公式结果类型转换为系统定义的字段类型
		/// </summary>
		/// <param name="expressionType">公式类型</param>
		/// <returns>系统定义字段类型</returns>
		public static FieldType ToFieldType(this int expressionType)
		{
			// Indexes the 128-slot table directly, so an expression type below 0 or above 127
			// throws IndexOutOfRangeException rather than DataTypeError.
			FieldType type = ExprType2FieldType[expressionType];
			if (type == 0)
			{
				// Expression type 32 falls back to FIELDTYPE_BINARY only when slot 32 is still 0;
				// every other zero slot throws.
				if (expressionType == 32)
				{
					return FieldType.FIELDTYPE_BINARY;
				}
				throw new com.miletra.expression.data.DataTypeError("不能转换成有效的指标类型");
			}
			return type;
		}
	}
}
