/*
 * Only passes its arguments to AdminOtherResourcePolicy, so it behaves identically: the given
 * admin key gets FullAccess everywhere.
 */
using com.miletra.authority.resources;

namespace com.miletra.authority.impl
{
    /// <summary>
    /// 内置超级管理员（adminoperation，系统内部操作所用）的优先策略：其本人对类别的所有资源可执行也可授权，
    /// 同超级管理员对其他资源的策略。
    /// </summary>
    public class AdminOperationResourcePolicy : AdminOtherResourcePolicy
    {
        public AdminOperationResourcePolicy(int adminKey, ResourceCategory owner)
            : base(adminKey, owner)
        {
        }
    }
}
