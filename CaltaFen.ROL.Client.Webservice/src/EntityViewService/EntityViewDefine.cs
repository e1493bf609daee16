/*
 * Property bag that the XML serializer converts to and from the entity view service's messages.
 * EntityViewService sends it on insert and update calls and returns it from create and query
 * calls. Every public read-write property becomes an element, so adding or renaming a property
 * changes the message.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.EntityViewService
{
    /// <summary>
    /// 实体视图定义在服务上的传输形式；标题字段以 CaptionFieldsStr（分号分隔的字段ID）传递。
    /// </summary>
    [Serializable]
    [XmlType(Namespace = EntityViewService.ServiceNamespace)]
    public class EntityViewDefine
    {
        public int ID { get; set; }

        public string Title { get; set; }

        public string Order { get; set; }

        public int TableID { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// The IDs travel as one string element; the proxy neither splits nor checks them.
        /// </summary>
        public string CaptionFieldsStr { get; set; }

        public int IconId { get; set; }

        public int ParentPointerFieldID { get; set; }

        public int ParentPrefixCodeFieldID { get; set; }

        public string SortFieldsList { get; set; }

        public string RowFilterExpr { get; set; }

        public EntityCacheMode CacheMode { get; set; }

        public bool AllowUserSigns { get; set; }

        /// <summary>
        /// This property is not nullable, so when it is left unset it is still written, as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime UpdateTime { get; set; }

        public string ServerCode { get; set; }

        public bool FilterRowByAuthority { get; set; }

        public bool InheritAuthority { get; set; }

        public string EnumItemMappingExp { get; set; }

        public bool ShowCode { get; set; }
    }
}
