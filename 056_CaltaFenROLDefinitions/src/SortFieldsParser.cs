/*
 * Converts sort settings between two parallel lists, field codes and descending flags, and one
 * string such as "A-;B+". In that string each code is followed by '-' for descending or '+' for
 * ascending.
 */
using System;
using System.Collections.Generic;
using System.Text;

/*
 * 名称：多排序字段规则
 * 描述：String、List转换
 */

namespace CaltaFen.ROL.Definitions
{
    public class SortFieldsParser
    {
        private SortFieldsParser()
        {
        }
        /// <summary>
        /// A missing or short sortFieldsDesc means ascending, and an empty code list returns null.
        /// For example, codes A and B with flags [true] give "A-;B+".
        /// </summary>
        public static string EncodeSortFields(List<string> sortFieldsCode, List<bool> sortFieldsDesc)
        {
            StringBuilder sortFieldsList = new StringBuilder(64);
            for (int i = 0, count = sortFieldsCode.Count; i < count; i++)
            {
                sortFieldsList.Append(sortFieldsCode[i]);                
                bool desc = (sortFieldsDesc != null && sortFieldsDesc.Count>i) ? sortFieldsDesc[i]: false;
                sortFieldsList.Append(desc ? '-' : '+');
                if (i < count - 1)
                {
                    sortFieldsList.Append(';');
                }
            }
            if (sortFieldsList.Length <= 0)
            {
                return null;
            }
            return sortFieldsList.ToString();
        }
        /// <summary>
        /// Splits on both ',' and ';', skips empty pieces and strips a trailing sign; a piece with
        /// no sign is ascending. For example, "A-,B" gives codes A and B with flags true and false.
        /// The out lists are always new, and the result is true only when at least one code is
        /// found.
        /// </summary>
        public static bool DecodeSortFields(string sortFieldsList, out List<string> sortFieldsCode, out List<bool> sortFieldsDesc)
        {
            sortFieldsCode = new List<string>(1);
            sortFieldsDesc = new List<bool>(1);
            if (String.IsNullOrEmpty(sortFieldsList))
            {                
                return false;
            }
            var reSorts = sortFieldsList.Split(new char[ 2]{',', ';'});
            foreach (string rs in reSorts)
            {
                if (!String.IsNullOrEmpty(rs))
                {
                    char flag = rs[rs.Length - 1];
                    bool desc = false;
                    string s = rs;
                    if (flag == '+' || flag == '-')
                    {
                        desc = (flag == '-');
                        s = s.Substring(0, s.Length - 1);
                    }
                    if (!String.IsNullOrEmpty(s))
                    {
                        sortFieldsCode.Add(s);
                        sortFieldsDesc.Add(desc);
                    }
                }
            }
            return sortFieldsCode.Count > 0;
          }
    }
}
