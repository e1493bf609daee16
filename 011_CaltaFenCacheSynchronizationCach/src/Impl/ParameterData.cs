/*
 * Wraps one object, here the serialized request bytes, as the data contract that the
 * synchronization service sends and receives.
 */
using System.Runtime.Serialization;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Impl
{
    [DataContract]
    [KnownType(typeof(ParameterData))]
    public class ParameterData
    {
        [DataMember]
        public object ParameterObject;        
        public ParameterData(object parameterObj)
        {
            this.ParameterObject = parameterObj;
        }
    }
}
