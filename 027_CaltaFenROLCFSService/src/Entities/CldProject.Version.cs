/*
 * Adds version fields to the partial CldProject class, which derives from ComMemberAuth: company
 * version id, version name and comment, layout system id, period, data area code and a merged
 * flag.
 */
using CaltaFen.ROL.CFS.Service.Common;
using System.Xml.Serialization;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    public partial class CldProject : ComMemberAuth
    {
        public int Compversionid
        {
            // This property is plain get/set with no check, so a new instance holds 0 until it is
            // set.
            get;
            set;
        }
        /// <summary>
        /// 版本名称
        /// </summary>
        public string VersionName
        {
            get;
            set;
        }
        /// <summary>
        /// 合并报表布局方案Id
        /// </summary>
        public int SysId
        {
            get;
            set;
        }
        /// <summary>
        /// 期间
        /// </summary>
        public string Period
        {
            // Period is an unchecked string, and it stays null until set.
            get;
            set;            
        }
        /// <summary>
        /// 版本说明
        /// </summary>
        public string Comment
        {
            get;
            set;
        }
        /// <summary>
        /// 是否已经合并
        /// </summary>
        public bool CldStatus
        {
            // CldStatus here is a bool, while CompCldStatus keeps a field of the same name as an
            // int.
            get;
            set;
        }
        /// <summary>
        /// 数据区域编码
        /// </summary>
        public string DataAreaCode
        {
            get;
            set;
        }
    }
}
