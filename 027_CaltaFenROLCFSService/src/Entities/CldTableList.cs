/*
 * Holds one table entry that pairs a CldTableType with the Fm_Id and Dl_Id table IDs, and keeps
 * its related subject codes in one semicolon-separated string that GetSubjectCodeList unpacks on
 * demand.
 */
using System.Collections.Generic;

using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    //合同对冲操作类型
    [System.Serializable]
    public class CldTableList
    {
        public int Td_Id { get; set; }

        /// <summary>
        /// 差异表类型
        /// </summary>
        public CldTableType Cctl_Tabletype { get; set; }

        /// <summary>
        /// 对应的Cfs对冲表的表ID
        /// </summary>
        public int Fm_Id { get; set; }
        /// <summary>
        /// 对应的Cfs对冲表的表ID
        /// </summary>
        public int Dl_Id { get; set; }

        public string SubCodeString { get; set; }

        /// <summary>
        /// 与合同相关的科目
        /// </summary>
        /// <returns></returns>
        public List<string> GetSubjectCodeList()
        {
            // Returns a new list on every call, so editing it never changes SubCodeString. A null
            // string gives an empty list, and "1001;1002;" gives "1001", "1002" and a trailing
            // empty string, because Split keeps empty entries.
            var subCodeList = new List<string>();
            if (SubCodeString != null)
                subCodeList.AddRange(SubCodeString.Split(';'));

            return subCodeList;
        }
    }
}
