/*
 * Builds converters for types marked with UsingCustomConverterAttribute. Each one wraps the user's
 * ICustomConverter, so writing goes through its Serialize and reading through its Deserialize.
 * Lookups go through a SafeDictionary, with NewCustomConverter given as the factory.
 */
using System;
using CaltaFen.Web.Json.Impl.Util;

namespace CaltaFen.Web.Json.Impl.Converters
{
	internal static class CustomConverters
	{
		internal static bool TryGetCustomConverter(Type converterType, out IConverter converter)
		{
			converter = _type2CustomConverter.GetValue(converterType, NewCustomConverter);
			return converter != null;
		}

		private static IConverter NewCustomConverter(Type converterType)
		{
			// Inherit is false, so only an attribute declared on the type itself counts; one on a
			// base class is ignored.
			UsingCustomConverterAttribute[] customConvertAttributes =
				(UsingCustomConverterAttribute[]) converterType.GetCustomAttributes(typeof (UsingCustomConverterAttribute), false);
			// With no attribute the result is null, and TryGetCustomConverter reports false.
			if (customConvertAttributes.Length == 1)
			{
				// The cast throws InvalidCastException if the attribute names a type that does not
				// implement ICustomConverter.
				var customConverter = ((ICustomConverter) InstanceCreator.NewInstance(customConvertAttributes[0].CustomConverterType));
				return new CustomConverter(customConverter, converterType);
			}
			return null;
		}

		private static readonly SafeDictionary<Type, IConverter> _type2CustomConverter = new SafeDictionary<Type, IConverter>();

		/// <summary>
		/// 自定义的序列化器，负责实现针对于用户自定义了自定义转换器的类型的序列化逻辑。
		/// </summary>
		internal sealed class CustomConverter : IConverter
		{
			/// <summary>
			/// 自定义转换器
			/// </summary>
			internal readonly ICustomConverter Converter;

			/// <summary>
			/// 当前自定义转换器所负责的类型。
			/// </summary>
			private readonly Type _dealType; 

			internal CustomConverter(ICustomConverter converter)
			{
				Converter = converter;
			}

			internal CustomConverter(ICustomConverter converter, Type dealType)
			{
				Converter = converter;
				_dealType = dealType;
			}

			/// <summary>
			/// 实现将一个带用户自定义转换器的类型的对象指向序列化的处理
			/// </summary>
			/// <param name="jsonWriter">序列化的执行器</param>
			/// <param name="value">所序列化的目标对象，没有进行类型转换</param>
			public void Write(JsonWriter jsonWriter, object value)
			{
				//Get serialized object
				JsonData jsonObj = Converter.Serialize(value);
				//Add the type info.
				JsonObject jsonObject = jsonObj as JsonObject;
				// Only an object result gets the type key; an array or scalar result is written
				// without it. The id comes from the serializer's TypeResolver for the marked type,
				// not for the runtime type of value.
				if (jsonObject != null)
				{
					jsonObject[Consts.ResolverTypeKey] = jsonWriter.JsonSerializer.TypeResolver.ResolveTypeId(this._dealType);
				}
				jsonObj.Write(jsonWriter);
			}

			/// <summary>
			/// 实现将一个带用户自定义转换器的类型的对象指向反序列化的处理
			/// </summary>
			/// <param name="jsonReader">反序列化的执行器</param>
			/// <param name="targetType">所序列化的目标类型</param>
			/// <returns>返回反序列化的对象</returns>
			public object Read(JsonReader jsonReader, Type targetType)
			{
				// The whole JSON value is read as JsonData and handed to Deserialize, which is
				// left to produce the target object.
				return Converter.Deserialize(jsonReader.ReadJsonData()); 
			}
		}
	}
}
