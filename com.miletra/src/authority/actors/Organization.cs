/*
 * The constructor takes no parent, so parentKey starts at 0, meaning no superior organization.
 */
using System;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 机构，parentKey 是上级机构的主键（没有上级时为 0）。
    /// </summary>
    [Serializable]
    public class Organization : Identity
    {
        protected int parentKey;

        public Organization(int key, string code, string title)
            : base(key, code, title)
        {
        }
    }
}
