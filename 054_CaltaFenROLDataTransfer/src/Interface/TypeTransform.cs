/*
 * Converts a FieldType to its integer value as text, so a member with value 3 becomes "3".
 */
using CaltaFen.ROL.Definitions;
namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// 字段类型转数据库字段类型
    /// </summary>
    public class TypeTransform 
    {

        public static string FieldTypeToDbType(FieldType type) 
        { 
            return ((int) type).ToString();
        }
    }
}
