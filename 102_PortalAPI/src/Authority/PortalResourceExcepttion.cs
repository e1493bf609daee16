/*
 * Exception that carries a portal resource title beside its message.
 */
using System;
using CaltaFen.Framework;

namespace Portal.API.Authority
{
    public class PortalResourceExcepttion : Exception
    {
        #region public property

        public string ResTile { get; set; }
        /// <summary>
        /// Hides Exception.Message; setting it does not change what an Exception-typed reference
        /// reads.
        /// </summary>
        public new string Message { get; set; }

        #endregion public property

        #region constructed function

        public PortalResourceExcepttion(string msg)
            : this(msg, string.Empty)
        { 
        }

        public PortalResourceExcepttion(string msg, string resTitle)
            : base(msg)
        {
            this.Message = msg;
            this.ResTile = resTitle;
        }

        #endregion constructed function
    }
}
