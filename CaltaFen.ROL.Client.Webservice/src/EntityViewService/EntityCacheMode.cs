/*
 * The serializer writes these members by name, so each name must match the service's cache mode.
 * Their implicit numbers 0, 1 and 2 matter only locally.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.EntityViewService
{
    /// <summary>
    /// 实体缓存方式（服务端的 EntityCacheMode，成员与其一一对应）
    /// </summary>
    [Serializable]
    [XmlType(Namespace = EntityViewService.ServiceNamespace)]
    public enum EntityCacheMode
    {
        ec_Normal,

        ec_Least,

        ec_Complete
    }
}
