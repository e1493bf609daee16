/*
 * A GUID-identified group holding a list of strings.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions.HistoryFieldLink
{
    public class EqualStringsDefine
    {
        /// <summary>
        /// 字符串组的唯一标识。
        /// </summary>
        public Guid GroupID { get; set; }

        /// <summary>
        /// 字符串列表。
        /// </summary>
        public List<string> EqualStringList { get; set; }
    }
}
