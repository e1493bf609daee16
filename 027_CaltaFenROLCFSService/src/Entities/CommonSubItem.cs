/*
 * Heads one regular elimination entry: id, title, unit code, sort key and owning Si_Id, plus the
 * CommonSiDetail lines under it. commonSiDetails stays null until a caller assigns a list.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 常规抵销信息实体类
    /// </summary>
	[Serializable]
    public class CommonSubItem
    {
        public int Ccsi_Id { get; set; }
        /// <summary>
        /// 表标题名
        /// </summary>
        public string Ccsi_Title { get; set; }
        /// <summary>
        /// 单位代码
        /// </summary>
        public string DWZDM { get; set; }
        public string Ccsi_Order { get; set; }
        /// <summary>
        /// 常规抵销详细信息列表
        /// </summary>
        public List<CommonSiDetail> commonSiDetails { get; set; }

        public int Si_Id { get; set; }
    }
}
