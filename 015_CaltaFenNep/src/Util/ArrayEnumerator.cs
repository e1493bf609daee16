/*
 * Enumerates a slice of an existing array in place, without copying it. The NewInstance factories
 * validate the bounds, and the private constructor turns them into the half-open range [start,
 * start + length). MoveNext reads each element into a cached current value, and Reset rewinds to
 * just before the start.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CaltaFen.Nep.Util
{
	/// <summary>
	/// 表示基于数组的枚举器类型。
	/// </summary>
	/// <typeparam name="T">允许的元素类型</typeparam>
	/// <remarks>
	/// 该枚举器要求原始数组在枚举过程不被修改数组内容或移动，否则将出现未知的结果。
	/// </remarks>
	public sealed class ArrayEnumerator<T> : IEnumerator<T>
	{
		private readonly T[] _array;
		private readonly int _startIndex;
		private readonly int _endIndex;
		private int _currIndex;
		private T _current;

		/// <summary>
		/// The index starts one before startIndex so that the first MoveNext lands on it; _endIndex
		/// is exclusive.
		/// </summary>
		private ArrayEnumerator(T[] array, int startIndex, int length)
		{
			_array = array;
			_startIndex = startIndex;
			_endIndex = startIndex + length;
			_currIndex = startIndex - 1;
		}

		/// <summary>
		/// 创建新的枚举器实例。
		/// </summary>
		/// <param name="array">要枚举的数组对象。</param>
		/// <returns>返回新的用于数组的枚举器对象。</returns>
		/// <exception cref="ArgumentNullException"><paramref name="array"/> is <c>null</c>.</exception>
		public static ArrayEnumerator<T> NewInstance(T[] array)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}

			return new ArrayEnumerator<T>(array, 0, array.Length);
		}

		/// <summary>
		/// 依据数组中指定的范围创建新的用于枚举数组的枚举器实例。
		/// </summary>
		/// <param name="array">要枚举的数组对象。</param>
		/// <param name="startIndex">要枚举的数组的起始索引值。</param>
		/// <param name="length">要枚举的数组的元素个数。</param>
		/// <returns>返回新的用于数组的枚举器对象。</returns>
		/// <exception cref="ArgumentNullException"><paramref name="array"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">
		/// 当期望的起始索引和枚举数组的元素个数之和超出了指定数组的长度时会引发该异常。
		/// </exception>
		public static ArrayEnumerator<T> NewInstance(T[] array, int startIndex, int length)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}

			if (startIndex < 0)
			{
				throw new ArgumentOutOfRangeException("startIndex", startIndex, "指定的开始索引值为负数。");
			}

			if (length < 0)
			{
				throw new ArgumentOutOfRangeException("length", length, "指定的枚举长度为负数。");
			}

			// A start past the end is clamped to Length, so only a zero length then passes the
			// next check. For a 5-element array, start 7 with length 0 enumerates nothing, while
			// start 7 with length 1 becomes start 5 and throws ArgumentException.
			if (startIndex > array.Length)
			{
				startIndex = array.Length;
			}

			if (length > (array.Length - startIndex))
			{
				throw new ArgumentException("从指定的开始索引之后的元素个数不满足指定的枚举长度的要求。");
			}

			return new ArrayEnumerator<T>(array, startIndex, length);
		}

		#region | IEnumerator |

		/// <inheritdoc />
		public void Dispose()
		{
		}

		/// <inheritdoc />
		public bool MoveNext()
		{
			if (++_currIndex < _endIndex)
			{
				_current = _array[_currIndex];
				return true;
			}

			// Pins the index at _endIndex once the end is passed, so further MoveNext calls keep
			// returning false without the index growing.
			if (_currIndex > _endIndex)
			{
				_currIndex = _endIndex;
			}

			_current = default(T);
			return false;
		}

		/// <inheritdoc/>
		public void Reset()
		{
			_currIndex = _startIndex - 1;
			_current = default(T);
		}

		/// <summary>
		/// 获取当前元素。
		/// </summary>
		public T Current
		{
			get { return _current; }
		}

		/// <inheritdoc />
		object IEnumerator.Current
		{
			get
			{
				// Throws only once the range is exhausted. Before the first MoveNext the index is
				// still below the end, so this returns default(T) rather than throwing.
				if (_currIndex >= _endIndex)
				{
					throw new InvalidOperationException("无当前元素。");
				}

				return this.Current;
			}
		}

		#endregion
	}
}
