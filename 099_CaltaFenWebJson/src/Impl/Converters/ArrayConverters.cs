/*
 * Chooses and implements the converter that writes an array as a JSON array and reads one back,
 * keyed by the array's element type. GetArrayConverter first looks the element type up in a table
 * of typed converters built once in the static constructor. When the table has no entry, it falls
 * back to enum, value-type, collection or class handling. Typed converters write each element with
 * the matching JsonWriter method, with a separator only between elements. They read by calling
 * MoveToNextArrayElement until it returns false, collecting into a list. Values the typed cast
 * rejects, such as multi-dimensional arrays, go to the shared CommonAC instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.Web.Json.Impl.Util;

namespace CaltaFen.Web.Json.Impl.Converters
{
	internal static class ArrayConverters
	{
		/// <summary>
		/// Table from element type to converter; filled only in the static constructor and only
		/// read afterwards.
		/// </summary>
		private static readonly Dictionary<Type, IConverter> ElementType2ArrayConverter = new Dictionary<Type, IConverter>();

		/// <summary>
		/// ObjectAC can be added here although its field is declared further down, because static
		/// field initializers run before the static constructor body.
		/// </summary>
		static ArrayConverters()
		{
			ElementType2ArrayConverter.Add(Types.String, new StringArrayConverter());
			ElementType2ArrayConverter.Add(Types.Int, new IntArrayConverter());
			ElementType2ArrayConverter.Add(Types.Double, new DoubleArrayConverter());
			ElementType2ArrayConverter.Add(Types.Byte, new ByteArrayConverter());
			ElementType2ArrayConverter.Add(Types.Float, new FloatArrayConverter());
			ElementType2ArrayConverter.Add(Types.Sbyte, new SbyteArrayConverter());
			ElementType2ArrayConverter.Add(Types.Uint, new UintArrayConverter());
			ElementType2ArrayConverter.Add(Types.Long, new LongArrayConverter());
			ElementType2ArrayConverter.Add(Types.Short, new ShortArrayConverter());
			ElementType2ArrayConverter.Add(Types.Ushort, new UshortArrayConverter());
			ElementType2ArrayConverter.Add(Types.Ulong, new UlongArrayConverter());
			ElementType2ArrayConverter.Add(Types.Bool, new BoolArrayConverter());
			ElementType2ArrayConverter.Add(Types.Char, new CharArrayConverter());
			ElementType2ArrayConverter.Add(Types.Guid, new GuidArrayConverter());
			ElementType2ArrayConverter.Add(Types.DateTime, new DateTimeArrayConverter());
			ElementType2ArrayConverter.Add(Types.Decimal, new DecimalArrayConverter());
			// Object and Types.ArrayBase elements share ObjectAC, whose Read reads such elements
			// untyped.
			ElementType2ArrayConverter.Add(Types.Object, ObjectAC);
			ElementType2ArrayConverter.Add(Types.ArrayBase, ObjectAC);
		}

		internal static IConverter GetArrayConverter(Type elementType)
		{
			if (elementType == null)
			{
				throw new ArgumentNullException("elementType");
			}

			IConverter ac;
			// A table hit is settled before the enum, value-type and collection tests, so a mapped
			// element type never reaches them.
			if (ElementType2ArrayConverter.TryGetValue(elementType, out ac))
			{
				return ac;
			}

			// Enums are value types, so this test must come before the value-type branch or enum
			// arrays would get ClassAndStructAC.
			if (elementType.IsEnum)
			{
				// 枚举类型数组
				return EnumTypeAC;
			}

			var elementTypeIsAssignableFromEnumerable = Types.Enumerable.IsAssignableFrom(elementType);
			// Example: for a struct Point, Point[] gets ClassAndStructAC. A value type that is
			// assignable to Types.Enumerable gets CommonAC, which writes each element through
			// WriteObject.
			if (elementType.IsValueType)
			{
				if (!elementTypeIsAssignableFromEnumerable)
				{
					// 结构体类型数组
					return ClassAndStructAC;
				}
				return CommonAC;
			}

			// Example: int[][] has element type int[] and List<int>[] has element type List<int>;
			// both go to ObjectAC.
			if (elementType.IsArray || elementTypeIsAssignableFromEnumerable)
			{
				return ObjectAC;
			}

			// 类类型数组
			return ClassAndStructAC;
		}

		#region value types

		/// <summary>
		/// Bool elements are written with WriteBool and read with ReadBool.
		/// </summary>
		private sealed class BoolArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				// The cast fails for a bool[,], whose element type is also bool and so reaches
				// this converter. Such arrays go to CommonAC, which flattens them.
				var boolArray = array as bool[];
				if (boolArray != null)
				{
					int arrayLength = boolArray.Length;
					jsonWriter.WriteArrayStartToken();
					// The flag puts a separator before every element but the first. For example,
					// two elements get one separator, and an empty array writes only the start and
					// end tokens.
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteBool(boolArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			/// <summary>
			/// arrayType is not consulted. Elements go into a List&lt;bool&gt; until
			/// MoveToNextArrayElement reports the end, and the result is a one-dimensional bool[],
			/// empty when the JSON array is empty.
			/// </summary>
			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var boolList = new List<bool>();
				while (jsonReader.MoveToNextArrayElement())
				{
					boolList.Add(jsonReader.ReadBool());
				}
				return boolList.ToArray();
			}
		}

		/// <summary>
		/// Each byte is written as its own number with WriteNumber and read back with ReadByte, so
		/// a byte[] becomes a JSON array of numbers.
		/// </summary>
		private sealed class ByteArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var byteArray = array as byte[];
				if (byteArray != null)
				{
					int arrayLength = byteArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteNumber(byteArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var byteList = new List<byte>();
				while (jsonReader.MoveToNextArrayElement())
				{
					byteList.Add(jsonReader.ReadByte());
				}
				return byteList.ToArray();
			}
		}

		/// <summary>
		/// sbyte elements use WriteNumber and ReadSByte, with the same layout and CommonAC fallback
		/// as the other typed converters.
		/// </summary>
		private sealed class SbyteArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var sbyteArray = array as sbyte[];
				if (sbyteArray != null)
				{
					int arrayLength = sbyteArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteNumber(sbyteArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var sbyteList = new List<sbyte>();
				while (jsonReader.MoveToNextArrayElement())
				{
					sbyteList.Add(jsonReader.ReadSByte());
				}
				return sbyteList.ToArray();
			}
		}

		/// <summary>
		/// Each char is written with WriteChar and read with ReadChar, so a char[] becomes an array
		/// of single-character values rather than one string.
		/// </summary>
		private sealed class CharArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var charArray = array as char[];
				if (charArray != null)
				{
					int arrayLength = charArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteChar(charArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var charList = new List<char>();
				while (jsonReader.MoveToNextArrayElement())
				{
					charList.Add(jsonReader.ReadChar());
				}
				return charList.ToArray();
			}
		}

		/// <summary>
		/// short elements use WriteNumber and ReadShort.
		/// </summary>
		private sealed class ShortArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var shortArray = array as short[];
				if (shortArray != null)
				{
					int arrayLength = shortArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteNumber(shortArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var shortList = new List<short>();
				while (jsonReader.MoveToNextArrayElement())
				{
					shortList.Add(jsonReader.ReadShort());
				}
				return shortList.ToArray();
			}
		}

		/// <summary>
		/// ushort elements use WriteNumber and ReadUshort.
		/// </summary>
		private sealed class UshortArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var ushortArray = array as ushort[];
				if (ushortArray != null)
				{
					int arrayLength = ushortArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteNumber(ushortArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var ushortList = new List<ushort>();
				while (jsonReader.MoveToNextArrayElement())
				{
					ushortList.Add(jsonReader.ReadUshort());
				}
				return ushortList.ToArray();
			}
		}

		/// <summary>
		/// int elements use WriteNumber and ReadInt; an int[,] fails the cast below and is
		/// flattened by CommonAC.
		/// </summary>
		private sealed class IntArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var intArray = array as int[];
				if (intArray != null)
				{
					int arrayLength = intArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteNumber(intArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var intList = new List<int>();
				while (jsonReader.MoveToNextArrayElement())
				{
					intList.Add(jsonReader.ReadInt());
				}
				return intList.ToArray();
			}
		}

		/// <summary>
		/// uint elements use WriteNumber and ReadUint.
		/// </summary>
		private sealed class UintArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var uintArray = array as uint[];
				if (uintArray != null)
				{
					int arrayLength = uintArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteNumber(uintArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var uintList = new List<uint>();
				while (jsonReader.MoveToNextArrayElement())
				{
					uintList.Add(jsonReader.ReadUint());
				}
				return uintList.ToArray();
			}
		}

		/// <summary>
		/// long elements use WriteNumber and ReadLong.
		/// </summary>
		private sealed class LongArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var longArray = array as long[];
				if (longArray != null)
				{
					int arrayLength = longArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteNumber(longArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var longList = new List<long>();
				while (jsonReader.MoveToNextArrayElement())
				{
					longList.Add(jsonReader.ReadLong());
				}
				return longList.ToArray();
			}
		}

		/// <summary>
		/// ulong elements use WriteNumber and ReadUlong.
		/// </summary>
		private sealed class UlongArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var ulongArray = array as ulong[];
				if (ulongArray != null)
				{
					int arrayLength = ulongArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteNumber(ulongArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var ulongList = new List<ulong>();
				while (jsonReader.MoveToNextArrayElement())
				{
					ulongList.Add(jsonReader.ReadUlong());
				}
				return ulongList.ToArray();
			}
		}

		/// <summary>
		/// float elements use WriteFloatNumber, the same writer method as double, and are read with
		/// ReadFloat.
		/// </summary>
		private sealed class FloatArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var floatArray = array as float[];
				if (floatArray != null)
				{
					int arrayLength = floatArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteFloatNumber(floatArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var floatList = new List<float>();
				while (jsonReader.MoveToNextArrayElement())
				{
					floatList.Add(jsonReader.ReadFloat());
				}
				return floatList.ToArray();
			}
		}

		/// <summary>
		/// double elements use WriteFloatNumber and ReadDouble.
		/// </summary>
		private sealed class DoubleArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var doubleArray = array as double[];
				if (doubleArray != null)
				{
					int arrayLength = doubleArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteFloatNumber(doubleArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var doubleList = new List<double>();
				while (jsonReader.MoveToNextArrayElement())
				{
					doubleList.Add(jsonReader.ReadDouble());
				}
				return doubleList.ToArray();
			}
		}

		/// <summary>
		/// decimal elements use WriteDecimalNumber, kept apart from the floating-point writer, and
		/// are read with ReadDecimal.
		/// </summary>
		private sealed class DecimalArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var decimalArray = array as decimal[];
				if (decimalArray != null)
				{
					int arrayLength = decimalArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteDecimalNumber(decimalArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type targetType)
			{
				var decimalList = new List<decimal>();
				while (jsonReader.MoveToNextArrayElement())
				{
					decimalList.Add(jsonReader.ReadDecimal());
				}
				return decimalList.ToArray();
			}
		}

		/// <summary>
		/// Guid elements use WriteGuid and ReadGuid; the text form is decided by the writer and
		/// reader.
		/// </summary>
		private sealed class GuidArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var guidArray = array as Guid[];
				if (guidArray != null)
				{
					int arrayLength = guidArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteGuid(guidArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var guidList = new List<Guid>();
				while (jsonReader.MoveToNextArrayElement())
				{
					guidList.Add(jsonReader.ReadGuid());
				}
				return guidList.ToArray();
			}
		}

		/// <summary>
		/// DateTime elements use WriteDateTime and ReadDateTime, so each element takes whatever
		/// date form the writer produces.
		/// </summary>
		private sealed class DateTimeArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var dateArray = array as DateTime[];
				if (dateArray != null)
				{
					int arrayLength = dateArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteDateTime(dateArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var dateList = new List<DateTime>();
				while (jsonReader.MoveToNextArrayElement())
				{
					dateList.Add(jsonReader.ReadDateTime());
				}
				return dateList.ToArray();
			}
		}

		#endregion

		#region string and object types

		/// <summary>
		/// Each entry, null included, is passed straight to WriteString; entries are read back with
		/// ReadString.
		/// </summary>
		private sealed class StringArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				var stringArray = array as string[];
				if (stringArray != null)
				{
					int arrayLength = stringArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteString(stringArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					CommonAC.Write(jsonWriter, array);
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var stringList = new List<string>();
				while (jsonReader.MoveToNextArrayElement())
				{
					stringList.Add(jsonReader.ReadString());
				}
				return stringList.ToArray();
			}
		}

		/// <summary>
		/// Serves object[], arrays of arrays and arrays of collections, as chosen by
		/// GetArrayConverter.
		/// </summary>
		private sealed class ObjectArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
				// Array covariance lets any one-dimensional array of reference-type elements pass
				// this cast, for example string[][] or List<int>[]. A multi-dimensional object[,]
				// does not pass and goes to CommonAC.
				var objectArray = array as object[];
				if (objectArray != null)
				{
					int arrayLength = objectArray.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						// WriteObject picks a converter from each element's runtime value, so
						// mixed element types are allowed.
						jsonWriter.WriteObject(objectArray[i]);
					}
					jsonWriter.WriteArrayEndToken();
				}
                else
                {
                    CommonAC.Write(jsonWriter, array);
                }
			}

			/// <summary>
			/// Elements are read untyped unless the element type is a collection class, so nested
			/// arrays arrive as JsonArray and are converted to the inner element type afterwards.
			/// </summary>
			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var objList = new ArrayList();
				Type elementType = arrayType.GetElementType();
				while (jsonReader.MoveToNextArrayElement())
				{
					// For other element types, such as List<int>, each element is read with that
					// declared type.
					objList.Add(elementType.IsArray || elementType == Types.Object || elementType == Types.ArrayBase
						? jsonReader.ReadObject()
						: jsonReader.ReadObject(elementType));
				}
				if (elementType == Types.Object)
				{
					// ArrayList.ToArray() with no argument returns an object[].
					return objList.ToArray();
				}
				if (elementType.IsArray)
				{
					var innerElementType = elementType.GetElementType();
					for (int i = 0; i < objList.Count; ++i)
					{
						// Each non-null item must have been read as a JsonArray, or the cast
						// throws InvalidCastException. Example: for int[][] and JSON [[1,2],null],
						// the items become int[]{1,2} and null.
						objList[i] = objList[i] == null ? null : ((JsonArray) objList[i]).ToArray(innerElementType);
					}
				}
				// ToArray(Type) creates an array of elementType and copies every item into it,
				// throwing InvalidCastException if an item does not fit. Example: the int[] items
				// above become an int[][].
				return objList.ToArray(elementType);
			}
		}

		private sealed class ClassAndStructArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object array)
			{
                // The element type comes from the array instance itself, not from the type the
                // converter was chosen for.
                jsonWriter.WriteClassAndStructArray((Array)array, array.GetType().GetElementType());
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				// Every element is read with the declared element type, and ToArray(elementType)
				// unboxes struct items into a typed array.
				var objList = new ArrayList();
				Type elementType = arrayType.GetElementType();
				while (jsonReader.MoveToNextArrayElement())
				{
					objList.Add(jsonReader.ReadObject(elementType));
				}
				return objList.ToArray(elementType);
			}
		}

		private sealed class EnumTypeArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object enumArray)
			{
				// The cast throws InvalidCastException if the value is not an Array.
				var enumArrayAsArray = (Array) enumArray;
				// Multi-dimensional enum arrays are handed to CommonAC, which writes them as one
				// flat array.
				if (enumArrayAsArray.Rank != 1)
				{
					CommonAC.Write(jsonWriter, enumArray);
					return;
				}
				int arrayLength = enumArrayAsArray.Length;
				jsonWriter.WriteArrayStartToken();
				bool firstWrote = false;
				for (int i = 0; i < arrayLength; ++i)
				{
					if (firstWrote)
					{
						jsonWriter.WritePairSepartorToken();
					}
					else
					{
						firstWrote = true;
					}
					// GetValue boxes each element, and the Enum cast lets WriteEnum accept an
					// array of any enum type.
					jsonWriter.WriteEnum((Enum) enumArrayAsArray.GetValue(i));
				}
				jsonWriter.WriteArrayEndToken();
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var enumList = new List<Enum>();
				Type elementType = arrayType.GetElementType();
				while (jsonReader.MoveToNextArrayElement())
				{
					enumList.Add(jsonReader.ReadEnum(elementType));
				}
				// List<Enum>.ToArray yields an Enum[] of boxed values, not the real enum array
				// type. Array.Copy unboxes each value into a new array of the element type; for
				// example, Color values end up in a Color[].
				var enums = enumList.ToArray();
				Array enumArray = Array.CreateInstance(elementType, enums.Length);
				Array.Copy(enums, enumArray, enums.Length);
				return enumArray;
			}
		}

		/// <summary>
		/// Fallback for values the typed converters reject and for arrays of value types that are
		/// assignable to Types.Enumerable.
		/// </summary>
		private sealed class CommonArrayConverter : IConverter
		{
			public void Write(JsonWriter jsonWriter, object arrayObject)
			{
				var array = (Array) arrayObject;
				// A one-dimensional array is indexed with GetValue. Any other rank is enumerated,
				// which visits the elements in row-major order.
				if (array.Rank == 1)
				{
					int arrayLength = array.Length;
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					for (int i = 0; i < arrayLength; ++i)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
                        jsonWriter.WriteObject(array.GetValue(i));
					}
					jsonWriter.WriteArrayEndToken();
				}
				else
				{
					jsonWriter.WriteArrayStartToken();
					bool firstWrote = false;
					// Example: an int[2,3] holding {{1,2,3},{4,5,6}} is written as one flat array
					// of six numbers; its dimensions are not written.
					foreach (object item in array)
					{
						if (firstWrote)
						{
							jsonWriter.WritePairSepartorToken();
						}
						else
						{
							firstWrote = true;
						}
						jsonWriter.WriteObject(item);
					}
					jsonWriter.WriteArrayEndToken();
				}
			}

			public object Read(JsonReader jsonReader, Type arrayType)
			{
				var objList = new ArrayList();
				Type elementType = arrayType.GetElementType();
				while (jsonReader.MoveToNextArrayElement())
				{
					// Each element is read with the declared element type, and the result is
					// always one-dimensional.
					objList.Add(jsonReader.ReadObject(elementType));
				}
				return objList.ToArray(elementType);
			}
		}

		#endregion

		#region constant for Converters

		/// <summary>
		/// These instances have no fields, so one of each is shared by every array it serves.
		/// </summary>
		private static readonly EnumTypeArrayConverter EnumTypeAC = new EnumTypeArrayConverter();
		private static readonly ObjectArrayConverter ObjectAC = new ObjectArrayConverter();
		private static readonly ClassAndStructArrayConverter ClassAndStructAC = new ClassAndStructArrayConverter();
		private static readonly CommonArrayConverter CommonAC = new CommonArrayConverter();

		#endregion
	}
}
