/*
 * Float-region scheme type built on FloatRegionSettingBase for its ID, Title and TasId, with
 * Serialize and DSerialize members.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    [Serializable]
    public class FloatRegionScheme: FloatRegionSettingBase
    {
        public string Serialize(FloatRegionScheme businessConfig)
        {
            return "";
        }
        public FloatRegionScheme DSerialize(string businessConfigString)
        {
            return null;
        }
    }
}
