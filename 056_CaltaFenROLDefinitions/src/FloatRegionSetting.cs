/*
 * Serializable data for one float-region setting: its own Id, the SchemeId of the scheme it
 * belongs to, gather fields and gather settings as strings, a filter condition and two display
 * flags. MsgFloatRegionSettings carries a set of these keyed by int.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    [Serializable]
    public class FloatRegionSetting
    {
        public int  Id
        {
            get;
            set;
        }

        public int  SchemeId
        {
            get;
            set;
        }

        public string  GatherFields
        {
            get;
            set;
        }

        public string  GatherSetting
        {
            get;
            set;
        }

        public string  FilterCondition
        {
            get;
            set;
        }

        public bool  IsOnlyDisplayGatherNumber
        {
            get;
            set;
        }

        public bool  IsGroupSetting
        {
            get;
            set;
        }
        public string Serialize(FloatRegionSetting businessConfig)
        {
            return "";
        }
        public FloatRegionSetting DSerialize(string businessConfigString)
        {
            return null;
        }
    }
}
