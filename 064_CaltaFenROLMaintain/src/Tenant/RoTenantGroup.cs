using System;
using CaltaFen.ROL.Communicate;


namespace CaltaFen.ROL.Maintain.Tenant
{
    /// <summary>
    ///[文件描述]    : 租户用户组实体类型
    /// </summary>
    /// <remarks>
    /// RoTenantGroup Base Object
    /// </remarks>
    [Serializable]
    public class RoTenantGroup
    {
        /// <summary>
        /// GroupID
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// GroupName
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// GroupPID
        /// </summary>
        public String ParentId { get; set; }

        #region 主键构造函数RoTenantGroup

        /// <summary>
        /// 构造函数
        /// </summary>
        public RoTenantGroup(String ID){Id=ID;}

        /// <summary>
        /// 服务的 SOAP 传输（XmlSerializer）由此生成对象
        /// </summary>
        private RoTenantGroup() { }

        #endregion


    }
}
