/*
 * Implements a mutable tree in which each node keeps its children in a growable array plus a
 * count, and each child keeps a link back to its parent. Structural changes go through the private
 * helpers AddChild0, AddChildAhead0 and RemoveChildAt0, which keep the array, the count and the
 * children's parent links consistent and bump _version. The nested Enumerator records that version
 * and fails once it changes. The move methods walk up from the target parent to reject cycles
 * before touching anything, then detach the node and append or prepend it to the new parent.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.Nep.Util
{
	/// <summary>
	/// 表示基于数组的树节点的类型。
	/// </summary>
	/// <typeparam name="T">节点携带的数据的类型。</typeparam>
	/// <remarks>
	/// <para>该类型表示一个节点类型，该类型的实现中使用数组型存储其子节点，该类型的使用者需要根据数据的状况，
	/// 使用方法<see cref="TrimExcess"/>，调整内部存储子节点的数组的大小调整节点的
	/// 性能。
	/// </para>
	/// <para>该类型是非线程安全的，仅在单线程的条件下使用。此外，该作用域之外还包含一个枚举
	/// 所有子节点的枚举器对象。通过该枚举器对象，使用者可以在每次循环中获取除断开与父节点关系
	/// 之外的对象本身(即未断开与父节点、子节点的关系的节点对象)。
	/// </para>
	/// </remarks>
	public class ArrayedTreeNode<T> : ITreeNode<T>
	{
		private readonly T _data;
		private ArrayedTreeNode<T> _parent;
		/// <summary>
		/// Starts as the shared empty array until the first child is added. Slots at and beyond
		/// _childCount are unused and hold null.
		/// </summary>
		private ArrayedTreeNode<T>[] _children = EmptyArray<ArrayedTreeNode<T>>.Instance;
		private int _childCount;
		/// <summary>
		/// Bumped by every change to this node's own child list and by TrimExcess. The lists of
		/// descendants are not tracked here.
		/// </summary>
		private int _version;

		/// <summary>
		/// 初始化<see cref="ArrayedTreeNode&lt;T&gt;"/>类的新实例。
		/// </summary>
		/// <param name="data">期望存储的数据。</param>
		public ArrayedTreeNode(T data) : this(data, null)
		{
		}

		/// <summary>
		/// 初始化<see cref="ArrayedTreeNode&lt;T&gt;"/>类的新实例。
		/// </summary>
		/// <param name="data">期望存储的数据。</param>
		/// <param name="parent">期望的父节点。</param>
		private ArrayedTreeNode(T data, ArrayedTreeNode<T> parent)
		{
			_data = data;
			_parent = parent;
		}

		/// <summary>
		/// 获取节点中包含的数据。
		/// </summary>
		public T Data
		{
			get { return _data; }
		}

		/// <summary>
		/// 获取父节点。
		/// </summary>
		public ArrayedTreeNode<T> Parent
		{
			get { return _parent; }
		}

		/// <summary>
		/// 获取此节点的子节点数。
		/// </summary>
		public int ChildCount
		{
			get { return _childCount; }
		}

		/// <summary>
		/// 获取指定子节点。
		/// </summary>
		/// <param name="index">指定的子节点的索引。</param>
		/// <returns>过程执行后返回一个类型为<see cref="ArrayedTreeNode&lt;T&gt;"/>的子节点对象。</returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// 当期望的子节点索引值为负数或超出了子节点个数的范围时会引发该异常。
		/// </exception>
		public ArrayedTreeNode<T> GetChild(int index)
		{
			CheckIndex(index);
			return _children[index];
		}

		/// <summary>
		/// 断开树节点与父节点之间的关系。
		/// </summary>
		/// <remarks>
		/// <para>该方法不具有前置条件，毕竟该方法只在受限条件下使用，若是当前节点不是其父节点的子节点，或
		/// 父节点为空，则不会执行任何动作。
		/// </para>
		/// <para>执行该方法后，内部的父节点引用将被设置为空。使使用者可以使用该节点的树结构信息。
		/// </para>
		/// </remarks>
		public void RemoveFromParent()
		{
			if (_parent != null)
			{
				// Finds this node by reference within the parent's live range. If it is absent,
				// nothing changes and _parent keeps its value.
				int index = _parent.IndexOf0(this);
				if (index >= 0)
				{
					_parent.RemoveChildAt0(index);
				}
			}
		}

		/// <summary>
		/// 将树节点移动到指定的父节点下。
		/// </summary>
		/// <param name="parent">期望的父节点。</param>
		/// <exception cref="ArgumentNullException">
		/// 当期望的父节点为空引用时会引发该异常。
		/// </exception>
		/// <exception cref="CycleReferenceException">
		/// 若本对象是另一个节点，并且在向期望的父节点下移动之后，将会导致循环引用，则会引发此异常。
		/// </exception>
		public void MoveTo(ArrayedTreeNode<T> parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			// Moving under the current parent does nothing, so the node keeps its position rather
			// than moving to the end.
			if (parent != _parent)
			{
				// Walks from the new parent up to the root; meeting this node, including when
				// parent is this node itself, would make the node its own ancestor. Example: with
				// A over B over C, moving A under C visits C, B and A, then throws before anything
				// is changed.
				var curr = parent;
				do
				{
					if (curr == this)
					{
						throw new CycleReferenceException("移动到新的节点下时出现循环依赖。");
					}
					curr = curr._parent;
				} while (curr != null);

				// Must run before _parent is reassigned, because RemoveFromParent uses _parent to
				// find the old parent's array.
				RemoveFromParent();
				_parent = parent;
				parent.AddChild0(this);
			}
		}

		/// <summary>
		/// 将树节点移动到指定的父节点下，并且是插入到子节列中的第一个位置上。
		/// </summary>
		/// <param name="parent">父节点。</param>
		/// <exception cref="ArgumentNullException">
		/// 当期望的父节点为空引用时会引发该异常。
		/// </exception>
		/// <exception cref="CycleReferenceException">
		/// 若本对象是另一个节点，并且在向期望的父节点下移动之后，将会导致循环引用，则会引发此异常。
		/// </exception>
		public void MoveToAhead(ArrayedTreeNode<T> parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			if (parent != _parent)
			{
				var curr = parent;
				do
				{
					if (curr == this)
					{
						throw new CycleReferenceException("移动到新的节点下时出现循环依赖。");
					}
					curr = curr._parent;
				} while (curr != null);

				RemoveFromParent();
				_parent = parent;
				parent.AddChildAhead0(this);
			}
		}

		/// <summary>
		/// 将子节点移动到指定的父节点下。
		/// </summary>
		/// <param name="index">子节点的索引。</param>
		/// <param name="parent">父节点。</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// 当期望的子节点索引值为负数或超出了子节点个数的范围时会引发该异常。
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// 当期望的父节点为空引用时会引发该异常。
		/// </exception>
		/// <exception cref="CycleReferenceException">
		/// 当父节点下现有子节点是期望的父节点或在向期望的父节点下移动之后，将会导致循环引用，则会引发此异常。
		/// </exception>
		public void MoveChildAtTo(int index, ArrayedTreeNode<T> parent)
		{
			CheckIndex(index);

			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			var child = _children[index];
			// The child's parent is this node, so passing this node as parent does nothing.
			// Otherwise the same cycle check as in MoveTo runs, starting from the child.
			if (child._parent != parent)
			{
				var curr = parent;
				do
				{
					if (curr == child)
					{
						throw new CycleReferenceException("移动到新的节点下时出现循环依赖。");
					}
					curr = curr._parent;
				} while (curr != null);

				// RemoveChildAt0 clears child._parent, so the new parent is assigned only
				// afterwards.
				RemoveChildAt0(index);
				child._parent = parent;
				parent.AddChild0(child);
			}
		}

		/// <summary>
		/// 将指定的节点移动到指定的父节点下，并且是插入到子节列中的第一个位置上。
		/// </summary>
		/// <param name="index">将移动的子节点的索引。</param>
		/// <param name="parent">父节点。</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// 当期望的子节点索引值为负数或超出了子节点个数的范围时会引发该异常。
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// 当期望的父节点为空引用时会引发该异常。
		/// </exception>
		/// <exception cref="CycleReferenceException">
		/// 当父节点下现有子节点是期望的父节点或在向期望的父节点下移动之后，将会导致循环引用，则会引发此异常。
		/// </exception>
		public void MoveChildAtToAhead(int index, ArrayedTreeNode<T> parent)
		{
			CheckIndex(index);

			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			var child = _children[index];
			if (child._parent != parent)
			{
				var curr = parent;
				do
				{
					if (curr == child)
					{
						throw new CycleReferenceException("移动到新的节点下时出现循环依赖。");
					}
					curr = curr._parent;
				} while (curr != null);

				RemoveChildAt0(index);
				child._parent = parent;
				parent.AddChildAhead0(child);
			}
		}

		/// <summary>
		/// 获取此节点的子节点的枚举器。
		/// </summary>
		/// <returns>过程执行后返回枚举器对象。</returns>
		/// <remarks>
		/// <para>在多数情况下使用和<see cref="ChildCount"/>属性和方法<see cref="GetChild"/>来取代该方法
		/// 提供的枚举功能。
		/// </para>
		/// <para>该方法的结果以及枚举器提供了在不与节点的树结构信息进行解耦(即不调用包含节点解耦的方法)情况下，
		/// 就能够枚举素有子节点的方法，并且支持在枚举循环过程中不修改父节点的子节点清单的情况下修改子节点的功能。
		/// </para>
		/// </remarks>
		public IEnumerator<ArrayedTreeNode<T>> Children
		{
			// Each call returns a new enumerator pinned to the current _version.
			get { return new Enumerator(this); }
		}

		/// <summary>
		/// 向此节点添加新的子节点，新添加的子节点需要构建成子节点对象后才加入到子节点列表中。
		/// </summary>
		/// <param name="childData">期望加入的子节点。</param>
		/// <returns>过程执行后返回一个类型为<see cref="ArrayedTreeNode&lt;T&gt;"/>的子节点对象。</returns>
		public ArrayedTreeNode<T> AddChild(T childData)
		{
			// The private constructor already sets the parent link, so AddChild0 only has to store
			// the child.
			var child = new ArrayedTreeNode<T>(childData, this);
			AddChild0(child);
			return child;
		}

		/// <summary>
		/// 向此节点插入新的子节点，插入的位置是子节点列表的第一个。
		/// </summary>
		/// <param name="childData">期望加入的子节点数据。</param>
		/// <returns>过程执行后返回一个类型为<see cref="ArrayedTreeNode&lt;T&gt;"/>的子节点对象。</returns>
		public ArrayedTreeNode<T> AddChildAhead(T childData)
		{
			var child = new ArrayedTreeNode<T>(childData, this);
			AddChildAhead0(child);
			return child;
		}

		/// <summary>
		/// 从此节点移除指定索引的子节点，并返回子节点中的数据。
		/// </summary>
		/// <param name="index">期望移除的子节点的索引。</param>
		/// <returns>过程执行后返回移除的子节点中的数据。</returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// 当期望的子节点索引值为负数或超出了子节点个数的范围时会引发该异常。
		/// </exception>
		public T RemoveChildAt(int index)
		{
			CheckIndex(index);
			var child = RemoveChildAt0(index);

			// The removed node has no parent afterwards but keeps its own children.
			return child._data;
		}

		/// <summary>
		/// 将此节点的子节点清除。
		/// </summary>
		public void ClearChildren()
		{
			// Bumping _version first invalidates any open enumerator. The old array is kept in
			// prev only long enough to clear each former child's parent link; those children keep
			// their own subtrees.
			++_version;
			var prev = _children;
			int step = _childCount;
			_children = EmptyArray<ArrayedTreeNode<T>>.Instance;
			_childCount = 0;

			for (int i = 0; i < step; ++i)
			{
				prev[i]._parent = null;
			}
		}

		#region | ITreeNode<T> |

		/// <inheritdoc/>
		ITreeNode<T> ITreeNode<T>.Parent
		{
			get { return _parent; }
		}

		/// <inheritdoc/>
		void ITreeNode<T>.MoveTo(ITreeNode<T> parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			// Only ArrayedTreeNode parents are accepted; any other ITreeNode implementation is
			// rejected, with its full type name given as the offending value.
			var arrayedTreeNode = parent as ArrayedTreeNode<T>;
			if (arrayedTreeNode == null)
			{
				throw new ArgumentOutOfRangeException("parent", parent.GetType().FullName,
					"指定的父节点的类型与期望类型不符，期望类型是：" + typeof(ArrayedTreeNode<T>).FullName);
			}

			MoveTo(arrayedTreeNode);
		}

		/// <inheritdoc/>
		void ITreeNode<T>.MoveToAhead(ITreeNode<T> parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			var arrayedTreeNode = parent as ArrayedTreeNode<T>;
			if (arrayedTreeNode == null)
			{
				throw new ArgumentOutOfRangeException("parent", parent.GetType().FullName,
					"指定的父节点的类型与期望类型不符，期望类型是：" + typeof(ArrayedTreeNode<T>).FullName);
			}

			MoveToAhead(arrayedTreeNode);
		}

		/// <inheritdoc/>
		ITreeNode<T> ITreeNode<T>.GetChild(int index)
		{
			return GetChild(index);
		}

		/// <inheritdoc/>
		IEnumerator<ITreeNode<T>> ITreeNode<T>.Children
		{
			get { return new Enumerator(this); }
		}

		/// <inheritdoc/>
		ITreeNode<T> ITreeNode<T>.AddChild(T childData)
		{
			return AddChild(childData);
		}

		/// <inheritdoc/>
		ITreeNode<T> ITreeNode<T>.AddChildAhead(T childData)
		{
			return AddChildAhead(childData);
		}

		#endregion | ITreeNode<T> |

		/// <summary>
		/// 尝试将内部的缓存的数组的大小调整为实际的大小。
		/// </summary>
		/// <remarks>
		/// 该方法是对底层数组的调整，使得调整内部缓存的数组大小，以逼近实际的需求，即保留实际子节点个数的存储空间。
		/// </remarks>
		public void TrimExcess()
		{
			// Example: 5 children in an 8-slot array give a new 5-slot array, and the next add
			// grows it to 10. After all children are removed from a 4-slot array, it becomes a new
			// empty array, which EnsureCapacity later grows to 4.
			if (_children.Length > _childCount)
			{
				++_version;

				int count = _childCount;
				var array = new ArrayedTreeNode<T>[count];
				Array.Copy(_children, array, _childCount);
				_children = array;
			}
		}

		/// <summary>
		/// 检查索引是否是有效的。
		/// </summary>
		/// <param name="index">期望检查的子节点的索引。</param>
		private void CheckIndex(int index)
		{
			// Valid indexes are 0 to _childCount - 1, whatever the array's capacity.
			if (index < 0 || index >= _childCount)
			{
				throw new ArgumentOutOfRangeException("index", index, "指定的索引超出了有效的范围。");
			}
		}

		/// <summary>
		/// 在必要时增加内部缓存的数组的大小以保证容量大于实际的子节点个数。
		/// </summary>
		private void EnsureCapacity()
		{
			// Grows only when full: capacity goes 0, 4, 8, 16 and so on, copying the first
			// _childCount entries. It is called before every insert, so the write at _childCount,
			// or the shift in AddChildAhead0, always has a free slot.
			if (_childCount >= _children.Length)
			{
				int prevCount = _children.Length;
				int count = prevCount == 0 ? 4 : (prevCount << 1);
				var array = new ArrayedTreeNode<T>[count];
				Array.Copy(_children, array, _childCount);
				_children = array;
			}
		}

		private void AddChild0(ArrayedTreeNode<T> child)
		{
			EnsureCapacity();
			++_version;
			// Appends after the last child and then increments the count; the caller has already
			// set child._parent.
			_children[_childCount++] = child;
		}

		private void AddChildAhead0(ArrayedTreeNode<T> child)
		{
			EnsureCapacity();
			++_version;
			var arr = _children;
			// Shifts the _childCount children one slot to the right; Array.Copy handles the
			// overlapping ranges, and EnsureCapacity has provided the extra slot. Example: [a, b]
			// in 4 slots becomes [x, a, b].
			Array.Copy(arr, 0, arr, 1, _childCount);
			arr[0] = child;
			++_childCount;
		}

		/// <summary>
		/// Compares by reference over the live range only, and returns -1 when the node is not a
		/// child.
		/// </summary>
		private int IndexOf0(ArrayedTreeNode<T> child)
		{
			var arr = _children;
			for (int i = 0, count = _childCount; i < count; ++i)
			{
				if (arr[i] == child)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Assumes index was already checked. Example: with 3 children, removing index 0 copies 3 -
		/// 0 - 1 = 2 entries left, and removing index 2 copies none. The vacated last slot is set
		/// to null so the array no longer holds the node, and the child's parent link is cleared.
		/// </summary>
		private ArrayedTreeNode<T> RemoveChildAt0(int index)
		{
			++_version;
			var child = _children[index];
			int count = this.ChildCount - index - 1;
			if (count > 0)
			{
				Array.Copy(_children, index + 1, _children, index, count);
			}

			_children[--_childCount] = null;
			child._parent = null;
			return child;
		}


		/// <summary>
		/// 表示用于<see cref="ArrayedTreeNode&lt;T&gt;"/>的枚举器类型。
		/// </summary>
		private class Enumerator : IEnumerator<ArrayedTreeNode<T>>, IEnumerator<ITreeNode<T>>
		{
			/// <summary>
			/// Reads the holder's live array and count; _anchorVersion ensures they are still the
			/// ones it started with.
			/// </summary>
			private readonly ArrayedTreeNode<T> _holder;
			private readonly int _anchorVersion;
			private int _currIndex = -1;
			private ArrayedTreeNode<T> _current;

			/// <summary>
			/// 初始化<see cref="ArrayedTreeNode&lt;T&gt;.Enumerator"/>类的新实例。
			/// </summary>
			/// <param name="holder">期望的子节点的所有者。</param>
			internal Enumerator(ArrayedTreeNode<T> holder)
			{
				_holder = holder;
				_anchorVersion = holder._version;
			}

			/// <summary>
			/// 检查集合是否已发生变化。
			/// </summary>
			/// <exception cref="InvalidOperationException">
			/// 当枚举的内部数据集发生了变化时会引发该异常。
			/// </exception>
			private void CheckVersion()
			{
				if (_anchorVersion != _holder._version)
				{
					throw new InvalidOperationException("依赖的数据集被修改了。");
				}
			}

			/// <inheritdoc/>
			public void Dispose()
			{
			}

			/// <inheritdoc/>
			public bool MoveNext()
			{
				// Any structural change to the holder since this enumerator was created makes
				// MoveNext and Reset throw.
				CheckVersion();

				if (++_currIndex < _holder._childCount)
				{
					_current = _holder._children[_currIndex]; // 在移动时直接获取下一个当前对象
					return true;
				}

				// Once past the end, the index is pinned at _childCount, so repeated calls keep
				// returning false.
				if (_currIndex > _holder._childCount)
				{
					_currIndex = _holder._childCount;
				}

				_current = null;
				return false;
			}

			/// <inheritdoc/>
			public void Reset()
			{
				CheckVersion();
				_currIndex = -1;
				_current = null;
			}

			/// <summary>
			/// 获取资源。
			/// </summary>
			public ArrayedTreeNode<T> Current
			{
				get { return _current; }
			}

			/// <inheritdoc/>
			ITreeNode<T> IEnumerator<ITreeNode<T>>.Current
			{
				get { return Current; }
			}

			/// <inheritdoc/>
			object System.Collections.IEnumerator.Current
			{
				get
				{
					// Current is null before the first MoveNext and after the end, and that is the
					// case that throws here.
					var current = Current;
					if (current == null)
					{
						throw new InvalidOperationException("无当前元素。");
					}

					return current;
				}
			}
		}
	}
}
