/*
 * Outcome of applying one AccessOperateObject: either success with no message or failure with a
 * reason.
 */
using System;

namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    public class AccessOperateResult<T>
    {
        public AccessOperateObject<T> AccessOperateObject
        {
            get;
            private set;
        }

        /// <summary>
        /// 数据操作是否成功
        /// </summary>
        public Boolean Successful
        {
            get;
            private set;
        }

        /// <summary>
        /// 如果数据操作失败，存储失败原因
        /// </summary>
        public String FailMessage
        {
            get;
            private set;
        }


        /// <summary>
        /// The public constructors fix the flag: the one-argument form gives success with a null
        /// message, and the two-argument form gives failure even if the message passed is null.
        /// </summary>
        private AccessOperateResult(AccessOperateObject<T> accessOperateObject, Boolean successful, String failMessage)
        {
            this.AccessOperateObject = accessOperateObject;
            this.Successful = successful;
            this.FailMessage = failMessage;
        }


        public AccessOperateResult(AccessOperateObject<T> accessOperateObject)
            : this(accessOperateObject, true, null)
        {

        }


        public AccessOperateResult(AccessOperateObject<T> accessOperateObject, String failMessage)
            : this(accessOperateObject, false, failMessage)
        {

        }
    }
}
