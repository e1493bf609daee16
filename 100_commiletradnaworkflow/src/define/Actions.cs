namespace com.miletra.dna.workflow.define
{
	using System;
	using System.Collections;
	
	/// <summary> 流程界面菜单操作集合的表示.
	/// </summary>
    [Serializable]
    public class Actions : ICloneable
    {
		public virtual IList List
		{
			get
			{
				return list;
			}
		}
		
		/// <summary> 创建<see cref="Actions"/>的实例.</summary>
		public Actions()
		{
			// The list is never null after construction, so no member checks it.
			list = new ArrayList();
		}
		private ArrayList list;
		
		/// <summary> 将指定的菜单操作追加到集合的末尾.</summary>
		/// <param name="action">要添加的菜单操作;Action对象不能为空
		/// </param>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual void  add(Action action)
		{
			// Duplicates and null are accepted. A null entry later makes find throw
			// NullReferenceException and makes Clone return null.
			list.Add(action);
		}
		
		/// <summary> 将菜单操作插入指定索引处的集合中.</summary>
		/// <param name="index">应插入菜单操作的从零开始的索引位置
		/// </param>
		/// <param name="action">要添加的菜单操作;Action对象不能为空
		/// </param>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual void  add(int index, Action action)
		{
			list.Insert(index, action);
		}
		
		/// <summary> 获取集合中指定索引处的菜单操作.</summary>
		/// <param name="index">要获取的菜单操作从零开始的索引
		/// </param>
		/// <returns> 指定索引处的菜单操作.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual Action get_Renamed(int index)
		{
			return (Action) list[index];
		}
		
		/// <summary> 按操作标识查找指定的菜单操作.</summary>
		/// <returns> 查找的菜单操作;没找到返回null值.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual Action find(int id)
		{
			// Linear scan. With duplicate ids the first in list order wins, and no match returns
			// null.
			System.Collections.IEnumerator it = list.GetEnumerator();
			while (it.MoveNext())
			{
				Action tmp = (Action) it.Current;
                if (tmp.Id == id)
					return tmp;
			}
			return null;
		}
		
		/// <summary> 移除集合中指定索引处的菜单操作。.</summary>
		/// <param name="index">要移除的菜单操作的从零开始的索引
		/// </param>
		/// <returns> 被移除菜单操作实例.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual Action remove(int index)
		{
			// An index outside 0..size()-1 throws ArgumentOutOfRangeException before anything is
			// removed.
			Object ret = list[index];
			list.RemoveAt(index);
			return (Action) ret;
		}
		
		/// <summary> 从<see cref="Actions"/>中移除菜单操作实例.</summary>
		/// <param name="action">要从<see cref="Actions"/>中移除的菜单操作.
		/// </param>
		/// <returns> 是否移除成功.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual bool remove(Action action)
		{
			return SupportClass.ICollectionSupport.Remove(list, action);
		}
		
		/// <summary> 从整个<see cref="Actions"/>中确定菜单操作实例的索引.</summary>
		/// <param name="action">要在<see cref="Actions"/>中定位的菜单操作实例.
		/// </param>
		/// <returns> 如果在列表中找到，则为action 的从零开始的索引；否则为 -1.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual int indexOf(Action action)
		{
			return list.IndexOf(action);
		}
		
		/// <summary> 获取<see cref="Actions"/>中实际包含的菜单操作数.</summary>
		/// <returns> <see cref="Actions"/>中实际包含的菜单操作数.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual int size()
		{
			return list.Count;
		}
		
		/// <summary> 清空集合.</summary>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual void  clear()
		{
			list.Clear();
		}
		
		/// <summary> 将集合中的元素复制到一个新的数组中.</summary>
		/// <returns> 一个 Action[] 数组，包含列表中的所有元素.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual Action[] toArray()
		{
			return (Action[]) (Array) SupportClass.ICollectionSupport.ToArray(list, new Action[0]);
		}
		
		#region ICloneable 成员
		
		/// <summary> 创建一个菜单操作集合副本.
		/// <para/>
		/// 出错时返回 null值.
		/// </summary>
		/// <returns> 菜单操作集合副本.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual Object Clone()
		{
			try
			{
				// The copy gets its own list with every Action cloned, so editing or reordering
				// the copy leaves this collection unchanged. Any exception along the way makes the
				// whole result null.
				Actions tmp = (Actions) MemberwiseClone();
				tmp.list = new ArrayList(size());
				for (int i = 0; i < size(); i++)
					tmp.list.Add((Action) get_Renamed(i).Clone());
				return tmp;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		#endregion
		
		/// <summary> <para/>
		/// 交换2个已存在的菜单操作的位置.
		/// <para/>
		/// 交换index2和index1的位置，即列表中位置为index1的节点与index2位置的节点交换位置
		/// </summary>
		public virtual void  exchange(int index1, int index2)
		{
			// Both indexes must lie in 0..Count-1, otherwise ArgumentException. Equal indexes
			// leave the list unchanged. Example: with A,B,C, exchange(0, 2) gives C,B,A.
			if (!(index1 >= 0 && index1 < list.Count && index2 >= 0 && index2 < list.Count)) throw new System.ArgumentException("非法的索引位置");
			Action value1 = (Action) list[index1];
			Action value2 = (Action) list[index2];
			list[index1] = value2;
			list[index2] = value1;
		}
	}
}
