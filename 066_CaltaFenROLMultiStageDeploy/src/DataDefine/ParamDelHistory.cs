/*
 * Records one deletion of parameter or code-value data: table name, key fields as a string
 * dictionary, a stored key value and a parameter type. It shares the dictionary helpers of
 * DelHistory, but PD_KEYVALUE is a plain stored string with no fallback to the dictionary.
 */
using System.Collections.Generic;
using System.Text;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    public class ParamDelHistory
    {
        /// <summary>
        /// 参数或代码值删除历史记录日志类
        /// </summary>
        public ParamDelHistory()
        {
            // The dictionary exists from construction, and KEYVALUES has no setter, so entries are
            // added through AddKeyValue or the returned dictionary.
            _KEYVALUES = new Dictionary<string, string>();
        }

        //所删除的表名
        private string _PD_TABLENAME;
        public string PD_TABLENAME
        {
            get { return _PD_TABLENAME; }
            set { _PD_TABLENAME = value; }
        }

        //字段和值的对应list
        private Dictionary<string, string> _KEYVALUES;
        public Dictionary<string, string> KEYVALUES
        {
            get { return _KEYVALUES; }
        }

        //在所删除的表中的主键值
        private string _PD_KEYVALUE;
        public string PD_KEYVALUE
        {
            // Unlike DelHistory.KEYVALUE, this returns only what was set, which is null by
            // default, even when KEYVALUES has entries.
            get { return _PD_KEYVALUE; }
            set { _PD_KEYVALUE = value; }
        }

        private ParaDelType _pd_ParaType;
        //参数类型（ID,NAME,CODE）
        public ParaDelType PD_ParaType
        {
            get { return _pd_ParaType; }
            set { _pd_ParaType = value; }
        }

        private string TryParseKeys(Dictionary<string, string> keyValues)
        {
            StringBuilder keyStr = new StringBuilder();
            // Joins entries as key:value pairs separated by ';' and drops the last separator, so
            // ID mapped to 5 gives "ID:5". keyValues must be non-null, because foreach over null
            // throws NullReferenceException.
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
                // Splits on ':', so a value that contains a colon is cut at it. Segments without a
                // colon are skipped, and a repeated key makes Add throw.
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
            // Inserts a new key, or overwrites the value if the key already exists.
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
}
