/*
 * Finds the converter for a type by trying array, special-type, attribute-declared custom and
 * enumerable converters in that order. It reports false when none of them applies.
 */
using System;
using CaltaFen.Web.Json.Impl.Util;

namespace CaltaFen.Web.Json.Impl.Converters
{
	internal static class ConverterManager
	{
		internal static bool TryGetConverter(Type type, out IConverter converter)
		{
			// NewConverter is handed to the dictionary's GetValue as the factory for the requested
			// type.
			converter = _type2Converter.GetValue(type, NewConverter);
			return converter != null;
		}

		private static IConverter NewConverter(Type type)
		{
			// Arrays are settled first, so they reach ArrayConverters by element type before any
			// other test.
			if (type.IsArray)
			{
				return ArrayConverters.GetArrayConverter(type.GetElementType());
			}
			IConverter converter;
			if (SpecialTypeConverters.TryGetSpecialTypeConverter(type, out converter))
			{
				return converter;
			}
			if (CustomConverters.TryGetCustomConverter(type, out converter))
			{
				return converter;
			}
			// Reached only when neither a special nor a custom converter claimed the type, so a
			// converter attribute on a collection type wins.
			if (Types.Enumerable.IsAssignableFrom(type))
			{
				return EnumerableConverters.GetEnumerableConverter(type);
			}
			return null;
		}

		private static readonly SafeDictionary<Type, IConverter> _type2Converter = new SafeDictionary<Type, IConverter>();
	}
}
