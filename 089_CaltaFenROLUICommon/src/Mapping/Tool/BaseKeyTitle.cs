/*
 * Stores key-to-title pairs for IKeyTitle. Adding an existing key keeps the first title, looking
 * up an unknown key returns null, and removing an unknown key does nothing.
 */
#region 所引用的命名空间

using System.Collections.Generic;

#endregion

namespace CaltaFen.ROL.UI.Common.Mapping.Tool 
{
	public class BaseKeyTitle : IKeyTitle
	{
		#region Private
		private Dictionary<string, string> _keyTitle = new Dictionary<string, string>();
		#endregion

		#region IKeyTitle接口的实现
		public void AddKeyTitle(string key, string title)
		{
			if (_keyTitle.ContainsKey(key))
			{
				return;
			}
			_keyTitle.Add(key, title);
		}

		public string GetTitleByKey(string key)
		{
			string title = string.Empty;
			if (_keyTitle.TryGetValue(key, out title))
			{
				return title;
			}
			return null;
		}

		public void RemoveByKey(string key)
		{
			if (_keyTitle.ContainsKey(key))
			{
				_keyTitle.Remove(key);
			}
		}

		public void RemoveAll()
		{
			// Replaces the dictionary with a new empty one instead of clearing it.
			_keyTitle = new Dictionary<string, string>();
		}
		#endregion
	}
}
