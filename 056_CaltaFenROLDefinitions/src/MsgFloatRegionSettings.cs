/*
 * Wraps an int-keyed dictionary of FloatRegionSetting; the constructor keeps the given dictionary
 * reference itself, not a copy.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    public class MsgFloatRegionSettings
    {
        public Dictionary<int, FloatRegionSetting> Settings { get; set; }

        public MsgFloatRegionSettings(Dictionary<int, FloatRegionSetting> settings)
        {
            this.Settings = settings;
        }
    }
}
