/*
 * Three ways a resource's primary key can be typed: integer, long or string.
 */
namespace com.miletra.authority.resources
{
    /// <summary>
    /// 资源主键的类型。
    /// </summary>
    public enum ResourceKeyType
    {
        Integer,
        Long,
        String
    }
}
