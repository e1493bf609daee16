using System;
using System.Collections.Generic;
using com.miletra.authority;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using com.miletra.xlib.utils;

namespace CaltaFen.ROL.DataAccess.Impl.Authority {
    /// <summary>
    /// 窗体资源管理员权限控制策略
    /// </summary>
    /// <remarks>
    /// 窗体资源管理员具有窗体的查看与编辑权限
    /// </remarks>
    public class SjcwkjFormResourcePolicy : ResourceCategoryPolicy {
        /// <summary>
        /// 窗体资源管理员用户组的标识
        /// </summary>
        private readonly int _sjcwkjId;
        /// <summary>
        /// 资源类别
        /// </summary>
        private readonly ResourceCategory _owner;

        #region 构造函数
        /// <summary>
        /// 初始化窗体资源管理员用户组控制策略的新实例
        /// </summary>
        /// <param name="sjcwkjId">窗体资源管理员用户组的标识</param>
        /// <param name="owner">资源类别</param>
        public SjcwkjFormResourcePolicy(int sjcwkjId, ResourceCategory owner) {
            // The group id is compared by plain equality in GetControlData, so it must be the same
            // actor key the callers pass in.
            _sjcwkjId = sjcwkjId;
            // Kept only to name the category in the error text thrown by the dated overloads.
            _owner = owner;
        } 
        #endregion

        #region 控制策略相关(接口实现)
        /// <summary>
        /// 获取【固定日期】类型的控制数据
        /// </summary>
        /// <param name="actorKey">参与主体标识</param>
        /// <param name="resourceKey">资源标识</param>
        /// <param name="operationId">操作标识</param>
        /// <returns>【固定日期】类型的控制数据，如果无授权记录则返回 null</returns>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId) {
            // Only the one configured group gets any grant; every other actor yields no record, so
            // this policy never denies, it only stays silent.
            if (actorKey == _sjcwkjId) {    // 是指定的用户组
                // Operations 0 and 1 are the view and edit rights this policy grants; any other
                // operation id falls through to no record.
                if (operationId == 0 ||
                    operationId == 1) {
                    return ControlData.ActAccess;     // 则授权通过
                }
            }
            return null;                            // 否则无授权记录
        }

        /// <summary>
        /// 获取【依赖日期】类型的控制数据
        /// </summary>
        /// <param name="actorKey">参与主体标识</param>
        /// <param name="resourceKey">资源标识</param>
        /// <param name="operationId">操作标识</param>
        /// <param name="date">日期</param>
        /// <returns>【依赖日期】类型的控制数据，如果无授权记录则返回 null</returns>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date) {
            // Form resources carry no date versions, so every dated query fails loudly rather than
            // returning a grant that ignores the date.
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        /// <summary>
        /// 获取【区间日期】类型的控制数据
        /// </summary>
        /// <param name="actorKey">参与主体标识</param>
        /// <param name="resourceKey">资源标识</param>
        /// <param name="operationId">操作标识</param>
        /// <param name="fromDate">起始日期</param>
        /// <param name="toDate">结束日期</param>
        /// <returns>【区间日期】类型的控制数据，如果无授权记录则返回 null</returns>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate) {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        /// <summary>
        /// 获取可阅览的资源
        /// </summary>
        /// <param name="actorKey">参与主体标识</param>
        /// <param name="operationID">操作标识</param>
        /// <param name="allowResourcesKey">返回存放可阅览的资源的集合</param>
        /// <param name="forbidResourcesKey">返回存放不可阅览的资源的集合</param>
        public void GetCanActResources(int actorKey, int operationID, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey) {
        }

        /// <summary>
        /// 获取可阅览的资源
        /// </summary>
        /// <param name="actorKey">参与主体标识</param>
        /// <param name="operationID">操作标识</param>
        /// <param name="allowResourcesKey">返回存放可阅览的资源的集合</param>
        /// <param name="forbidResourcesKey">返回存放不可阅览的资源的集合</param>
        /// <param name="date">日期.</param>
        public void GetCanActResources(int actorKey, int operationID, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime date) {
            // Same rule as the dated control-data calls: a dated query on this category is an
            // error, not an empty result.
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        /// <summary>
        /// 获取可阅览的资源
        /// </summary>
        /// <param name="actorKey">参与主体标识</param>
        /// <param name="operationId">操作标识</param>
        /// <param name="allowResourcesKey">返回存放可阅览的资源的集合</param>
        /// <param name="forbidResourcesKey">返回存放不可阅览的资源的集合</param>
        /// <param name="fromDate">起始日期</param>
        /// <param name="toDate">结束日期</param>
        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate) {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }
        #endregion
    }
}
