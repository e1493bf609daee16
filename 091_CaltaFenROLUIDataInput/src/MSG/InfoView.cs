/*
 * A serializable per-operation entry telling whether more information is available and how many
 * times it was requested; the viewer finds entries by InfoType.
 */
using System;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class InfoView
    { 
        public InfoView() { }

        public InfoView(string infoType, bool hasMoreInfo, int requestTimes)
        {
            this.InfoType = infoType;
			this.HasMoreInfo = hasMoreInfo;
            this.RequestTimes = requestTimes;
        }

        public string InfoType { get; set; }        

        public bool HasMoreInfo { get; set; }

        public int RequestTimes { get; set; }
    }
}
