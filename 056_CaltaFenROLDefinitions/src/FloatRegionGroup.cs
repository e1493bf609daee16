/*
 * Float-region group type that takes ID, Title and TasId from FloatRegionSettingBase and adds
 * Serialize and DSerialize members.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Definitions
{
    [Serializable]
    public class FloatRegionGroup : FloatRegionSettingBase
    {
        public string Serialize(FloatRegionGroup businessConfig)
        {
            return "";
        }
        public FloatRegionGroup DSerialize(string businessConfigString)
        {
            return null;
        }
    }
}
