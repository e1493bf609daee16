/*
 * Implements the same mutable tree as the array-based node, but each node's children form a
 * circular doubly linked ring through _prevSibling and _nextSibling. The ring is entered at
 * _theFirstChild, and _childCount is kept alongside it. A node outside any ring links to itself.
 * The private helpers AddChild0, AddChildAhead0 and RemoveChild0 splice nodes in and out and bump
 * _version, which the nested Enumerator checks. Index-based access walks the ring from the first
 * child, and the move methods reject cycles by walking up the parent chain before relinking.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.Nep.Util
{
	/// <summary>
	/// 表示基于链接结构的树节点的类型。
	/// </summary>
	/// <typeparam name="T">节点携带的数据的类型。</typeparam>
	/// <remarks>
	/// <para>
	/// 该类型表示一个基于链表的节点类型，该类型与<see cref="ArrayedTreeNode&lt;T&gt;"/>
	/// 类型类似，表示节点关系信息的存储结构发生了变化。该类型的优势在于可方便的进行子节点的调换、
	/// 移动等操作，这些都是基于改变内部指针的方式来实现的，不会因调整内部缓存数组大小而导致性能方面的损失，
	/// 并且在频繁移动子节点的条件下，该类型能够保持稳定性能。
	/// </para>
	/// <para>
	/// 该类型是非线程安全的，仅在单线程的条件下使用。此外，该作用域之外还包含一个枚举
	/// 所有子节点的枚举器对象。通过该枚举器对象，使用者可以在每次循环中获取除断开与父节点关系之外的自身对象
	/// (即未断开与父节点、子节点的关系的节点对象)。
	/// </para>
	/// </remarks>
	/// <seealso cref="ArrayedTreeNode&lt;T&gt;"/>
	public class LinkedTreeNode<T> : ITreeNode<T>
	{
		private readonly T _data;
		private LinkedTreeNode<T> _parent;
		/// <summary>
		/// Head of the child ring, or null when there are no children; the last child is
		/// _theFirstChild._prevSibling.
		/// </summary>
		private LinkedTreeNode<T> _theFirstChild;
		private LinkedTreeNode<T> _prevSibling;
		private LinkedTreeNode<T> _nextSibling;
		private int _childCount;
		private int _version;

		/// <summary>
		/// 初始化<see cref="LinkedTreeNode&lt;T&gt;"/>类的新实例。
		/// </summary>
		/// <param name="data">期望存储的数据。</param>
		public LinkedTreeNode(T data) : this(data, null)
		{
		}

		/// <summary>
		/// 初始化<see cref="LinkedTreeNode&lt;T&gt;"/>类的新实例。
		/// </summary>
		/// <param name="data">期望存储的数据。</param>
		/// <param name="parent">期望的父节点。</param>
		private LinkedTreeNode(T data, LinkedTreeNode<T> parent)
		{
			_data = data;
			_parent = parent;
			// A fresh node is a one-element ring of itself, which AddChild0 and AddChildAhead0
			// rely on when it becomes the only child.
			_prevSibling = this;
			_nextSibling = this;
		}

		/// <summary>
		/// 获取树节点所携带的数据。
		/// </summary>
		public T Data
		{
			get { return _data; }
		}

		/// <summary>
		/// 获取父节点。
		/// </summary>
		public LinkedTreeNode<T> Parent
		{
			get { return _parent; }
		}

		/// <summary>
		/// 获取第一个子节点。
		/// </summary>
		public LinkedTreeNode<T> TheFirstChild
		{
			get { return _theFirstChild; }
		}

		/// <summary>
		/// 获取下一个兄弟节点。
		/// </summary>
		public LinkedTreeNode<T> NextSibling
		{
			// Because the ring is circular, the last child's NextSibling is the first child, and
			// an only child's NextSibling is itself; it is never null.
			get { return _nextSibling; }
		}

		/// <summary>
		/// 获取前一个兄弟节点。
		/// </summary>
		public LinkedTreeNode<T> PrevSibling
		{
			get { return _prevSibling; }
		}

		/// <summary>
		/// 将树节点移动到指定的父节点下。
		/// </summary>
		/// <param name="parent">期望的父节点。</param>
		/// <exception cref="ArgumentNullException">
		/// 当期望的父节点为空引用时会引发该异常。
		/// </exception>
		public void MoveTo(LinkedTreeNode<T> parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			if (parent != _parent)
			{
				// Walks from the new parent up to the root and throws if this node is met,
				// including when parent is this node, before anything is relinked.
				var curr = parent;
				do
				{
					if (curr == this)
					{
						throw new CycleReferenceException("移动到新的节点下时出现循环依赖。");
					}
					curr = curr._parent;
				} while (curr != null);

				// Runs while _parent still names the old parent, which is the node RemoveChild0 is
				// called on.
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
		public void MoveToAhead(LinkedTreeNode<T> parent)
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
		/// 获取此节点的子节点的枚举器。
		/// </summary>
		/// <returns>过程执行后返回枚举器对象。</returns>
		/// <remarks>
		/// <para>在多数情况下使用和<see cref="ChildCount"/>属性和方法<see cref="GetChild"/>来取代该方法
		/// 提供的枚举功能。
		/// </para>
		/// <para>该方法的结果以及枚举器提供了在不与节点的树结构信息进行解耦(即不调用解耦抽象父/子节点之间的关系的方法)
		/// 情况下，就能够枚举此节点的所有子节点的方法。
		/// </para>
		/// </remarks>
		public IEnumerator<LinkedTreeNode<T>> Children
		{
			get { return new Enumerator(this); }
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
		/// <returns>过程执行后返回一个类型为<see cref="LinkedTreeNode&lt;T&gt;"/>的子节点对象。</returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// 当期望的子节点索引值为负数或超出了子节点个数的范围时会引发该异常。
		/// </exception>
		public LinkedTreeNode<T> GetChild(int index)
		{
			CheckIndex(index);

			// Walks index steps from the head, so the cost grows with the index. Example: index 2
			// follows _nextSibling twice.
			var sibling = _theFirstChild;
			for (int i = 0; i < index; ++i)
			{
				sibling = sibling._nextSibling;
			}

			return sibling;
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
		/// <para>该方法是一个关系型方法，需要修改父节点<see cref="Parent"/>的<see cref="ChildCount"/> 信息，
		/// 且需要告知父节点<see cref="Parent"/>清除指向子节点，并移除特殊的指向子节点的关系。
		/// </para>
		/// </remarks>
		public void RemoveFromParent()
		{
			if (_parent != null)
			{
				// Unlinks this node from the parent's ring without checking membership.
				// RemoveChild0 leaves _parent alone, so it is cleared here.
				_parent.RemoveChild0(this);
				_parent = null;
			}
		}

		/// <summary>
		/// 向此节点添加新的子节点，新添加的子节点需要构建成子节点对象后才加入到子节点列表中。
		/// </summary>
		/// <param name="childData">期望加入的子节点。</param>
		/// <returns>过程执行后返回一个类型为<see cref="LinkedTreeNode&lt;T&gt;"/>的子节点对象。</returns>
		public LinkedTreeNode<T> AddChild(T childData)
		{
			// The private constructor sets the parent link and a self-linked ring, so AddChild0
			// only has to splice.
			var child = new LinkedTreeNode<T>(childData, this);
			AddChild0(child);

			return child;
		}

		/// <summary>
		/// 向此节点插入新的子节点，插入的位置是子节点列表的第一个。
		/// </summary>
		/// <param name="childData">期望加入的子节点数据。</param>
		/// <returns>过程执行后返回一个类型为<see cref="LinkedTreeNode&lt;T&gt;"/>的子节点对象。</returns>
		public LinkedTreeNode<T> AddChildAhead(T childData)
		{
			var child = new LinkedTreeNode<T>(childData, this);
			AddChildAhead0(child);

			return child;
		}

		/// <summary>
		/// 从此节点移除指定索引的子节点，并返回子节点中的数据。
		/// </summary>
		/// <param name="index">期望移除的子节点的索引。</param>
		/// <returns>过程执行后返回移除的子节点中的数据。</returns>
		public T RemoveChildAt(int index)
		{
			CheckIndex(index);

			// Same walk as GetChild, to reach the node at index.
			var child = _theFirstChild;
			for (int i = 0; i < index; ++i)
			{
				child = child._nextSibling;
			}

			RemoveChild0(child);
			// RemoveChild0 does not touch the parent link, so it is cleared here; the child keeps
			// its own children.
			child._parent = null;

			return child._data;
		}

		/// <summary>
		/// 将此节点的子节点清除。
		/// </summary>
		public void ClearChildren()
		{
			// The head is read before _theFirstChild is cleared, so the old ring can still be
			// walked; bumping _version invalidates open enumerators.
			++_version;
			var child = _theFirstChild;
			_theFirstChild = null;
			_childCount = 0;

			// With no children there is no ring to walk.
			if (child == null)
			{
				return;
			}

			var loopChild = child;
			do
			{
				loopChild._parent = null;
				// Each old child is re-linked to itself as a lone ring, and its parent link is cleared.
				// The loop stops when it returns to the head.
				var nextChild = loopChild._nextSibling;
				loopChild._nextSibling = loopChild;
				loopChild._prevSibling = loopChild;
				loopChild = nextChild;
			} while (loopChild != child);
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

			// Only LinkedTreeNode parents are accepted; any other implementation is rejected with
			// its full type name.
			var linkedTreeNode = parent as LinkedTreeNode<T>;
			if (linkedTreeNode == null)
			{
				throw new ArgumentOutOfRangeException("parent", parent.GetType().FullName,
					"指定的父节点的类型与期望类型不符，期望类型是：" + typeof(LinkedTreeNode<T>).FullName);
			}

			MoveTo(linkedTreeNode);
		}

		/// <inheritdoc/>
		void ITreeNode<T>.MoveToAhead(ITreeNode<T> parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			var linkedTreeNode = parent as LinkedTreeNode<T>;
			if (linkedTreeNode == null)
			{
				throw new ArgumentOutOfRangeException("parent", parent.GetType().FullName,
					"指定的父节点的类型与期望类型不符，期望类型是：" + typeof(LinkedTreeNode<T>).FullName);
			}

			MoveToAhead(linkedTreeNode);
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
		/// 检查索引是否是有效的。
		/// </summary>
		/// <param name="index">期望检查的子节点的索引。</param>
		private void CheckIndex(int index)
		{
			// Valid indexes are 0 to _childCount - 1, which also keeps the sibling walks within
			// one pass of the ring.
			if (index < 0 || index >= _childCount)
			{
				throw new ArgumentOutOfRangeException("index", index, "指定的索引超出了有效的范围。");
			}
		}

		/// <summary>
		/// 向此节点添加新的子节点，新添加的子节点是已构建好的子节点对象。
		/// </summary>
		/// <param name="child">期望加入的子节点。</param>
		private void AddChild0(LinkedTreeNode<T> child)
		{
			++_version;
			var firstChild = _theFirstChild;
			// An empty list takes the child as its head, relying on the child already being
			// self-linked.
			if (firstChild == null)
			{
				_theFirstChild = child;
			}
			else
			{
				// Splices the child between the last child and the head, which makes it the new
				// last child. Example: ring A, B with head A becomes A, B, C after adding C, with
				// C.next = A and A.prev = C.
				child._nextSibling = firstChild;
				child._prevSibling = firstChild._prevSibling;
				firstChild._prevSibling._nextSibling = child;
				firstChild._prevSibling = child;
			}

			++_childCount;
		}

		/// <summary>
		/// 向此节点插入新的前置子节点，新添加的子节点是已构建好的子节点对象，并将其插入子节列中的第一个位置上。
		/// </summary>
		/// <param name="child">期望加入的子节点。</param>
		private void AddChildAhead0(LinkedTreeNode<T> child)
		{
			++_version;
            var theFirst = _theFirstChild;
			// The splice is the same as in AddChild0; moving the head to the new child is what
			// makes it first instead of last. Example: ring A, B becomes C, A, B.
			if (theFirst != null)
			{
				child._nextSibling = theFirst;
				child._prevSibling = theFirst._prevSibling;
				theFirst._prevSibling._nextSibling = child;
				theFirst._prevSibling = child;
			}

			_theFirstChild = child;
			++_childCount;
		}

		private void RemoveChild0(LinkedTreeNode<T> child)
		{
			++_version;

			// Joins the child's two neighbours to each other. For an only child, both neighbours
			// are the child itself, so this changes nothing.
			child._prevSibling._nextSibling = child._nextSibling;
			child._nextSibling._prevSibling = child._prevSibling;
			
			// When the head is removed, its next sibling becomes the new head.
			if (_theFirstChild == child)
			{
				_theFirstChild = child._nextSibling;
				if (_theFirstChild == child) // 循环一遍回来，说明子节点只有一个子节点
				{
					_theFirstChild = null;
				}
			}

			// Restoring the self-links keeps a detached node a one-element ring, so it can be
			// inserted again later.
			child._nextSibling = child;
			child._prevSibling = child;

			--_childCount;
		}


		/// <summary>
		/// 表示用于<see cref="LinkedTreeNode&lt;T&gt;"/>的枚举器类型。
		/// </summary>
		private class Enumerator : IEnumerator<LinkedTreeNode<T>>, IEnumerator<ITreeNode<T>>
		{
			private readonly LinkedTreeNode<T> _holder;
			private readonly int _anchorVersion;
			/// <summary>
			/// Null until the first MoveNext, which reads the holder's head into it; after that it
			/// marks where the ring closes.
			/// </summary>
			private LinkedTreeNode<T> _theFirst;
			private LinkedTreeNode<T> _current;

			/// <summary>
			/// 初始化<see cref="LinkedTreeNode&lt;T&gt;.Enumerator"/>类的新实例。
			/// </summary>
			/// <param name="holder">期望的子节点的所有者。</param>
			internal Enumerator(LinkedTreeNode<T> holder)
			{
				_holder = holder;
				_anchorVersion = holder._version;
			}

			/// <summary>
			/// 检查数据集合是否已发生变化。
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

			/// <inheritdoc />
			public void Dispose()
			{
			}

			/// <inheritdoc />
			public bool MoveNext()
			{
				CheckVersion();

				// On the first call, or the first after Reset, this starts at the head. With no
				// children it returns false, and later calls retry and still return false.
				if (_theFirst == null)
				{
					_theFirst = _holder._theFirstChild;
					_current = _theFirst;
					return _theFirst != null;
				}

				if (_current == null)
				{
					return false;
				}

				// A next node equal to the starting head means the ring has been walked once;
				// _current then stays null, so further calls return false.
				if (_current._nextSibling == _theFirst)
				{
					_current = null;
					return false;
				}

				_current = _current._nextSibling;
				return true;
			}

			/// <inheritdoc />
			public void Reset()
			{
				CheckVersion();

				// Clearing _theFirst makes the next MoveNext start again from the holder's current
				// head.
				_theFirst = null;
				_current = null;
			}

			/// <inheritdoc/>
			ITreeNode<T> IEnumerator<ITreeNode<T>>.Current
			{
				get { return this.Current; }
			}

			/// <summary>
			/// 获取资源。
			/// </summary>
			public LinkedTreeNode<T> Current
			{
				get { return _current; }
			}

			/// <inheritdoc />
			object System.Collections.IEnumerator.Current
			{
				get
				{
					// Current is null before the first MoveNext and after the end, and the
					// non-generic property throws in that case.
					var current = this.Current;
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
