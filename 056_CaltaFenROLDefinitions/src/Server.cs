/*
 * Describes one server entry as a serializable record that also fills the resource, resource group
 * and resource item roles for the authority framework. Its hierarchical code gives the parent code
 * by trimming one segment, whose length comes from the current code rule. Check validates the
 * required fields and fills in a missing order. The root entity keys travel as one comma-joined
 * string through the serialize and deserialize pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.authority.resources;
using com.miletra.util;

namespace CaltaFen.ROL.Definitions
{
	[Serializable]
	public class Server : IResource, IResourceGroup, IResItem
	{
		public int ID
		{
			get
			{
				return this._id;
			}
			set
			{
				this._id = value;
			}
		}

		public ServerCode Code
		{
			get
			{
				return this._code;
			}
			set
			{
				this._code = value;
			}
		}

		public string Title
		{
			get
			{
				return this._title;
			}
			set
			{
				this._title = value;
			}
		}

		public string UserCode
		{
			get
			{
				return this._userCode;
			}
			set
			{
				this._userCode = value;
			}
		}

		public string UserPwd
		{
			get
			{
				return this._pwd;
			}
			set
			{
				this._pwd = value;
			}
		}

		public string Description
		{
			get
			{
				return this._description;
			}
			set
			{
				this._description = value;
			}
		}

		public string Order
		{
			get
			{
				return this._order;
			}
			set
			{
				this._order = value;
			}
		}

		public int KeyStart
		{
			get
			{
				return this._keyStart;
			}
			set
			{
				this._keyStart = value;
			}
		}

		public int KeyEnd
		{
			get
			{
				return this._keyEnd;
			}
			set
			{
				this._keyEnd = value;
			}
		}

		public string Ip
		{
			get
			{
				return this._ip;
			}
			set
			{
				this._ip = value;
			}
		}

		public string ServerUrl
		{
			get
			{
				return this._serverUrl;
			}
			set
			{
				this._serverUrl = value;
			}
		}

		public string BackupServerUrl
		{
			get
			{
				return this._backupServerUrl;
			}
			set
			{
				this._backupServerUrl = value;
			}
		}

		public bool IsUsed
		{
			get
			{
				return this._isUsed;
			}
			set
			{
				this._isUsed = value;
			}
		}

		public bool IsOpen
		{
			get
			{
				return this._isOpen;
			}
			set
			{
				this._isOpen = value;
			}
		}

		public bool IsLocal
		{
			get
			{
				return this._isLocal;
			}
			set
			{
				this._isLocal = value;
			}
		}

		/// <summary>
		/// The parent is the code minus its last segment. With a segment length of 2, "0102" gives
		/// "01", "01" gives an empty code for the top level, and an empty code gives null. Code
		/// must be set, since ToString is called on it directly.
		/// </summary>
		public ServerCode ParentServerCode
		{
			get
			{
				string code = this._code.ToString();
				if (string.IsNullOrEmpty(code))
				{
					return null;
				}
				int num = ServerCodeRules.CurrentRule.CodeLength;
				if (code.Length == num)
				{
					return new ServerCode("");
				}
				return new ServerCode(code.Substring(0, code.Length - num));
			}
		}

		/// <summary>
		/// The getter creates an empty list on demand, so callers never get null here, even after
		/// null was assigned.
		/// </summary>
		public List<string> RootEntityKeys
		{
			get
			{
                if (this._rootEntityKeys == null)
				{
                    this._rootEntityKeys = new List<string>();
				}
                return this._rootEntityKeys;
			}
			set
			{
                this._rootEntityKeys = value;
			}
		}

		public string EntityCodePrefix
		{
			get
			{
                return this._entityCodePrefix;
			}
			set
			{
                this._entityCodePrefix = value;
			}
		}

		public Server()
		{
		}

		public Server(int id, string code)
		{
			this.ID = id;
			this.Code = new ServerCode(code);
		}

		/// <summary>
		/// Throws on the first missing required field, in the order below, so each call reports
		/// only one message. Order is generated only when it is null; an empty string is kept.
		/// </summary>
		public void Check()
		{
			if (string.IsNullOrEmpty(this.Title))
			{
				throw new Exception("服务器名称不能为空！");
			}
			if (string.IsNullOrEmpty(this.Ip))
			{
				throw new Exception("服务器IP不能为空！");
			}
			if (string.IsNullOrEmpty(this.ServerUrl))
			{
				throw new Exception("服务器服务地址不能为空！");
			}
			if (string.IsNullOrEmpty(this.UserCode))
			{
				throw new Exception("服务器用户名不能为空！");
			}
			if (string.IsNullOrEmpty(this.EntityCodePrefix))
			{
				throw new Exception("服务器单位代码前缀不能为空！");
			}
			// Because the getter never returns null, in practice only an empty list fails here.
			if (this.RootEntityKeys == null || this.RootEntityKeys.Count < 1)
			{
				throw new Exception("服务器根单位不能为空！");
			}
			if (this.Order == null)
			{
				this.Order = OrderGenerator.NewStringOrder();
			}
		}

		/// <summary>
		/// Both the resource key and the parent group key are the numeric ID.
		/// </summary>
		public object ResKey
		{
			get
			{
				return this._id;
			}
		}

		public object ParentGroupKey
		{
			get
			{
				return this._id;
			}
		}

		public bool IsConditional
		{
			get
			{
				return false;
			}
		}

		public string ConditionExpression
		{
			get
			{
				return string.Empty;
			}
		}

		public object VirtualChildrenRootKey
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Joins the keys with commas and drops the trailing one. ["A","B"] gives "A,B", and an
		/// empty list gives an empty string.
		/// </summary>
		public string SerializeRootEntityKey()
		{
			string key = string.Empty;
			foreach (string k in this.RootEntityKeys)
			{
				key = key + k + ",";
			}
			if (!string.IsNullOrEmpty(key))
			{
				key = key.Substring(0, key.Length - 1);
			}
			return key;
		}

		/// <summary>
		/// Replaces the current keys with the comma-separated parts of str, so "A,B" gives
		/// ["A","B"]. An empty string yields one empty key, and a null str throws.
		/// </summary>
		public void DeserializeRootEntityKey(string str)
		{
            this.RootEntityKeys.Clear();
			foreach (string k in str.Split(new char[]
			{
				','
			}))
			{
                this.RootEntityKeys.Add(k);
			}
		}

		private int _id;

		private ServerCode _code;

		private string _title;

		private string _userCode;

		private string _pwd;

		private string _description;

		private string _order;

		private int _keyStart;

		private int _keyEnd;

        private string _ip;

        private string _serverUrl;

        private string _backupServerUrl;

		private bool _isUsed;

		private bool _isOpen;

		private bool _isLocal;

        private List<string> _rootEntityKeys;

        private string _entityCodePrefix;
	}
}
