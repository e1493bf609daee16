/*
 * Holds deletion-history records that pair a table name with the deleted row's key fields, kept
 * both as a string-to-string dictionary and as one flat string. AuthorityDelHistory and DelHistory
 * carry the same logic: AddKeyValue fills the dictionary, the key-value property returns a string
 * that was set explicitly or else builds "key:value;key:value" from the dictionary, and
 * TryParseStr turns such a string back into a new dictionary. CFSBusDelLog adds nothing to
 * DelHistory.
 */
using System.Collections.Generic;
using System.Text;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 权限删除历史类
    /// </summary>
    public class AuthorityDelHistory
    {
        private string _AD_TABLENAME;
        /// <summary>
        /// 删除表名
        /// </summary>
        public string AD_TABLENAME
        {
            get { return _AD_TABLENAME; }
            set { _AD_TABLENAME = value; }
        }

        /// <summary>
        /// Created in the constructor and exposed read-only, so entries change only through
        /// AddKeyValue or by changing the returned dictionary.
        /// </summary>
        private Dictionary<string, string> _KEYVALUES;
        /// <summary>
        /// 删除记录字典集合
        /// </summary>
        public Dictionary<string, string> KEYVALUES
        {
            get { return _KEYVALUES; }
        }

        private string _AD_KEYVALUE;
        /// <summary>
        /// 被删除权限KEY值，如：ROLE|1002;
        /// </summary>
        public string AD_KEYVALUE
        {
            // A non-empty string that was set explicitly is returned first. Otherwise the string
            // is rebuilt from KEYVALUES on every read, in the dictionary's enumeration order. For
            // example, entries ROLE=1002 and ID=7 give "ROLE:1002;ID:7", and an empty dictionary
            // gives an empty string.
            get
            {
                if (!string.IsNullOrEmpty(_AD_KEYVALUE))
                {
                    return _AD_KEYVALUE;
                }
                return TryParseKeys(KEYVALUES);
            }
            set { _AD_KEYVALUE = value; }
        }

        public AuthorityDelHistory()
        {
            _KEYVALUES = new Dictionary<string, string>();
        }

        /// <summary>
        /// Joins the entries as key:value pairs, each followed by a semicolon. With at least one
        /// entry the builder holds at least two characters, so the Length check strips just the
        /// final semicolon.
        /// </summary>
        private string TryParseKeys(Dictionary<string, string> keyValues)
        {
            StringBuilder keyStr = new StringBuilder();
            if (keyValues == null)
            {
                return null;
            }
            foreach (var item in keyValues)
            {
                keyStr.Append(item.Key).Append(":").Append(item.Value).Append(";");
            }
            if (keyStr.Length > 1)
            {
                keyStr.Remove(keyStr.Length - 1, 1);
            }
            return keyStr.ToString();
        }

        /// <summary>
        /// 尝试解析字符串到Dictionary
        /// </summary>
        /// <param name="keyvalues"></param>
        public Dictionary<string, string> TryParseStr(string keyvalues)
        {
            // Null or empty input gives null, not an empty dictionary.
            if (string.IsNullOrEmpty(keyvalues))
            {
                return null;
            }
            Dictionary<string, string> keys = new Dictionary<string, string>();
            string[] tes = keyvalues.Split(';');
            if (tes == null)
            {
                return keys;
            }
            foreach (var item in tes)
            {
                // Segments without a colon are skipped, such as the empty one after a trailing
                // semicolon. For "a:b:c" only "a" mapped to "b" is kept. A repeated key makes
                // Dictionary.Add throw ArgumentException.
                var pearr = item.Split(':');
                if (pearr != null && pearr.Length >= 2)
                {
                    keys.Add(pearr[0], pearr[1]);
                }
            }
            return keys;
        }

        /// <summary>
        /// 添加一个更新的值
        /// </summary>
        public void AddKeyValue(string key, string value)
        {
            // Recreates the dictionary if it is null. The indexer then inserts a new key or
            // overwrites an existing one, and a null key throws ArgumentNullException.
            if (_KEYVALUES == null)
            {
                _KEYVALUES = new Dictionary<string, string>();
            }
            _KEYVALUES[key] = value;
        }
    }

    /// <summary>
    /// 删除历史
    /// </summary>
    public class DelHistory
    {
        private string id;
        /// <summary>
        /// 获取数据类型ID
        /// </summary>
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        private string _TABLENAME;
        /// <summary>
        /// 删除表名
        /// </summary>
        public string TABLENAME
        {
            get { return _TABLENAME; }
            set { _TABLENAME = value; }
        }

        private Dictionary<string, string> _KEYVALUES;
        /// <summary>
        /// 删除记录字典集合
        /// </summary>
        public Dictionary<string, string> KEYVALUES
        {
            get { return _KEYVALUES; }
        }

        private string _KEYVALUE;
        /// <summary>
        /// 被删除Key值，如：ROLE&AU_ID|1002;
        /// </summary>
        public string KEYVALUE
        {
            // Same fallback as AuthorityDelHistory.AD_KEYVALUE: a non-empty string that was set is
            // returned, and otherwise KEYVALUES is joined as key:value pairs separated by
            // semicolons.
            get
            {
                if (!string.IsNullOrEmpty(_KEYVALUE))
                {
                    return _KEYVALUE;
                }
                return TryParseKeys(KEYVALUES);
            }
            set { _KEYVALUE = value; }
        }


        public DelHistory()
        {
            _KEYVALUES = new Dictionary<string, string>();
        }

        private string TryParseKeys(Dictionary<string, string> keyValues)
        {
            StringBuilder keyStr = new StringBuilder();
            if (keyValues == null)
            {
                return null;
            }
            foreach (var item in keyValues)
            {
                keyStr.Append(item.Key).Append(":").Append(item.Value).Append(";");
            }
            if (keyStr.Length > 1)
            {
                keyStr.Remove(keyStr.Length - 1, 1);
            }
            return keyStr.ToString();
        }

        /// <summary>
        /// 尝试解析字符串到Dictionary
        /// </summary>
        /// <param name="keyvalues"></param>
        public Dictionary<string, string> TryParseStr(string keyvalues)
        {
            // Parses with the same rules as AuthorityDelHistory.TryParseStr, so KEYVALUE output
            // turns back into the same entries as long as keys and values contain no ':' or ';'.
            if (string.IsNullOrEmpty(keyvalues))
            {
                return null;
            }
            Dictionary<string, string> keys = new Dictionary<string, string>();
            string[] tes = keyvalues.Split(';');
            if (tes == null)
            {
                return keys;
            }
            foreach (var item in tes)
            {
                var pearr = item.Split(':');
                if (pearr != null && pearr.Length >= 2)
                {
                    keys.Add(pearr[0], pearr[1]);
                }
            }
            return keys;
        }

        /// <summary>
        /// 添加一个更新的值
        /// </summary>
        public void AddKeyValue(string key, string value)
        {
            if (_KEYVALUES == null)
            {
                _KEYVALUES = new Dictionary<string, string>();
            }
            // The ContainsKey branch gives the same insert-or-overwrite result as using the
            // indexer alone.
            if (_KEYVALUES.ContainsKey(key))
            {
                _KEYVALUES[key] = value;
            }
            else
            {
                _KEYVALUES.Add(key, value);
            }
        }
    }

    /// <summary>
    /// 业务数据删除日志类
    /// </summary>
    public class CFSBusDelLog : DelHistory
    {
        /// <summary>
        /// Adds no members; the implicit base call starts it with an empty KEYVALUES dictionary,
        /// like DelHistory.
        /// </summary>
        public CFSBusDelLog()
        { }
    }
}
