using CaltaFen.ROL.DataTransfer.Impl;

namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// 约束转换器接口
    /// </summary>
    public interface IConstraintTransport
    {
        /// <summary>
        /// 附加信息
        /// </summary>
        object OtherInfo { set; }
        /// <summary>
        /// 附加信息提供器是否为空
        /// </summary>
        bool IsOtherInfoNull { get; }

        #region 约束转换

        /// <summary>
        /// 把Root的约束转换为模板的约束
        /// </summary>
        /// <param name="loadRootInfo"></param>
        /// <returns></returns>
        ServerRootInfo ConstraintRoot(ClientRootInfo loadRootInfo);

        /// <summary>
        /// 把实体的约束转换为模板的约束
        /// </summary>
        /// <param name="entityConstraint"></param>
        /// <returns></returns>
        ServerEntityConstraint ConstraintEntity(ClientEntityConstraint entityConstraint);

        /// <summary>
        /// 把表的约束转换为模板的约束
        /// </summary>
        /// <param name="tableConstraint"></param>
        /// <returns></returns>
        ServerTableConstraintImpl ConstraintTable(ClientFormConstraintImpl tableConstraint);

        #endregion
    }
}
