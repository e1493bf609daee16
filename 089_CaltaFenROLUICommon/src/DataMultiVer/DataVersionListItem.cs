/*
 * Serializable list row holding a version's Gid, name and time, all as strings.
 */
using System;

namespace CaltaFen.ROL.UI.Common.DataMultiVer
{
    [Serializable]
    public class DataVersionListItem
    {
        public string Gid { get; set; }

        public string VersionName { get; set; }

        public string VersionTime { get; set; }
    }
}
