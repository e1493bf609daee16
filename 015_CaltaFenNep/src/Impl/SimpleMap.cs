/*
 * Provides a small object-keyed map as a struct whose dictionary is allocated only on first write.
 * Reads on an unallocated map return null or false, and Reset drops the dictionary so the map
 * behaves as empty until it is written again.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.Nep.Impl
{
	/// <summary>
	///     简单表
	/// </summary>
	internal struct SimpleMap : IKeyValue
	{
		/// <summary>
		/// Plain struct assignment copies only this reference, so once the dictionary is allocated,
		/// two copies share it; the copy constructor gives an independent one.
		/// </summary>
		private Dictionary<object, object> _keyValues;

		public SimpleMap(SimpleMap simpleMap)
		{
			if (simpleMap._keyValues != null)
			{
				// The entries are copied, but the keys and values are the same object references.
				_keyValues = new Dictionary<object, object>(simpleMap._keyValues);
			}
			else
			{
				_keyValues = new Dictionary<object, object>();
			}
		}

		/// <summary>
		/// 重置此表
		/// </summary>
		internal void Reset()
		{
			_keyValues = null;
		}

		/// <summary>
		/// 此属性索引器
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public object this[object key]
		{
			get
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}

				if (_keyValues == null)
				{
					return null;
				}

				object value;
				_keyValues.TryGetValue(key, out value);
				// Null is returned both for a missing key and for a key mapped to null;
				// ContainsKey tells the two apart.
				return value;
			}

			set
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}

				if (_keyValues == null)
				{
					_keyValues = new Dictionary<object, object>();
				}

				_keyValues[key] = value;
			}
		}

		/// <summary>
		/// 是否“<c>key</c>”已经映射有对应的值
		/// </summary>
		/// <param name="key">由<c>IdObject</c>实现的键</param>
		/// <returns>true(有对应的值)/false(无对应值)</returns>
		public bool ContainsKey(object key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}

			if (_keyValues == null)
			{
				return false;
			}

			return _keyValues.ContainsKey(key);
		}

		/// <summary>
		/// 移除键“<c>key</c>”所映射的值
		/// </summary>
		/// <param name="key">由<c>IdObject</c>实现的键</param>
		/// <returns>true(有对应的值，映射已被移除)/false(无对应值)</returns>
		public bool Remove(object key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}

			if (_keyValues == null)
			{
				return false;
			}

			return _keyValues.Remove(key);
		}
	}
}
