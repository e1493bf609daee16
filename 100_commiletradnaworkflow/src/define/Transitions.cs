/*
 * Keeps a workflow graph's transitions in an ArrayList in insertion order, with list operations by
 * index and lookup by transition name. Name lookups scan linearly and stop at the first match, so
 * duplicate names resolve to the earliest entry. Clone builds a new list of cloned transitions,
 * and Workflow.Clone relies on that before re-linking nodes to them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.miletra.dna.workflow.define
{
    /// <summary>
    /// 工作流图中转换的集合
    /// </summary>
	[Serializable]
    public class Transitions : System.ICloneable
    {
        public Transitions()
        {
            list = new ArrayList();
        }

        public virtual void add(Transition transition)
        {
            list.Add(transition);
        }

        public virtual void add(int index, Transition transition)
        {
            list.Insert(index, transition);
        }

        public virtual Transition get_Renamed(int index)
        {
            return (Transition)list[index];
        }

        /// <summary>
        /// Returns the first transition whose Name equals the argument; transitions with a null
        /// Name are skipped, and a null argument or no match returns null.
        /// </summary>
        public virtual Transition find(System.String name)
        {
            System.Collections.IEnumerator it = list.GetEnumerator();
            while (it.MoveNext())
            {
                Transition trans = (Transition)it.Current;
                if (trans.Name != null && trans.Name.Equals(name))
                    return trans;
            }
            return null;
        }

        /// <summary>
        /// Reads the element before removing it so that the removed transition can be returned; an
        /// out-of-range index throws from the ArrayList.
        /// </summary>
        public virtual Transition remove(int index)
        {
            System.Object elem = list[index];
            list.RemoveAt(index);
            return (Transition)elem;
        }

        public virtual bool remove(Transition transition)
        {
            return SupportClass.ICollectionSupport.Remove(list, transition);
        }

        public virtual int size()
        {
            return (list.Count);
        }

        public virtual int indexOf(Transition transition)
        {
            return list.IndexOf(transition);
        }

        public virtual void clear()
        {
            list.Clear();
        }

        public virtual Transition[] toArray()
        {
            return (Transition[])SupportClass.ICollectionSupport.ToArray(list, new Transition[0]);
        }
        /// <summary> 方法 Transitions.clone()..
        /// 
        /// </summary>
        /// <returns>
        /// </returns>
        public virtual System.Object Clone()
        {
            try
            {
                Transitions trans = (Transitions)MemberwiseClone();
                // The copy gets its own list, filled in the same order with a clone of each
                // transition, so adding or removing in one collection does not affect the other; a
                // transition whose Clone returns null is stored as null.
                trans.list = new ArrayList(size());
                for (int i = 0; i < size(); i++)
                    trans.list.Add((Transition)((Transition)list[i]).Clone());
                return trans;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public virtual void exchange(int index1, int index2)
        {
            // Both indexes must lie in 0..Count-1; for example, with three transitions,
            // exchange(0, 3) throws ArgumentException before anything is moved.
            if (index1 < 0 || index1 >= list.Count || index2 < 0 || index2 >= list.Count)
                throw new System.ArgumentException("非法的索引位置");
            Transition temp1 = (Transition)list[index1];
            Transition temp2 = (Transition)list[index2];
            list[index1] = temp2;
            list[index2] = temp1;
        }
        private System.Collections.ArrayList list;
    }
}
