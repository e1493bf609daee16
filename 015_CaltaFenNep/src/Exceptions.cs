/*
 * Defines two serializable exceptions for object lookups. One is raised when an object is already
 * present and can carry that object's name. The other is raised when an object is absent and
 * carries only a message. The name survives serialization through GetObjectData and the private
 * serialization constructor, which share one key, and it is appended to Message when it is
 * non-empty.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace CaltaFen.Nep
{
    /// <summary>
    /// 对象已经存在异常
    /// </summary>
    [Serializable]
    public sealed class ObjectAlreadyExistsException : InvalidOperationException
    {
        #region Fields

        private const string SkObjectName = "ObjectName";

        /// <summary>
        /// Null when the message-only constructor is used; ObjectName turns that into an empty
        /// string, and Message treats null and empty alike, adding nothing.
        /// </summary>
        private readonly string _objectName;
        #endregion

        #region Constructors

        public ObjectAlreadyExistsException(string message)
            : base(message)
        {
        }

        public ObjectAlreadyExistsException(string objectName, string message)
            : base(message)
        {
            this._objectName = objectName;
        }

        private ObjectAlreadyExistsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this._objectName = info.GetString(SkObjectName);
        }
        #endregion

        #region Properties
        public string ObjectName
        {
            get { return _objectName ?? string.Empty; }
        }

        public override string Message
        {
            get
            {
                string objectName = _objectName;

                if (string.IsNullOrEmpty(objectName))
                {
                    return base.Message;
                }

                // For example, a base message "exists" with name "A" yields "exists", a newline,
                // the label and then "A".
                return base.Message + Environment.NewLine + "对象名称：" + objectName;
            }
        }
        #endregion

        #region Methods

        [SecurityPermission(
                 SecurityAction.LinkDemand,
                 Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Written even when null, with an explicit string type so the serialization
            // constructor can read it back with GetString.
            info.AddValue(SkObjectName, _objectName, typeof(string));
        }
        #endregion
    }

    /// <summary>
    /// 对象不存在异常
    /// </summary>
    [Serializable]
    public sealed class ObjectNotExistsException : Exception
    {
        #region Constructors
        public ObjectNotExistsException(string message)
            : base(message)
        {
        }
        #endregion
    }
}
