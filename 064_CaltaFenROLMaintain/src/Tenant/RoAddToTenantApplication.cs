using System;
using CaltaFen.ROL.Communicate;


namespace CaltaFen.ROL.Maintain.Tenant
{
    /// <summary>
    ///[文件描述]    : 租户下用户审核实体类型
    /// </summary>
    /// <remarks>
    /// RoAddToTenantApplication Base Object
    /// </remarks>
    [Serializable]
    public class RoAddToTenantApplication
    {
        /// <summary>
        /// SYS_GUID
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// 申请人[yhm]
        /// </summary>
        public Int32 Applicant { get; set; }

        /// <summary>
        /// 审核人
        /// </summary>
        public Int32 PersonApproving { get; set; }

        /// <summary>
        /// 邀请码
        /// </summary>
        public String InviteCode { get; set; }

        /// <summary>
        /// 租户SysGuid
        /// </summary>
        public String TanantId { get; set; }

        /// <summary>
        /// 申请说明
        /// </summary>
        public String Description { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public String UserName { get; set; }

        /// <summary>
        /// DwCode
        /// </summary>
        public String Dwdm { get; set; }

        /// <summary>
        /// DwName
        /// </summary>
        public String DwTitle { get; set; }

        /// <summary>
        /// DwPath
        /// </summary>
        public String Dwlx { get; set; }

        /// <summary>
        /// Tenant_ID
        /// </summary>
        public String Sjdw { get; set; }
        /// <summary>
        /// The constructor sets only Id, so this stays at DateTime.MinValue until a caller assigns
        /// it. DateTime is a value type and is never null, so an unset time shows up as MinValue
        /// rather than null.
        /// </summary>
        public DateTime CreateTime { get; set; }

        #region 主键构造函数RoAddToTenantApplication

        /// <summary>
        /// 构造函数
        /// </summary>
        public RoAddToTenantApplication(String ID){Id=ID;}

        /// <summary>
        /// 服务的 SOAP 传输（XmlSerializer）由此生成对象
        /// </summary>
        private RoAddToTenantApplication() { }

        #endregion


    }
}
