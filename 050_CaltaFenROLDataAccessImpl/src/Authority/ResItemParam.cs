/*
 * Carries only a resource key as an IResItem; reading Title throws NotSupportedException, so only
 * ResKey is usable.
 */
using System;
using com.miletra.authority.resources;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    [Serializable]
    internal class ResItemParam : IResItem
    {
        public object ResKey { get; set; }

        public string Title
        {
            get { throw new NotSupportedException(); }
        }
    }
}
