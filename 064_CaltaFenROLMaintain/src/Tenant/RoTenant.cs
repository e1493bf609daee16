/*
 * Serializable tenant record carried by IRoTenantManager and the group interfaces. It holds id,
 * code, title, url, a key pair, an admin password, state fields and an int array of
 * Administrators.
 */
using System;

namespace CaltaFen.ROL.Maintain.Tenant
{
    [Serializable]
    public class RoTenant
    {
        /// <summary>
        /// 服务的 SOAP 传输（XmlSerializer）由此生成对象
        /// </summary>
        private RoTenant() : this(null) { }

        /// <summary>
        /// Both constructors start Administrators as an empty array rather than null, so code can
        /// read its Length or loop over it without a check; the other properties start null or
        /// zero.
        /// </summary>
        public RoTenant(string id)
        {
            this.Id = id;
            this.Administrators = new int[0];
        }

        public string Id
        {
            get;
            set;
        }

        public string Code
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public string Url
        {
            get;
            set;
        }

        public string PublicKey
        {
            get;
            set;
        }

        public string PrivateKey
        {
            get;
            set;
        }

        public string AdminPassword
        {
            get;
            set;
        }

        public string Info
        {
            get;
            set;
        }

        public int State
        {
            get;
            set;
        }

        public string StateInfo
        {
            get;
            set;
        }

        public int[] Administrators
        {
            get;
            set;
        }
    }
}
