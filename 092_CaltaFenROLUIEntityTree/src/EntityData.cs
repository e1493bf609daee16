/*
 * Carries one entity tree node's identity, position and display data between server and client. It
 * is turned into JSON by ToString and read back by FromString. The longer constructors each call
 * the next shorter one and then set one more property, so a node built with the longest overload
 * has every constructor field filled. Path and BBLX are set by none of the constructors.
 */
using System;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.UI.EntityTree
{ 
    [Serializable]
    public class EntityData
    {
        public int EntityViewId { get; set; }
        public int EntityTableId { get; set; }
        public string EntityId { get; set; }
        public string EntitySelectInfo { get; set; }
        public string RowKeyData { get; set; }
        public string Path { get; set; }
        public int ChildrenCount { get; set; }
        public string[] TreePath { get; set; }
        public int Index { get; set; }
        public int Count { get; set; }
        public int Server { get; set; }
        public string RootEntity { get; set; }
        /// <summary>
        /// Filled after construction by EntityTreeItemBuilder from the row's BBLX or DWLX field,
        /// and only when the table has such a field.
        /// </summary>
        public string BBLX { get; set; }//表类型，部门行政区

        public EntityData()
        {

        }

        public EntityData(int entityViewId, int entityTableId, string entityId, string entitySelectInfo, string rowKeyData, int childrenCount, string[] treePath, int index, int count) : this()
        {
            EntityViewId = entityViewId;
            EntityTableId = entityTableId;
            EntityId = entityId;
            EntitySelectInfo = entitySelectInfo;
            RowKeyData = rowKeyData;
            ChildrenCount = childrenCount;
            TreePath = treePath;
            Index = index;
            Count = count;
        }
        /// <summary>
        /// Adds Server on top of the nine-argument overload. The nine-argument overload runs first,
        /// so its assignments are already in place when Server is set.
        /// </summary>
        public EntityData(int entityViewId, int entityTableId, string entityId, string entitySelectInfo, string rowKeyData, int childrenCount, string[] treePath, int index, int count,int serverid)
            : this(entityViewId, entityTableId, entityId, entitySelectInfo, rowKeyData, childrenCount, treePath, index, count)
        {
            Server = serverid;
        }
        
        /// <summary>
        /// Adds RootEntity on top of the ten-argument overload. EntityTreeItemBuilder passes the
        /// name returned by the multi-stage deploy lookup here, so it stays null for nodes that
        /// lookup did not fill.
        /// </summary>
        public EntityData(int entityViewId, int entityTableId, string entityId, string entitySelectInfo, string rowKeyData, int childrenCount, string[] treePath, int index, int count, int serverid, string rootEntity)
            : this(entityViewId, entityTableId, entityId, entitySelectInfo, rowKeyData, childrenCount, treePath, index, count,serverid)
        {
            RootEntity = rootEntity;
        }

        /// <summary>
        /// Serializes every public property, including the unset ones, into a JSON object keyed by
        /// property name. EntityTreeItemBuilder stores this string as the tree item's data, so
        /// renaming a property changes the key the client reads.
        /// </summary>
        public override string ToString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(this);
        }

        /// <summary>
        /// Inverse of ToString: the JSON keys must match the property names for the values to be
        /// restored.
        /// </summary>
        public static EntityData FromString(string data)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Deserialize<EntityData>(data);
        }
    }
}
