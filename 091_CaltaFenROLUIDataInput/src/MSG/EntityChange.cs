/*
 * A serializable message carrying a string of entity keys; its type string is its full type name.
 */
using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class EntityChange  
    {
        public string EntityKeys
        {
            get;
            set;
        }

        public EntityChange( string entityKeys)
        {
            EntityKeys = entityKeys;
        }

        public static string MsgTypeStr = typeof(EntityChange).FullName;
         
    }
}
