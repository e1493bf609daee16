using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    ///     描述：运行时的数据定义控制器扩充
    /// </summary>
    public interface IDataDefinitionsRuntimeControllerExtend
    {
        /// <summary>
        ///     检索所有字段组定义
        /// </summary>
        List<FieldGroup> GetAllFieldGroups();

        /// <summary>
        ///     检索所有指标定义
        /// </summary>
        List<FieldDefine> GetAllFields();
    }
}
