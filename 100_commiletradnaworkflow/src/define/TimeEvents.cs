/*
 * Keeps an ordered list of TimeEvent settings with index-based add, get, remove and swap, plus
 * lookup by name. Clone gives a new list of cloned TimeEvent objects, so changing an event in the
 * copy does not affect the original.
 */
namespace com.miletra.dna.workflow.define{
	
	using System;
	
	/// <summary> 时间事件列表对象</summary>
	[Serializable]
	public class TimeEvents : System.ICloneable
	{
		private System.Collections.ArrayList list;

		public TimeEvents()
		{
			list = new System.Collections.ArrayList();
		}
		
		/// <summary> 向链表尾部添加一个时间事件</summary>
		public virtual void  add(TimeEvent timeEvent)
		{
			list.Add(timeEvent);
		}
		
		/// <summary> 向链表中指定位置添加一个时间事件</summary>
		public virtual void  add(int index, TimeEvent timeEvent)
		{
			list.Insert(index, timeEvent);
		}
		
		/// <summary> 获取指定下标的时间事件定义</summary>
		public virtual TimeEvent get_Renamed(int index)
		{
			return (TimeEvent) list[index];
		}
		
		public virtual TimeEvent find(System.String name)
		{
			System.Collections.IEnumerator enumerator = list.GetEnumerator();
			TimeEvent timeEvent;
			while (enumerator.MoveNext())
			{
				timeEvent = (TimeEvent) enumerator.Current;
				// Returns the first match in list order. Names are compared exactly, unlike
				// Parameters.find, which ignores case. Entries with a null Name are skipped, and
				// find(null) returns null.
				if (timeEvent.Name != null && timeEvent.Name.Equals(name))
					return timeEvent;
			}
			return null;
		}
		
		/// <summary> 删除指定的时间事件定义</summary>
		public virtual TimeEvent remove(int index)
		{
			// An out-of-range index throws ArgumentOutOfRangeException before anything is removed.
			System.Object timeEvent = list[index];
			list.RemoveAt(index);
			return (TimeEvent) timeEvent;
		}
		
		/// <summary> 删除指定的时间事件定义</summary>
		public virtual bool remove(TimeEvent timeEvent)
		{
			return SupportClass.ICollectionSupport.Remove(list, timeEvent);
		}
		
		/// <summary> 时间事件列表对象大小</summary>
		public virtual int size()
		{
			return list.Count;
		}
		
		/// <summary> 获取制定的时间事件定义位置</summary>
		public virtual int indexOf(TimeEvent timeEvent)
		{
			// IndexOf relies on Equals, which TimeEvent does not override, so only the same object
			// is found and a look-alike gives -1.
			return list.IndexOf(timeEvent);
		}
		
		/// <summary> 清空列表对象</summary>
		public virtual void  clear()
		{
			list.Clear();
		}
		
		/// <summary> 获取数据时间事件定义对象数组</summary>
		public virtual TimeEvent[] toArray()
		{
			return (TimeEvent[]) SupportClass.ICollectionSupport.ToArray(list, new TimeEvent[0]);
		}
		
		/// <summary> 克隆时间事件定义列表对象</summary>
		public virtual System.Object Clone()
		{
			try
			{
				TimeEvents retValue = (TimeEvents) MemberwiseClone();

                retValue.list = new System.Collections.ArrayList(size());

                // If an entry is null, this loop throws and the catch makes Clone return null.
                for (int i = 0; i < size(); i++)
                    retValue.list.Add(((TimeEvent)list[i]).Clone());

                return retValue;
            }
			catch (System.Exception)
			{
				return null;
			}
		}
		
		/// <summary> 交换列表中的成员位置</summary>
		public virtual void  exchange(int index1, int index2)
		{
			if (!(index1 >= 0 && index1 <= list.Count && index2 >= 0 && index2 <= list.Count))
				throw new System.ArgumentException("非法的索引位置");
			// Reads both entries before writing either, so a swap with the same index changes
			// nothing.
			TimeEvent temp1 = (TimeEvent) list[index1];
			TimeEvent temp2 = (TimeEvent) list[index2];
			list[index1] = temp2;
			list[index2] = temp1;
		}
	}
}
