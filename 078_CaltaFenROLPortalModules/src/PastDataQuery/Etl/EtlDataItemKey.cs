/*
 * Key type for the export value cache, made of an entity key, a field code and a numeric field
 * type. It compares by value, so two separately built keys with equal fields find the same
 * dictionary entry.
 */
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl
{
    public class EtlDataItemKey
    {
        /// <summary>
        /// 实体代码
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 指标代码
        /// </summary>
        public string FieldCode { get; set; }

        /// <summary>
        /// 指标类型
        /// </summary>
        public int FieldType { get; set; }

        public bool Equals(EtlDataItemKey other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // The static object.Equals handles null strings, so two keys with null codes compare
            // equal.
            return Equals(other.EntityKey, EntityKey) && Equals(other.FieldCode, FieldCode) && other.FieldType == FieldType;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Requires the exact type, so an instance of a derived class never equals an
            // EtlDataItemKey.
            if (obj.GetType() != typeof(EtlDataItemKey))
            {
                return false;
            }
            return Equals((EtlDataItemKey)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null parts hash as 0. Multiplying by 397 mixes the fields, and unchecked lets
                // the product wrap instead of throwing.
                int result = (EntityKey != null ? EntityKey.GetHashCode() : 0);
                result = (result * 397) ^ (FieldCode != null ? FieldCode.GetHashCode() : 0);
                result = (result * 397) ^ FieldType;
                return result;
            }
        }
    }
}
