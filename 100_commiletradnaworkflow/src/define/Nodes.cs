namespace com.miletra.dna.workflow.define{
	
	using System;
	
	[Serializable]
	public class Nodes:System.ICloneable
	{
		/// <summary>
		/// Returns the first node in list order whose type is START, or null if there is none. The
		/// reference comparison holds because each NodeType exists only as one static instance.
		/// </summary>
		public virtual Node StartNode
		{
			get
			{
				Node node;
				for (int i = 0, len = list.Count; i < len; i++)
				{
					node = (Node) list[i];
					if (node.NodeType == NodeType.START)
						return node;
				}
				return null;
			}
			
		}
		//用于保存节点的链表
		private System.Collections.ArrayList list;
		
		public Nodes()
		{
			list = new System.Collections.ArrayList();
		}
		
		/// <summary> 向链表结尾添加一个节点
		/// </summary>
		/// <param name="node">希望添加的节点
		/// </param>
		public virtual void  add(Node node)
		{
			list.Add(node);
		}
		
		/// <summary> 向链表指定位置添加一个节点
		/// </summary>
		/// <param name="index">指定的位置
		/// </param>
		/// <param name="node">希望添加的节点
		/// </param>
		public virtual void  add(int index, Node node)
		{
			list.Insert(index, node);
		}
		
		/// <summary> 获取链表中指定位置的节点
		/// </summary>
		/// <param name="index">节点在链表中的位置
		/// </param>
		/// <returns> 获取到的节点
		/// </returns>
		public virtual Node get_Renamed(int index)
		{
			return (Node) list[index];
		}
		
		/// <summary> 删除链表中指定位置的节点
		/// </summary>
		/// <param name="index">要删除的节点在链表中的位置
		/// </param>
		/// <returns> 返回被删除的节点
		/// </returns>
		public virtual Node remove(int index)
		{
			System.Object node = list[index];
			list.RemoveAt(index);
			return (Node) node;
		}
		
		/// <summary> 删除链表中指定的节点
		/// </summary>
		/// <param name="node">要删除的节点
		/// </param>
		/// <returns> 如果删除成功则返回true
		/// </returns>
		public virtual bool remove(Node node)
		{
			return SupportClass.ICollectionSupport.Remove(list, node);
		}
		
		
		/// <summary> 获取链表中节点的数量
		/// </summary>
		/// <returns> 节点的真实数量
		/// </returns>
		public virtual int size()
		{
			return list.Count;
		}
		
		/// <summary> 获取给定节点在链表中的索引值
		/// </summary>
		/// <param name="node">给定的节点
		/// </param>
		/// <returns> 获取到的节点在链表中的索引值
		/// </returns>
		public virtual int indexOf(Node node)
		{
			return list.IndexOf(node);
		}
		
		/// <summary> 获取给定名称的节点
		/// </summary>
		/// <param name="name">给定的名称
		/// </param>
		/// <returns> 查询到的节点,如果没有查询到则返回 null
		/// </returns>
		public virtual Node find(System.String name)
		{
			System.Collections.IEnumerator enumerator = list.GetEnumerator();
			Node node;
			while (enumerator.MoveNext())
			{
				node = (Node) enumerator.Current;
				// Nodes with a null name are skipped. The match is case-sensitive, and the first
				// match in list order wins, so a later node with the same name is never found.
				if (node.Name != null && node.Name.Equals(name))
					return node;
			}
			return null;
		}
		
		/// <summary> 清空链表
		/// </summary>
		public virtual void  clear()
		{
			list.Clear();
		}
		
		/// <summary> 返回当前链表的数组形式
		/// </summary>
		public virtual Node[] toArray()
		{
			return (Node[]) SupportClass.ICollectionSupport.ToArray(list, new Node[0]);
		}
		
		/// <summary> 克隆一个新的链表
		/// </summary>
		/// <returns> 克隆之后的链表对象
		/// </returns>
		public virtual System.Object Clone()
		{
			try
			{
                // MemberwiseClone leaves the copy pointing at the same list as the original. That
                // list is replaced before anything is added, so the two objects never share it.
                Nodes retValue = (Nodes)MemberwiseClone();	// 浅克隆
				
				retValue.list = new System.Collections.ArrayList(size());
				
				// Each node is cloned in turn, so changing a node in the copy does not change the
				// original's node.
				for (int i = 0; i < size(); i++)	// 深克隆
					retValue.list.Add(((Node) list[i]).Clone());
				
				return retValue;
			}
			catch (System.Exception)
			{
				// Any exception during copying makes Clone return null rather than propagate it,
				// so callers must check the result.
				return null;
			}
		}
		
		/// <summary> 交换两个节点在链表中的位置
		/// </summary>
		/// <param name="index1">要交换的第一个节点在链表中的位置
		/// </param>
		/// <param name="index2">要交换的第二个节点在链表中的位置
		/// </param>
		/// <throws>  ArgumentException 非法的索引位置抛出该异常 </throws>
		public virtual void  exchange(int index1, int index2)
		{
			if (!(index1 >= 0 && index1 <= list.Count && index2 >= 0 && index2 <= list.Count))
				throw new System.ArgumentException("非法的索引位置");
			Node node1 = (Node) list[index1];
			Node node2 = (Node) list[index2];
			list[index1] = node2;
			list[index2] = node1;
		}
	}
}
