/*
 * Shared serializable base that gives FloatRegionGroup and FloatRegionScheme their ID, Title and
 * TasId, all plain auto-properties.
 */
using System;

using System.Xml.Serialization;


namespace CaltaFen.ROL.Definitions
{
    [Serializable]
    public class FloatRegionSettingBase
    {
        public int ID
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }
        public int TasId
        {
            get;
            set;
        }
    }
}
