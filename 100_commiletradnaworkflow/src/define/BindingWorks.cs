namespace com.miletra.dna.workflow.define
{
	using System;
	using System.Collections;
	
	/// <summary> 工作描述绑定集.
	/// <para/>
	/// 一个节点可以绑定多个工作.
	/// 
	/// </summary>
	/// <version> 1.0.0 2007-05-25</version>
	[Serializable]
	public class BindingWorks:ICloneable
	{
		/// <summary> 构造BindingWorks实体</summary>
		public BindingWorks()
		{
			// The list is never null after construction.
			list = new System.Collections.ArrayList();
		}
		private ArrayList list;
		
		
		/// <summary> 添加工作绑定</summary>
		/// <param name="bindingWork">工作绑定; 不能为null</param>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual void  add(BindingWork bindingWork)
		{
			// Null is accepted here, but Clone then returns null because each entry is cloned.
			list.Add(bindingWork);
		}
		
		/// <summary> 添加工作绑定到指定位置</summary>
		/// <param name="index">位置
		/// </param>
		/// <param name="bindingWork">工作绑定
		/// </param>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual void  add(int index, BindingWork bindingWork)
		{
			list.Insert(index, bindingWork);
		}
		
		/// <summary> 返回指定位置的工作绑定</summary>
		/// <param name="index">位置
		/// </param>
		/// <returns> 指定位置的工作绑定
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual BindingWork get_Renamed(int index)
		{
			return (BindingWork) list[index];
		}
		
		/// <summary> 按标识查找工作绑定</summary>
		/// <param name="handler">工作绑定的标识
		/// </param>
		/// <returns> 查找的工作绑定
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual BindingWork find(String handler)
		{
			// Matching is by Handler with case-sensitive String.Equals. Entries without a Handler
			// are skipped, a null argument never matches, and the first match wins.
			System.Collections.IEnumerator it = list.GetEnumerator();
			while (it.MoveNext())
			{
				BindingWork tmp = (BindingWork) it.Current;
				if (tmp.Handler != null && tmp.Handler.Equals(handler))
					return tmp;
			}
			return null;
		}
		
		/// <summary> 删除指定位置的工作绑定</summary>
		/// <param name="index">位置
		/// </param>
		/// <returns> 删除的绑定为工作绑定
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual BindingWork remove(int index)
		{
			// An index outside 0..size()-1 throws ArgumentOutOfRangeException and removes nothing.
			Object ret = list[index];
			list.RemoveAt(index);
			return (BindingWork) ret;
		}
		
		/// <summary> 删除工作绑定</summary>
		/// <param name="bindingWork">工作绑定
		/// </param>
		/// <returns> 是否移除
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual bool remove(BindingWork bindingWork)
		{
			return SupportClass.ICollectionSupport.Remove(list, bindingWork);
		}
		
		
		/// <summary> 获取绑定工作数目</summary>
		/// <returns> 绑定工作数目
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual int size()
		{
			return list.Count;
		}
		
		
		/// <summary> 确定条目的索引</summary>
		/// <param name="bindingWork">绑定的条目
		/// </param>
		/// <returns> 条目的索引
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual int indexOf(BindingWork bindingWork)
		{
			return list.IndexOf(bindingWork);
		}
		
		
		/// <summary> 清空集合</summary>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual void  clear()
		{
			list.Clear();
		}
		
		
		/// <summary> 获取集合中的工作绑定集</summary>
		/// <returns> 集合中的工作绑定集
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual BindingWork[] toArray()
		{
			return (BindingWork[]) (Array) SupportClass.ICollectionSupport.ToArray(list, new BindingWork[0]);
		}
		
		#region ICloneable 成员
		
		public virtual Object Clone()
		{
			try
			{
				BindingWorks tmp = (BindingWorks) MemberwiseClone();
				// Each BindingWork is cloned together with its parameter maps, so the copy shares
				// no entries with this collection.
				tmp.list = new ArrayList(size());
				for (int i = 0; i < size(); i++)
					tmp.list.Add(((BindingWork) list[i]).Clone());
				return tmp;
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		
		#endregion
		/// <summary> <para/>
		/// 交换2个已存在的工作的位置.
		/// <para/>
		/// 交换index2和index1的位置，即列表中位置为index1的节点与index2位置的节点交换位置
		/// </summary>
		public virtual void  exchange(int index1, int index2)
		{
			// Both indexes must lie in 0..Count-1, otherwise ArgumentException. Example: with
			// A,B,C, exchange(1, 2) gives A,C,B.
			if (!(index1 >= 0 && index1 < list.Count && index2 >= 0 && index2 < list.Count)) throw new System.ArgumentException("非法的索引位置");
			BindingWork value1 = (BindingWork) list[index1];
			BindingWork value2 = (BindingWork) list[index2];
			list[index1] = value2;
			list[index2] = value1;
		}
	}
}
