/*
 * Serializable data holder for one form as shown to the client: title, code, serial number and
 * subtitle, all plain strings.
 */
using System;
using CaltaFen.ROL.BasicBizServices;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    [Serializable()]
    public class FormClientInfo
    {
        #region  Fields

        public string Title { get; set; }

        public string Code { get; set; }

        public string SerialNumber { get; set; }

        public string SubTitle { get; set; }

        #endregion
    }
}
