/*
 * Converts between nested string collections and a flat delimited text form. The ToString
 * overloads encode a list, a dictionary of lists, or a dictionary of dictionaries of lists using
 * the SPLITCHAR constants, and they read only their argument. GetValueArray, GetValue and
 * GetValueForMultiStage decode the StrValue property back into the matching shape, and each
 * returns null when StrValue is null or empty. Keys and values must not contain the separator
 * characters, or decoding splits them apart.
 */
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 参数配置文件中的节点element，存在的一对多键值对，我们全部都存储在这里。
    /// </summary>
    public class KeyValueCollectionInStr
    {
        /// <summary>
        /// 分割字符串的分割字符；
        /// </summary>
        public const char SPLITCHAR1 = ':';//(分离出一个字符串出来
        /// <summary>
        /// Roles of the separators: ':' splits a key from its values, ',' separates list items, ';'
        /// separates top-level entries, '{' and '}' wrap an inner dictionary, and '|' separates
        /// inner entries.
        /// </summary>
        public const char SPLITCHAR2 = ',';
        public const char SPLITCHAR3 = ';'; //分离出表的分割字符
        public const char SPLITCHAR4 = '{';
        public const char SPLITCHAR5 = '}';
        public const char SPLITCHAR6 = '|';

        

        public string StrValue { get; set; }

        public int Stage { get; set; }
              
        public Dictionary<string, List<string>> DicValue { get; set; }

        /// <summary>
        /// Joins the items with commas, so a list of a and b gives "a,b". A null list gives an
        /// empty string.
        /// </summary>
        public string ToString(List<string> value)
        {
            string strResult = string.Empty;
            if (value != null)
            {
                strResult = string.Join(SPLITCHAR2.ToString(), value.ToArray());
            }
            return strResult;
        }

        public string ToString(Dictionary<string, List<string>> value)
        {

            // Builds key:v1,v2 for each entry and joins entries with semicolons by appending a
            // separator every time and removing the last one. For example, A with [x,y] and B with
            // [z] gives "A:x,y;B:z". An entry with an empty list yields "A:", and an empty
            // dictionary yields "".
            string strResult = string.Empty;
            if (value != null)
            {
                foreach (KeyValuePair<string, List<string>> kv in value)
                {
                    strResult += kv.Key;
                    strResult += SPLITCHAR1;
                    foreach (var v in kv.Value)
                    {
                        strResult += v;
                        strResult += SPLITCHAR2;

                    }
                    if (kv.Value != null && kv.Value.Count > 0)
                    {
                        strResult = strResult.Remove(strResult.Length - 1, 1);
                    }
                    strResult += SPLITCHAR3;

                }

                if (value.Count > 0)
                {
                    strResult = strResult.Remove(strResult.Length - 1, 1);
                }
            }
            return strResult;
        }

        public string ToString(Dictionary<string, Dictionary<string, List<string>>> value)
        {
            // Wraps each inner dictionary in braces and separates its entries with '|'. For
            // example, S1 mapped to T1=[f1,f2] and T2=[g] gives "S1:{T1:f1,f2|T2:g}". Outer
            // entries are still joined with ';'.
            string strResult = string.Empty;
            if (value != null)
            {
                foreach (var kv in value)
                {
                    strResult += kv.Key;
                    strResult += SPLITCHAR1;
                    strResult += SPLITCHAR4;
                    foreach (var dichildItem in kv.Value)
                    {
                        strResult += dichildItem.Key;
                        strResult += SPLITCHAR1;
                        foreach (string item in dichildItem.Value)
                        {
                            strResult += item;
                            strResult += SPLITCHAR2;
                        }
                        if (dichildItem.Value != null && dichildItem.Value.Count > 0)
                        {
                            strResult = strResult.Remove(strResult.Length - 1, 1);
                        }
                        strResult += SPLITCHAR6;

                    }
                    // Drops the trailing '|' only when the inner dictionary had entries, so an
                    // empty inner dictionary gives "S1:{}".
                    if (kv.Value != null && kv.Value.Count > 0)
                    {
                        strResult = strResult.Remove(strResult.Length - 1, 1);
                    }
                    strResult += SPLITCHAR5;

                    strResult += SPLITCHAR3;

                }
                if (value.Count > 0)
                {
                    strResult = strResult.Remove(strResult.Length - 1, 1);
                }

            }
            return strResult;
        }

        /// <summary>
        /// 专门为该类的一对多字符串转化为数组。
        /// </summary>
        /// <returns></returns>
        public string[] GetValueArray()
        {
            // Splits the whole string on commas, the inverse of ToString(List<string>).
            if (string.IsNullOrEmpty(StrValue))
            {
                return null;
            }
            return StrValue.Split(SPLITCHAR2);
        } 

        public  Dictionary<string, List<string>> GetValue()
        {
            if (string.IsNullOrEmpty(StrValue))
            {
                return null;
            }
            Dictionary<string, List<string>> dicResult = new Dictionary<string, List<string>>();
            string[] items = StrValue.Split(SPLITCHAR3);
            foreach (string item in items)
            {
                // Each ';' item must contain ':'. Otherwise IndexOf returns -1 and Substring
                // throws. The key is everything before the first colon.
                string key = item.Substring(0, item.IndexOf(SPLITCHAR1));
                string value = item.Substring(item.IndexOf(SPLITCHAR1) + 1);
                // Entries with nothing after the colon are dropped, so "A:" written for an empty
                // list does not come back. A repeated key makes Add throw.
                if (!string.IsNullOrEmpty(value))
                {
                    string[] valueArr = value.Split(SPLITCHAR2);
                    List<string> listStr = valueArr.ToList();
                    dicResult.Add(key, listStr);
                }
            }
            return dicResult;
        }

        public Dictionary<string, Dictionary<string, List<string>>> GetValueForMultiStage()
        {
            if (string.IsNullOrEmpty(StrValue))
            {
                return null;
            }
            Dictionary<string, Dictionary<string, List<string>>> dicResult = new Dictionary<string, Dictionary<string, List<string>>>();
            string[] items = StrValue.Split(SPLITCHAR3);
            foreach (var item in items)
            {
                Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
                string key = item.Substring(0, item.IndexOf(SPLITCHAR1));
                // Skipping two characters passes both the colon and the opening brace. For
                // "S1:{T1:f1|T2:g}" the key is "S1" and the value is "T1:f1|T2:g}" until the next
                // step removes the closing brace.
                string value = item.Substring(item.IndexOf(SPLITCHAR1) + 2);
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Remove(value.Length - 1, 1);
                    string[] valueArr = value.Split(SPLITCHAR6);

                    foreach (string valueItem in valueArr)
                    {
                        // Skips the empty segment produced by "S1:{}", which leaves that inner
                        // dictionary empty.
                        if (string.IsNullOrEmpty(valueItem))
                        {
                            continue;
                        }
                        // Every non-empty '|'-separated segment must contain ':', or Substring throws.
                        string keyDic1 = valueItem.Substring(0, valueItem.IndexOf(SPLITCHAR1));
                        string valueDic1 = valueItem.Substring(valueItem.IndexOf(SPLITCHAR1) + 1);
                        if (!string.IsNullOrEmpty(valueDic1))
                        {
                            string[] valueDic1_val = valueDic1.Split(SPLITCHAR2);
                            List<string> listDic1_val = valueDic1_val.ToList();
                            dictionary.Add(keyDic1, listDic1_val);
                        }

                    }
                   
                    // Split returns at least one element here, so every outer key whose value text
                    // is non-empty is added, and "S1:{}" becomes an empty inner dictionary. A
                    // repeated outer key makes Add throw.
                    if (valueArr != null && valueArr.Length >= 1)
                    {
                        dicResult.Add(key, dictionary);
                    }
                }
            }

            return dicResult;
        }
    }
}
