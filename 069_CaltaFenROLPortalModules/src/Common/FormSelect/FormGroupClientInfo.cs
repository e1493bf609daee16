/*
 * Serializable holder for a form group sent to the client, carrying only its title and integer ID.
 */
using System;
using CaltaFen.ROL.BasicBizServices;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    [Serializable()]
    public class FormGroupClientInfo
    {
        #region  Fields

        public string Title { get; set; }

        public int ID { get; set; }

        #endregion
    }
}
