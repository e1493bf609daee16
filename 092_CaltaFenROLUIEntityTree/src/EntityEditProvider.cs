/*
 * Holds the strings EntityEdit exchanges with the client: FieldsInfo carries the field definition
 * JSON, SetFieldsValue the values to fill in, and GetFieldsValue the JSON array that Save parses.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class EntityEditProvider : IEntityEditProvider
    {
        public string SelectParentBindsModel { get; set; }

        /// <summary>
        /// 输出给客户端的字段定义
        /// </summary>
        public string FieldsInfo { get; set; }

        /// <summary>
        /// 输出给客户端的字段值
        /// </summary>
        public string SetFieldsValue { get; set; }

        /// <summary>
        /// 接收客户端传递过来的字段值
        /// </summary>
        public string GetFieldsValue { get; set; }
    }
}
