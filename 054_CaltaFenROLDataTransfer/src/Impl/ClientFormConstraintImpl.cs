using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 类名：ClientFormConstraint
    /// 描述：表约束接口
    /// </summary>
    public class ClientFormConstraintImpl:ITableConstraint
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public ClientFormConstraintImpl()
        {
           
        }
        #endregion
    }
}
