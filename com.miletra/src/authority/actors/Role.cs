/*
 * A role actor that exposes the description field inherited from Actor as a read-write Description
 * property.
 */
using System;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 角色。
    /// </summary>
    [Serializable]
    public class Role : Identity
    {
        public Role(int key, string code, string title)
            : base(key, code, title)
        {
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
}
