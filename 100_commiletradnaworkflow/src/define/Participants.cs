namespace com.miletra.dna.workflow.define{
	
	using System;
	
	/// <summary> <p>
	/// 流程定义中的参与者定义列表对象
	/// </p><p>
	/// 参与者列表中保存的是多个Participant对象
	/// </p>
	/// 
	/// 
	/// </summary>
	/// <seealso cref="Participant">
	/// </seealso>
	[Serializable]
	public class Participants : System.ICloneable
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

        /// <summary> 保存Participant对象的链表
		/// </summary>
		private System.Collections.ArrayList list;
		
		/// <summary> 构造函数</summary>
		public Participants()
		{
			list = new System.Collections.ArrayList();
		}
		
		/// <summary> 向链表尾部增加一个Participant对象
		/// </summary>
		/// <param name="participant">要增加的Participant对象
		/// </param>
		public virtual void  add(Participant participant)
		{
			list.Add(participant);
		}
		
		/// <summary> 向链表指定位置增加一个链表对象
		/// </summary>
		/// <param name="index">指定的位置
		/// </param>
		/// <param name="participant">要增加的Participant对象
		/// </param>
		public virtual void  add(int index, Participant participant)
		{
			list.Insert(index, participant);
		}
		
		/// <summary> 得到链表中指定位置的Participant对象
		/// </summary>
		/// <param name="index">指定的位置
		/// </param>
		/// <returns> 指定位置的Participant对象
		/// </returns>
		public virtual Participant get_Renamed(int index)
		{
			return (Participant) list[index];
		}
		
		/// <summary> 删除链表中指定位置的Participant对象
		/// </summary>
		/// <param name="index">指定的位置
		/// </param>
		/// <returns> 链表中被删除的Participant对象
		/// </returns>
		public virtual Participant remove(int index)
		{
			// An invalid index throws ArgumentOutOfRangeException here, before anything is
			// removed.
			System.Object participant = list[index];
			list.RemoveAt(index);
			return (Participant) participant;
		}
		
		/// <summary> 删除链表中指定的Participant对象
		/// </summary>
		/// <param name="participant">要删除的Participant对象
		/// </param>
		/// <returns> 删除成功返回<code>true</code> 
		/// </returns>
		public virtual bool remove(Participant participant)
		{
			return SupportClass.ICollectionSupport.Remove(list, participant);
		}
		
		/// <summary> 获取链表中Participant对象的个数
		/// </summary>
		/// <returns> 链表中Participant对象的个数
		/// </returns>
		public virtual int size()
		{
			return list.Count;
		}
		
		/// <summary> 获取指定对象的位置索引值
		/// </summary>
		/// <param name="participant">要获取的Participant对象
		/// </param>
		/// <returns> 制定Participant对象的位置索引
		/// </returns>
		public virtual int indexOf(Participant participant)
		{
			return list.IndexOf(participant);
		}
		
		/// <summary> 清空链表中的所有Participant对象</summary>
		public virtual void  clear()
		{
			list.Clear();
		}
		
		/// <summary> 获取链表的数组形式
		/// </summary>
		/// <returns> 链表的数组形式
		/// </returns>
		public virtual Participant[] toArray()
		{
			return (Participant[]) SupportClass.ICollectionSupport.ToArray(list, new Participant[0]);
		}
		
		/// <summary> 克隆一个Participants对象
		/// </summary>
		/// <returns> 克隆后的新Participants对象
		/// </returns>
		public virtual System.Object Clone()
		{
			try
			{
				// The copy's list is replaced before filling, so original and copy never share a
				// list.
				Participants retValue = (Participants) MemberwiseClone();
				retValue.list = new System.Collections.ArrayList(size());
				// Each Participant is cloned, so editing a copied participant leaves the original
				// unchanged.
				for (int i = 0; i < size(); i++)
					retValue.list.Add(((Participant) list[i]).Clone());
				return retValue;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		
		/// <summary> 交换Participants中两个Participant对象的位置
		/// </summary>
		/// <param name="index1">要交换的第一个Participant对象的位置
		/// </param>
		/// <param name="index2">要交换的第二个Participant对象的位置
		/// </param>
		public virtual void  exchange(int index1, int index2)
		{
			if (!(index1 >= 0 && index1 <= list.Count && index2 >= 0 && index2 <= list.Count))
				throw new System.ArgumentException("非法的索引位置");
			// Both items are read before either slot is written, so swapping an index with itself
			// leaves the list unchanged.
			Participant temp1 = (Participant) list[index1];
			Participant temp2 = (Participant) list[index2];
			list[index1] = temp2;
			list[index2] = temp1;
		}
	}
}
