using System;
using CaltaFen.ROL.Communicate;


namespace CaltaFen.ROL.Maintain.Tenant
{
    /// <summary>
    ///[文件描述]    : 租户用户组对应实体类型
    /// </summary>
    /// <remarks>
    /// RoTenantGroupLink Base Object
    /// </remarks>
    [Serializable]
    public class RoTenantGroupLink
    {
        /// <summary>
        /// ID
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// GroupID
        /// </summary>
        public String GroupId { get; set; }

        /// <summary>
        /// TenantID
        /// </summary>
        public String TenantId { get; set; }

        #region 主键构造函数RoTenantGroupLink

        /// <summary>
        /// 构造函数
        /// </summary>
        public RoTenantGroupLink(String ID){Id=ID;}

        /// <summary>
        /// 服务的 SOAP 传输（XmlSerializer）由此生成对象
        /// </summary>
        private RoTenantGroupLink() { }

        #endregion


    }
}
