/*
 * Holds one key and one value in public fields, which XmlSerializer writes as Key and Value
 * elements.
 */
namespace CaltaFen.ROL.Communicate
{
    /// <summary>
    /// 一对键值的传输形式：SOAP 传输（两端的 XmlSerializer）不能序列化字典与 KeyValuePair（只读属性），
    /// 服务接口返回的实体以本类的数组带它们的键值
    /// </summary>
    public class KeyValue<TKey, TValue>
    {
        public TKey Key;
        public TValue Value;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances.
        /// </summary>
        public KeyValue()
        {
        }

        public KeyValue(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }
    }
}
