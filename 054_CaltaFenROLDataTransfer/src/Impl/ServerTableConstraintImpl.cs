/*
 * Server table constraint that exposes only PrimarySplit: the fixed ';' separator for composite
 * primary keys, the same character ClientEntityConstraint splits its length rule on.
 */
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 类名：ServerTableConstraint
    /// 描述：表约束接口
    /// </summary>
    public class ServerTableConstraintImpl:ITableConstraint
    {
        #region 属性

        /// <summary>
        /// 记录组合后的主键中，需要拆分开字段间的分割符
        /// </summary>
        public string PrimarySplit
        {
            get { return ";"; }
        }
        #endregion
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public ServerTableConstraintImpl()
        {
           
        }
        #endregion


        
    }
}
