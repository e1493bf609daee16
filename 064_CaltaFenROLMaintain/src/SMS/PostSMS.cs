/*
 * Serializable holder of four string settings, read and written through ISetPostMsg.
 */
using System;

namespace CaltaFen.ROL.Maintain.SMS
{
    [Serializable]
    public class PostSMS
    {
        public string NetWorkAd { get; set; }
        public string PortNumber { get; set; }
        public string UserName { get; set; }
        public string PassWord { get; set; }
    }
}
