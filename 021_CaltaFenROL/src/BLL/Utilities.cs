/*
 * Declares two serializable ApplicationException subclasses whose constructors only forward to the
 * base class, so callers can throw and catch these error kinds separately. The second one also
 * names the FinalAccountsAudit.xml configuration file in messages built from a single string.
 */
using System;
using CaltaFen.ROL.DataAccess;
using System.Web;
using System.Xml.Serialization;
using CaltaFen.JavaLib;
using CaltaFen.ROL.Profile;
using CaltaFen.Framework;
using CaltaFen.Library;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;

using System.Web.Services;
using System.Web.UI;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.BLL
{
    [Serializable]
    public class FormFileAccessException:ApplicationException
    {
        public FormFileAccessException()
            : base()
        { }

        public FormFileAccessException(string message)
            : base(message)
        { }

        public FormFileAccessException(string message, Exception inner)
            : base(message, inner)
        { }
        /// <summary>
        /// The runtime formatter calls this to rebuild the exception from SerializationInfo during
        /// deserialization, which goes with the Serializable attribute above.
        /// </summary>
        protected FormFileAccessException(
       System.Runtime.Serialization.SerializationInfo info,
       System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class FinalAccountsAuditXmlException : ApplicationException
    {
        public FinalAccountsAuditXmlException()
            : base()
        { }

        /// <summary>
        /// Only this overload appends the fixed Chinese suffix naming FinalAccountsAudit.xml, so
        /// "Missing node" becomes "Missing node" followed by that suffix. The overload taking an
        /// inner exception keeps the message unchanged.
        /// </summary>
        public FinalAccountsAuditXmlException(string message)
            : base(message+"在FinalAccountsAudit.xml部门决算配置文件中。")
        { }

        public FinalAccountsAuditXmlException(string message, Exception inner)
            : base(message, inner)
        { }
        /// <summary>
        /// Lets the runtime formatter rebuild the exception during deserialization; the stored
        /// message is restored as is, so no suffix is appended again.
        /// </summary>
        protected FinalAccountsAuditXmlException(
       System.Runtime.Serialization.SerializationInfo info,
       System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
