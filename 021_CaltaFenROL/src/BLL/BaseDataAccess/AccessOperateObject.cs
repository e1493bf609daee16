/*
 * Pairs an object with the insert, update or delete operation applied to it, plus an empty
 * name-value tag set for extra data.
 */
using System;

using com.miletra.expression.common;


namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    public class AccessOperateObject<T>
    {
        public AccessOperation Operation
        {
            get;
            private set;
        }


        public T OperateObject
        {
            get;
            private set;
        }


        public NameValueSet OperateObjectTag
        {
            get;
            private set;
        }


        public AccessOperateObject(AccessOperation operation, T operateObject)
        {
            // These are reference comparisons against the three static instances, so both Unknow
            // and null throw ArgumentOutOfRangeException.
            if (operation != AccessOperation.Insert && operation != AccessOperation.Update && operation != AccessOperation.Delete)
                throw new ArgumentOutOfRangeException("operation");

            this.Operation = operation;
            this.OperateObject = operateObject;
            this.OperateObjectTag = new NameValueSet();
        }
    }
}
