/*
 * Message payloads for adding key/value items to a mapping grid and for deleting grid rows by key.
 * Each one stores the caller's list as given, and only its constructor sets the property.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.Msg
{
    using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
    using System.Collections.Generic;

    public class MsgAddMappingItems
    {
        // 需要添加进Grid的项
        public List<KeyValue> MappingItems { get; private set; }

        public MsgAddMappingItems(List<KeyValue> addMappingItems)
        {
            MappingItems = addMappingItems;
        }
    }

    public class MsgDelMappingItems
    {
        // 需要删除Grid中指定行的key列表
        public List<string> DelKeys { get; private set; }

        public MsgDelMappingItems(List<string> delKeys)
        {
            DelKeys = delKeys;
        }
    }
}
