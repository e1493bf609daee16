/*
 * Data region that adds a Range string; QTaskGroup.AnalRange stores the whole source unit there.
 */
using System;

using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Query
{
    public class QDataRegion : DataRegionDefine
    {
        string _range;
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }
    }
}
