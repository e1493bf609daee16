namespace com.miletra.dna.workflow.define{

	using System;
	
	/// <summary> <p>
	/// 流程定义中的参数映射列表
	/// </p>
	/// 
	/// <p>
	/// 参数映射列表中保存的是多个{@link ParameterMap ParameterMap}对象
	/// </p>
	/// 
	/// </summary>
	/// <seealso cref="ParameterMap">
	/// </seealso>
	[Serializable]
	public class ParameterMaps : System.ICloneable
	{
		/// <summary>
		/// Returns the live internal list, not a copy. Changes made through it change this object.
		/// An item of another type added through it makes the casts in get_Renamed, cleanEmpty and
		/// Clone throw.
		/// </summary>
		public virtual System.Collections.IList List
		{
			get
			{
				return list;
			}
			
		}
		/// <summary> 判断参数映射列表是否为空
		/// 
		/// </summary>
		/// <seealso cref="com.miletra.dna.workflow.engine.IParameterMapping.Empty">
		/// </seealso>
		public virtual bool Empty
		{
			get
			{
				// True only when there are no entries. It does not consider whether the entries
				// themselves are empty.
				return list.Count == 0;
			}
		}

        private const long serialVersionUID = -2473018975377166002L;

        /// <summary> 保存参数映射对象的链表
		/// </summary>
        private System.Collections.ArrayList list;
		
		public ParameterMaps()
		{
			list = new System.Collections.ArrayList();
		}
		
		/// <summary> 向链表的尾部增加一个ParameterMap对象
		/// </summary>
		/// <param name="parameterMap">增加的ParameterMap对象
		/// </param>
		/// <returns> 返回是否增加成功
		/// </returns>
		public virtual bool add(ParameterMap parameterMap)
		{
			// ArrayList.Add returns the new index, which is never negative, so this returns true
			// whenever Add does not throw.
			return list.Add(parameterMap) >= 0;
		}
		
		/// <summary> 向链表的指定位置增加一个ParameterMap对象
		/// </summary>
		/// <param name="index">指定的位置
		/// </param>
		/// <param name="parameterMap">增加的ParameterMap对象
		/// </param>
		public virtual void  add(int index, ParameterMap parameterMap)
		{
			list.Insert(index, parameterMap);
		}
		
		/// <summary> 获取链表中指定位置上的ParameterMap对象
		/// </summary>
		/// <param name="index">ParameterMap对象在链表中的位置
		/// </param>
		/// <returns> 返回链表中指定位置上的ParameterMap对象
		/// </returns>
		public virtual ParameterMap get_Renamed(int index)
		{
			return (ParameterMap) list[index];
		}
		
		/// <summary> 删除链表中指定的位置上的ParameterMap对象
		/// </summary>
		/// <param name="index">要删除的ParameterMap对象在链表中的位置
		/// </param>
		/// <returns> 返回删除掉的ParameterMap对象
		/// </returns>
		public virtual ParameterMap remove(int index)
		{
			System.Object temp = list[index];
			list.RemoveAt(index);
			return (ParameterMap) temp;
		}
		
		/// <summary> 删除链表中的指定对象
		/// </summary>
		/// <param name="parameterMap">要删除的ParameterMap对象
		/// </param>
		/// <returns> 如果成功删除则返回<code>true</code> 
		/// </returns>
		public virtual bool remove(ParameterMap parameterMap)
		{
			return SupportClass.ICollectionSupport.Remove(list, parameterMap);
		}
		
		/// <summary> 获取链表中ParameterMap对象的个数
		/// </summary>
		/// <returns> 链表中ParameterMap对象的个数
		/// </returns>
		public virtual int size()
		{
			return list.Count;
		}
		
		/// <summary> 获取链表中指定ParameterMap对象的位置
		/// </summary>
		/// <param name="parameterMap">要查询的ParameterMap对象
		/// </param>
		/// <returns> ParameterMap对象的位置
		/// </returns>
		public virtual int indexOf(ParameterMap parameterMap)
		{
			return list.IndexOf(parameterMap);
		}
		
		/// <summary> 清除链表中的所有ParameterMap对象</summary>
		public virtual void  clear()
		{
			list.Clear();
		}
		
		/// <summary> 返回链表的数组形式
		/// </summary>
		/// <returns> 链表的数组形式
		/// </returns>
		public virtual ParameterMap[] toArray()
		{
			return (ParameterMap[]) SupportClass.ICollectionSupport.ToArray(list, new ParameterMap[0]);
		}
		
		/// <summary> 返回<see cref="com.miletra.dna.workflow.engine.IParameterMapping">IParameterMapping</see>接口的数组形式
		/// </summary>
		/// <returns> <see cref="com.miletra.dna.workflow.engine.IParameterMapping">IParameterMapping</see>接口的数组形式
		/// </returns>
		public virtual com.miletra.dna.workflow.engine.IParameterMapping[] toIArray()
		{
			// Every element must implement IParameterMapping; ParameterMap does.
			return (com.miletra.dna.workflow.engine.IParameterMapping[]) SupportClass.ICollectionSupport.ToArray(list, new com.miletra.dna.workflow.engine.IParameterMapping[0]);
		}
		
		/// <summary> 复制一份ParameterMaps对象
		/// </summary>
		/// <returns> 复制后的新ParameterMaps对象
		/// </returns>
		public virtual System.Object Clone()
		{
			try
			{
				// The copy's list is replaced before filling, so original and copy never share a
				// list.
				ParameterMaps retValue = (ParameterMaps) MemberwiseClone();
				
				retValue.list = new System.Collections.ArrayList(size());
				
				// Entries are cloned one by one, so editing a copied map leaves the original's map
				// unchanged.
				for (int i = 0; i < size(); i++)
					retValue.list.Add(((ParameterMap) get_Renamed(i)).Clone());
				
				return retValue;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		
		/// <summary> 交换ParameterMaps中的两个ParameterMap的位置
		/// </summary>
		/// <param name="index1">要交换的第一个ParameterMap的位置
		/// </param>
		/// <param name="index2">要交换的第二个ParameterMap的位置
		/// </param>
		public virtual void  exchange(int index1, int index2)
		{
			if (!(index1 >= 0 && index1 <= list.Count && index2 >= 0 && index2 <= list.Count))
				throw new System.ArgumentException("非法的索引位置");
			ParameterMap temp1 = (ParameterMap) list[index1];
			ParameterMap temp2 = (ParameterMap) list[index2];
			list[index1] = temp2;
			list[index2] = temp1;
		}
		
		/// <summary> 清除掉所有空的参数映射</summary>
		public virtual void  cleanEmpty()
		{
			// Walks from the end so that RemoveAt never shifts an unvisited item into the current
			// slot. Walking forward over [empty, empty, set] would remove the first item and skip
			// the second.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (((ParameterMap) list[i]).Empty)
				{
					list.RemoveAt(i);
				}
			}
		}
		
		public virtual bool contains(System.Object o)
		{
			// ArrayList.Contains uses Equals, which ParameterMap does not override. Matching is
			// therefore by reference, so a clone of a contained map is not found.
			return list.Contains(o);
		}
		
		public virtual bool containsAll(System.Collections.ICollection c)
		{
			// A null collection gives false, while an empty one gives true.
			if (c == null)
				return false;
			// Each item is checked with the same reference match as contains.
			foreach (System.Object o in c)
			{
				if (!list.Contains(o))
					return false;
			}
			return true;
		}
		
		public virtual bool remove(System.Object o)
		{
			return SupportClass.ICollectionSupport.Remove(list, o);
		}
		
		public virtual bool removeAll(System.Collections.ICollection c)
		{
			return SupportClass.ICollectionSupport.RemoveAll(list, c);
		}
		
		public virtual bool retainAll(System.Collections.ICollection c)
		{
			return SupportClass.ICollectionSupport.RetainAll(list, c);
		}
	}
}
