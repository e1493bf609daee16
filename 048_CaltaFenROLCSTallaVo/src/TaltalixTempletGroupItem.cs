/*
 * A serializable pair of a scheme Guid and a display name; ToString returns the name, so list
 * controls display it.
 */
using System;

namespace CaltaFen.ROL.CS.TallaVo
{
    /// <summary>
    /// 下拉框中的一个导出方案：SchemeGuid 为方案标识，SchemeName 为显示的名称。
    /// </summary>
    [Serializable]
    public class TaltalixTempletGroupItem
    {
        /// <summary>
        /// Leaves SchemeGuid as Guid.Empty and SchemeName null until they are set.
        /// </summary>
        public TaltalixTempletGroupItem()
        {
        }

        public TaltalixTempletGroupItem(Guid schemeGuid, string schemeName)
        {
            SchemeGuid = schemeGuid;
            SchemeName = schemeName;
        }

        /// <summary>
        /// 方案标识
        /// </summary>
        public Guid SchemeGuid { get; set; }

        /// <summary>
        /// 方案名称
        /// </summary>
        public string SchemeName { get; set; }

        public override string ToString()
        {
            return SchemeName;
        }
    }
}
