/*
 * Keeps an ordered list of Point coordinates with index-based add, get, remove and swap
 * operations. Clone builds a new list and clones each Point, so editing a coordinate in the copy
 * leaves the original untouched.
 */
namespace com.miletra.dna.workflow.define{
	
	using System;
	
	/// <summary> 流程图的各个点的集合
	/// 
	/// </summary>
	/// <seealso cref="Point">
	/// </seealso>
	[Serializable]
	public class Points : System.ICloneable
	{

		/// <summary> 保存坐标对象的队列</summary>
		private System.Collections.ArrayList list;
		
		/// <summary> 初始化坐标列表对象</summary>
		public Points()
		{
			list = new System.Collections.ArrayList();
		}
		
		/// <summary> 添加一个点</summary>
		public virtual void  add(Point point)
		{
			list.Add(point);
		}
		
		/// <summary> 在指定位置增加一个点</summary>
		public virtual void  add(int index, Point point)
		{
			list.Insert(index, point);
		}
		
		/// <summary> 获取指定位置的坐标</summary>
		public virtual Point get_Renamed(int index)
		{
			return (Point) list[index];
		}
		
		/// <summary> 删除指定位置的坐标</summary>
		public virtual Point remove(int index)
		{
			// An index outside 0 to size()-1 throws ArgumentOutOfRangeException from the list
			// before anything is removed.
			System.Object point = list[index];
			list.RemoveAt(index);
			return (Point) point;
		}
		
		/// <summary> 删除指定的坐标</summary>
		public virtual bool remove(Point point)
		{
			return SupportClass.ICollectionSupport.Remove(list, point);
		}
		
		/// <summary> 获取当前点集合的大小</summary>
		public virtual int size()
		{
			return list.Count;
		}
		
		/// <summary> 获取指定的坐标的位置索引</summary>
		public virtual int indexOf(Point point)
		{
			// ArrayList.IndexOf uses Equals, and Point does not override it, so only the same
			// object is found; a different Point with equal x and y gives -1.
			return list.IndexOf(point);
		}
		
		/// <summary> 清空坐标的集合</summary>
		public virtual void  clear()
		{
			list.Clear();
		}
		
		/// <summary> 获取坐标集合的数组形式</summary>
		public virtual Point[] toArray()
		{
			return (Point[]) SupportClass.ICollectionSupport.ToArray(list, new Point[0]);
		}
		
		/// <summary> 克隆一个坐标集合对象</summary>
		public virtual System.Object Clone()
		{
			try
			{
				Points retValue = (Points) MemberwiseClone();
				retValue.list = new System.Collections.ArrayList(size());
				// A null entry would throw inside this loop, and the catch below then makes Clone
				// return null.
				for (int i = 0; i < size(); i++)
					retValue.list.Add(((Point) list[i]).Clone());
				return retValue;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		
		/// <summary> 交换集合中的两个坐标的位置</summary>
		public virtual void  exchange(int index1, int index2)
		{
			if (!(index1 >= 0 && index1 <= list.Count && index2 >= 0 && index2 <= list.Count))
				throw new System.ArgumentException("非法的索引位置");
			// Both items are read before either is written, so swapping an index with itself
			// leaves the list unchanged.
			Point temp1 = (Point) list[index1];
			Point temp2 = (Point) list[index2];
			list[index1] = temp2;
			list[index2] = temp1;
		}
	}
}
