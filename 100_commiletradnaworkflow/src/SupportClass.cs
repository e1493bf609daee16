using System;
using System.Collections;
using System.IO;
using System.Threading;

/// <summary>
/// Helpers for the Java-style code of the workflow engine: unsigned shifts, signed/unsigned byte
/// arrays, stack traces, a thread wrapper, sets, and the Java collection operations on .NET
/// collections (lists used as stacks, arrays built in the element type of a given array).
/// </summary>
public class SupportClass
{
	/// <summary>Unsigned right shift (Java's &gt;&gt;&gt;) of an int.</summary>
	public static int URShift(int number, int bits)
	{
		return (int)((uint)number >> bits);
	}

	public static sbyte[] ToSByteArray(byte[] byteArray)
	{
		if (byteArray == null)
		{
			return null;
		}
		sbyte[] sbyteArray = new sbyte[byteArray.Length];
		Buffer.BlockCopy(byteArray, 0, sbyteArray, 0, byteArray.Length);
		return sbyteArray;
	}

	public static byte[] ToByteArray(sbyte[] sbyteArray)
	{
		if (sbyteArray == null)
		{
			return null;
		}
		byte[] byteArray = new byte[sbyteArray.Length];
		Buffer.BlockCopy(sbyteArray, 0, byteArray, 0, sbyteArray.Length);
		return byteArray;
	}

	/// <summary>Writes the exception with its stack trace to the stream.</summary>
	public static void WriteStackTrace(Exception throwable, TextWriter stream)
	{
		stream.WriteLine(throwable.ToString());
		stream.Flush();
	}

	/// <summary>A thread started on demand.</summary>
	public class ThreadClass
	{
		private readonly Thread thread;

		public ThreadClass(ThreadStart start)
		{
			thread = new Thread(start);
		}

		public void Start()
		{
			thread.Start();
		}

		public void Join()
		{
			thread.Join();
		}
	}

	/// <summary>A collection holding each element once.</summary>
	public interface SetSupport : ICollection
	{
		/// <summary>Adds the element; false when it was already in the set.</summary>
		bool Add(object obj);

		bool Contains(object obj);

		/// <summary>Removes the element; false when it was not in the set.</summary>
		bool Remove(object obj);
	}

	/// <summary>
	/// A set kept in insertion order; its enumerator can be reset.
	/// </summary>
	public class HashSetSupport : SetSupport
	{
		private readonly ArrayList items = new ArrayList();
		private readonly Hashtable index = new Hashtable();

		public HashSetSupport()
		{
		}

		public HashSetSupport(ICollection c)
		{
			foreach (object o in c)
			{
				Add(o);
			}
		}

		public bool Add(object obj)
		{
			if (Contains(obj))
			{
				return false;
			}
			items.Add(obj);
			if (obj != null)
			{
				index[obj] = obj;
			}
			return true;
		}

		public bool Contains(object obj)
		{
			return obj == null ? items.Contains(null) : index.ContainsKey(obj);
		}

		public bool Remove(object obj)
		{
			if (!Contains(obj))
			{
				return false;
			}
			items.Remove(obj);
			if (obj != null)
			{
				index.Remove(obj);
			}
			return true;
		}

		public int Count
		{
			get { return items.Count; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return items.SyncRoot; }
		}

		public void CopyTo(Array array, int index)
		{
			items.CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	/// <summary>Java collection operations on lists and sets.</summary>
	public class ICollectionSupport
	{
		public static bool Add(ICollection c, object obj)
		{
			SetSupport set = c as SetSupport;
			if (set != null)
			{
				return set.Add(obj);
			}
			((IList)c).Add(obj);
			return true;
		}

		public static bool Remove(ICollection c, object obj)
		{
			SetSupport set = c as SetSupport;
			if (set != null)
			{
				return set.Remove(obj);
			}
			IList list = (IList)c;
			if (!list.Contains(obj))
			{
				return false;
			}
			list.Remove(obj);
			return true;
		}

		/// <summary>Removes every element of c from target; true when target changed.</summary>
		public static bool RemoveAll(ICollection target, ICollection c)
		{
			bool changed = false;
			foreach (object o in new ArrayList(c))
			{
				while (Remove(target, o))
				{
					changed = true;
				}
			}
			return changed;
		}

		/// <summary>Keeps in target only the elements that c holds; true when target changed.</summary>
		public static bool RetainAll(ICollection target, ICollection c)
		{
			ArrayList keep = new ArrayList(c);
			bool changed = false;
			foreach (object o in new ArrayList(target))
			{
				if (!keep.Contains(o))
				{
					Remove(target, o);
					changed = true;
				}
			}
			return changed;
		}

		/// <summary>
		/// The elements of c in an array of the element type of objects (objects itself when it
		/// is large enough).
		/// </summary>
		public static object[] ToArray(ICollection c, object[] objects)
		{
			object[] result = objects.Length >= c.Count
				? objects
				: (object[])Array.CreateInstance(objects.GetType().GetElementType(), c.Count);
			c.CopyTo(result, 0);
			return result;
		}
	}

	/// <summary>A list used as a stack, its top at the end.</summary>
	public class StackSupport
	{
		/// <summary>Removes and returns the top element.</summary>
		public static object Pop(ArrayList stack)
		{
			object obj = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			return obj;
		}
	}

	public class MapSupport
	{
		/// <summary>Copies every entry of source into target, replacing equal keys.</summary>
		public static void PutAll(IDictionary target, IDictionary source)
		{
			foreach (DictionaryEntry entry in source)
			{
				target[entry.Key] = entry.Value;
			}
		}
	}
}
