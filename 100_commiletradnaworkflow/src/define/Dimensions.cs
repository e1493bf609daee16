namespace com.miletra.dna.workflow.define
{
	using System;
	using System.Collections;

	/// <summary> 流程实例的维度模型定义集合.
	/// <para/>
	/// 流程实例有若干维度属性，每个维度是不同的。每个维度的值需要有数据类型的定义。
	/// </summary>
	/// <version> 1.0.0 2007-05-25</version>
	public class Dimensions:ICloneable
	{
		/// <summary> 构建维度.</summary>
		public Dimensions()
		{
			// The list is never null after construction.
			list = new ArrayList();
		}
		private ArrayList list;
		
		
		/// <summary> 添加新的维度到集合的结尾处.</summary>
		/// <param name="dimension">添加的条目;条目不能为null
		/// </param>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual void  add(Dimension dimension)
		{
			// Duplicate names are allowed, but find returns only the first of them. A null entry
			// makes Clone return null.
			list.Add(dimension);
		}

        /// <summary> 添加维度到指定索引位置</summary>
        /// <param name="index">索引位置
        /// </param>
        /// <param name="dimension">维度</param>
        public virtual void add(int index, Dimension dimension)
        {
            list.Insert(index, dimension);
        }
		
		
		/// <summary> 获取集合中指定索引位置的维度信息.</summary>
		/// <param name="index">要获取的维度信息从零开始的索引 对象不能为空
		/// </param>
		/// <returns> 指定索引处的维度信息.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual Dimension get_Renamed(int index)
		{
			return (Dimension) list[index];
		}
		
		
		/// <summary> 按维度名称查找指定的维度.</summary>
		/// <param name="name">要查找的维度名称
		/// </param>
		/// <returns> 查找的维度.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual Dimension find(string name)
		{
			// Case-sensitive match on Name. Entries without a name are skipped, a null argument
			// never matches, and no match returns null.
			System.Collections.IEnumerator it = list.GetEnumerator();
			while (it.MoveNext())
			{
				Dimension tmp = (Dimension) it.Current;
				if (tmp.Name != null && tmp.Name.Equals(name))
					return tmp;
			}
			return null;
		}
		
		
		/// <summary> 移除集合中指定索引处的维度。.</summary>
		/// <param name="index">要移除的维度的从零开始的索引
		/// </param>
		/// <returns> 被移除维度.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual Dimension remove(int index)
		{
			// An index outside 0..size()-1 throws ArgumentOutOfRangeException and removes nothing.
			Object ret = list[index];
			list.RemoveAt(index);
			return (Dimension) ret;
		}
		
		/// <summary> 从<see cref="list"/>维度中移除维度实例.</summary>
		/// <param name="dimension">要从<see cref="list"/>中移除的维度
		/// </param>
		/// <returns> 是否移除成功.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual bool remove(Dimension dimension)
		{
			return SupportClass.ICollectionSupport.Remove(list, dimension);
		}
		
		/// <summary> 获取<see cref="Dimensions"/>中实际包含的维度数.</summary>
		/// <returns> <see cref="Dimensions"/>中实际包含的维度数.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual int size()
		{
			return list.Count;
		}
		
		
		/// <summary> 从整个<see cref="Dimensions"/>中确定维度实例的索引.</summary>
		/// <param name="dimension">要在<see cref="Dimensions"/>中定位的维度实例.
		/// </param>
		/// <returns> 如果在列表中找到，则为dimension 的从零开始的索引；否则为 -1.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual int indexOf(Dimension dimension)
		{
			return list.IndexOf(dimension);
		}
		
		
		/// <summary> 清空集合.</summary>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual void  clear()
		{
			list.Clear();
		}
		
		
		/// <summary> 将集合中的元素复制到一个新的数组中.</summary>
		/// <returns> 一个 Dimension[] 数组，包含列表中的所有元素.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual Dimension[] toArray()
		{
			return (Dimension[]) (Array) SupportClass.ICollectionSupport.ToArray(list, new Dimension[0]);
		}
		
		#region ICloneable 成员
		
		/// <summary> 创建一个维度集合副本.</summary>
		/// <returns> 维度集合副本;出错时返回 null值.
		/// </returns>
		/// <API tool="jdoc" annotation="teamwork-tools"/>
		public virtual Object Clone()
		{
			try
			{
				Dimensions tmp = (Dimensions) MemberwiseClone();
				// Each Dimension is cloned, so the copy holds its own entries. Any exception makes
				// the result null.
				tmp.list = new ArrayList(size());
				for (int i = 0; i < size(); i++)
					tmp.list.Add(((Dimension) list[i]).Clone());
				return tmp;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		#endregion
	}
}
