namespace com.miletra.dna.workflow.define{
	
	using System;
	
	/// <summary> 流程定义中的参数定义列表对象
	/// 
	/// </summary>
	/// <seealso cref="Parameter">
	/// </seealso>
	[Serializable]
	public class Parameters : System.ICloneable
	{
		/// <summary>
		/// Returns the live internal list, not a copy; changes made through it change this object.
		/// </summary>
		public virtual System.Collections.IList List
		{
			get
			{
				return list;
			}
			
		}
		/// <summary> 用于保存<see cref="Parameter">Parameter</see>对象的链表
		/// </summary>
		private System.Collections.ArrayList list;
		
		public Parameters()
		{
			list = new System.Collections.ArrayList();
		}
		
		/// <summary> 向链表的尾部增加一个Parameter对象
		/// </summary>
		/// <param name="parameter">要增加的Parameter对象
		/// </param>
		public virtual void  add(Parameter parameter)
		{
			list.Add(parameter);
		}
		
		/// <summary> 向链表的指定位置增加一个Parameter对象
		/// </summary>
		/// <param name="index">指定的位置
		/// </param>
		/// <param name="parameter">要增加的Parameter对象
		/// </param>
		public virtual void  add(int index, Parameter parameter)
		{
			list.Insert(index, parameter);
		}
		
		/// <summary> 获取链表中指定位置的Parameter对象
		/// </summary>
		/// <param name="index">Parameter对象在链表中的位置
		/// </param>
		/// <returns> 获取到的Parameter对象
		/// </returns>
		public virtual Parameter get_Renamed(int index)
		{
			return (Parameter) list[index];
		}
		
		/// <summary> 获取链表中指定名称的Parameter对象
		/// </summary>
		/// <param name="name">要获取的Parameter名称
		/// </param>
		/// <returns> 获取到的Parameter对象
		/// </returns>
		public virtual Parameter find(System.String name)
		{
			System.Collections.IEnumerator enumerator = list.GetEnumerator();
			Parameter parameter;
			while (enumerator.MoveNext())
			{
				parameter = (Parameter) enumerator.Current;
				// Matching ignores case through ToUpper in the current culture, so "amount" finds
				// "Amount". Nodes.find and TimeEvents.find are case-sensitive instead. A null name
				// throws once a parameter with a non-null name is reached; an empty list returns
				// null.
				if (parameter.Name != null && parameter.Name.ToUpper().Equals(name.ToUpper()))
					return parameter;
			}
			return null;
		}
		
		/// <summary> 删除链表中指定位置的Parameter对象
		/// </summary>
		/// <param name="index">要删除的Parameter对象的位置
		/// </param>
		/// <returns> 删除之后的Parameter对象
		/// </returns>
		public virtual Parameter remove(int index)
		{
			// An invalid index throws ArgumentOutOfRangeException here, before anything is
			// removed.
			System.Object parameter = list[index];
			list.RemoveAt(index);
			return (Parameter) parameter;
		}
		
		/// <summary> 删除链表中指定的Parameter对象
		/// </summary>
		/// <param name="parameter">要删除的Parameter对象
		/// </param>
		/// <returns> 删除成功返回<b>true</b>
		/// </returns>
		public virtual bool remove(Parameter parameter)
		{
			return SupportClass.ICollectionSupport.Remove(list, parameter);
		}
		
		/// <summary> 获取链表中Parameter类型的数量
		/// </summary>
		/// <returns> 链表中Parameter类型的数量
		/// </returns>
		public virtual int size()
		{
			return list.Count;
		}
		
		/// <summary> 获取链表中给定Parameter对象的位置
		/// </summary>
		/// <param name="parameter">给定的Parameter对象
		/// </param>
		/// <returns> 给定Parameter对象的位置
		/// </returns>
		public virtual int indexOf(Parameter parameter)
		{
			return list.IndexOf(parameter);
		}
		
		/// <summary> 清空链表
		/// </summary>
		public virtual void  clear()
		{
			list.Clear();
		}
		
		/// <summary> 返回链表的数组形式
		/// </summary>
		/// <returns> 链表的数组形式
		/// </returns>
		public virtual Parameter[] toArray()
		{
			return (Parameter[]) SupportClass.ICollectionSupport.ToArray(list, new Parameter[0]);
		}
		
		/// <summary> 复制一份新的Parameters对象
		/// </summary>
		/// <returns> 复制之后的Parameters对象
		/// </returns>
		public virtual System.Object Clone()
		{
			try
			{
				// The copy's list is replaced before filling, so the original and the copy never
				// share a list.
				Parameters retValue = (Parameters) MemberwiseClone();
				
				retValue.list = new System.Collections.ArrayList(size());
				
				// Each Parameter is cloned, so the copies can be edited without affecting the
				// original.
				for (int i = 0; i < size(); i++)
					retValue.list.Add(((Parameter) list[i]).Clone());
				
				return retValue;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		
		/// <summary> 交换链表中两个位置上的Parameter对象
		/// </summary>
		/// <param name="index1">要交换的Parameter对象之一的位置
		/// </param>
		/// <param name="index2">要交换的Parameter对象之一的位置
		/// </param>
		public virtual void  exchange(int index1, int index2)
		{
			if (!(index1 >= 0 && index1 <= list.Count && index2 >= 0 && index2 <= list.Count))
				throw new System.ArgumentException("非法的索引位置");
			// Both items are read before either slot is written, so swapping an index with itself
			// leaves the list unchanged.
			Parameter temp1 = (Parameter) list[index1];
			Parameter temp2 = (Parameter) list[index2];
			list[index1] = temp2;
			list[index2] = temp1;
		}
	}
}
