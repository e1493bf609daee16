/*
 * Decides server access for the authority framework. UserServerResourcePolicy answers read, write
 * and delete requests by comparing the target server's code with the local server's code, both
 * taken from MSDManagerFactory. AdminSynchronizationResourcePolicy grants full access to one
 * configured actor key. Both policies return a ControlData, or null when the policy makes no
 * decision. Server codes are prefix strings, so a descendant's code starts with its ancestor's
 * code, and InReadArea and InUpdateArea build their area tests on that. Every date-based overload
 * throws AuthorityException, and the admin policy refuses resource enumeration.
 */
using com.miletra.authority;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.ROL.MultiStageDeploy.DataManage;
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.MultiStageDeploy.Resource
{
    /// <summary>
    /// 服务器策略类
    /// </summary>
    public class UserServerResourcePolicy : ResourceCategoryPolicy
    {
        public UserServerResourcePolicy(ResourceCategory owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Used only for its Title, which goes into the date-overload error messages.
        /// </summary>
        private readonly ResourceCategory _owner;

        #region ResourceCategoryPolicy 成员

        /// <summary>
        /// 获取资源的管理权
        /// </summary>
        /// <param name="actorKey">操作者主键</param>
        /// <param name="resourceKey">资源主键</param>
        /// <param name="operationId">操作类型标识</param>
        /// <returns>返回空值代表不适用, 否则返回适用的管理权</returns>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            // The server is looked up before the operation is examined. A key that Convert.ToInt32
            // cannot convert therefore throws for every operation. An unknown key leaves server
            // null, and then the read and write branches fall through to null.
            Server server = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(Convert.ToInt32(resourceKey));

            if (operationId == ServerOperations.OPER_READ) //查看
            {
                // Read: actor key 1 on the root server may read any existing server.
                if (server != null && (actorKey == 1 && MSDManagerFactory.GetDataManageInstance().IsRootServer)) //主角色是最高权限
                {
                    return ControlData.ActAccess;
                }
                else if (server != null && this.InReadArea(server.Code))  //只读
                {
                    return ControlData.ActAccess;
                }
                else if (server != null)   //禁止
                {
                    // Any other existing server is outside the read area and gets ForbidAccess. A
                    // server that does not exist gets no decision here.
                    if (this.InReadArea(server.Code))
                    {
                        return ControlData.ActAccess;
                    }
                    else
                    {
                        return ControlData.ForbidAccess;
                    }
                }
            }
            else if (operationId == ServerOperations.OPER_WRITE) //修改
            {
                // Write: actor key 1 on the root server gets FullAccess to any existing server.
                if (server != null && (actorKey == 1 && MSDManagerFactory.GetDataManageInstance().IsRootServer)) //修改  主角色是最高权限
                {
                    return ControlData.FullAccess;
                }
                // Actor key 1 also gets FullAccess when both the local server's code and the
                // target's code are empty. This holds even when IsRootServer is false.
                if (server != null && MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString().Length == 0 && server.Code.ToString().Length == 0 && actorKey == 1)  //非级联权限   主角色是最高权限
                {
                    return ControlData.FullAccess;
                }
                else if (server != null && !this.InUpdateArea(server.Code))   //禁止
                {
                    // All remaining write requests are forbidden unless the target is a strict
                    // descendant of the local server. For a descendant, no decision is made here
                    // and null is returned.
                    return ControlData.ForbidAccess;
                }
            }
            else if (operationId == ServerOperations.OPER_DELETE) //删除
            {
                // Delete: the two keys are compared as strings, so an int 5 matches a string "5".
                // Only the local server itself is forbidden.
                if (resourceKey.ToString() == MSDManagerFactory.GetDataManageInstance().LocalServer.ResKey.ToString()) //本服务器不能删除
                {
                    return ControlData.ForbidAccess;
                }
            }

            // Reached for OPER_SYNCH, for read or write on a key with no server, and for write or
            // delete requests that the branches above did not settle.
            return null;
        }

        /// <summary>
        /// 获取资源的管理权
        /// </summary>
        /// <param name="actorKey">操作者主键</param>
        /// <param name="resourceKey">资源主键</param>
        /// <param name="operationId">操作类型标识</param>
        /// <returns>返回空值代表不适用, 否则返回适用的管理权</returns>
        /// <param name="date">日期</param>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
        {
            // Date-versioned queries are not supported. The thrown message names the owning
            // category's Title.
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        /// <summary>
        /// 获取资源的管理权
        /// </summary>
        /// 
        /// <param name="actorKey">操作者主键</param>
        /// <param name="resourceKey">资源主键</param>
        /// <param name="operationId">操作类型标识</param>
        /// <returns>返回空值代表不适用, 否则返回适用的管理权</returns>
        /// <param name="fromDate">起始日期</param>
        /// <param name="toDate">截至日期</param>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        /// <summary>
        /// 设置可以操作的资源集合
        /// </summary>
        /// <param name="actorKey">操作者主键</param>
        /// <param name="operationId">操作类型标识</param>
        /// <param name="allowResourcesKey">用户可以操作的资源主键集合</param>
        /// <param name="forbidResourcesKey">用户不可操作的资源主键集合</param>
        /// <param name="fromDate">起始日期</param>
        /// <param name="toDate">截至日期</param>
        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey,
            HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
        {
            // The date-range overload adds nothing to either set, like the overload without a
            // date; the single-date overload throws.
            return;
        }

        /// <summary>
        /// 设置可以操作的资源集合
        /// </summary>
        /// <param name="actorKey">操作者主键</param>
        /// <param name="operationID">操作类型标识</param>
        /// <param name="allowResourcesKey">用户可以操作的资源主键集合</param>
        /// <param name="forbidResourcesKey">用户不可操作的资源主键集合</param>
        public void GetCanActResources(int actorKey, int operationID,
            HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey)
        {
        }

        /// <summary>
        /// 设置可以操作的资源集合
        /// </summary>
        /// <param name="actorKey">操作者主键</param>
        /// <param name="operationID">操作类型标识</param>
        /// <param name="allowResourcesKey">用户可以操作的资源主键集合</param>
        /// <param name="forbidResourcesKey">用户不可操作的资源主键集合</param>
        /// <param name="date">日期</param>
        public void GetCanActResources(int actorKey, int operationID,
            HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime date)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        /// <summary>
        /// 判断资源是否在本级服务器的读写区
        /// </summary>
        /// <param name="operateServerCode">操作编号</param>
        private bool InReadArea(ServerCode operateServerCode)
        {
            // CodeLength is the width of one stage's segment. The checks below treat a server code
            // as a run of such segments.
            int length = ServerCodeRules.CurrentRule.CodeLength;
            ServerCode localCode = MSDManagerFactory.GetDataManageInstance().LocalServer.Code;

            // An empty local code marks the top server, which may read every server.
            if (localCode.ToString().Length == 0)
            {
                return true;
            }

            // A local code of exactly one segment may read the top server (empty code) and every
            // code that starts with the local code. With CodeLength 2 and local "01", the codes
            // "", "01" and "0103" pass, while "02" fails.
            if (localCode.ToString().Length == length)
            {
                if (operateServerCode.ToString().Length == 0)
                {
                    return true;
                }
                if (operateServerCode.ToString().StartsWith(localCode.ToString()))
                {
                    return true;
                }
                return false;
            }
            else
            {
                // For a longer local code, dropping its last segment gives the direct parent,
                // which is readable. The local server and its descendants pass by prefix. With
                // CodeLength 2 and local "0102", the codes "01", "0102" and "010205" pass, while
                // "", "0103" and "02" fail.
                if (localCode.ToString().Substring(0, localCode.ToString().Length - length) == operateServerCode.ToString())
                {
                    return true;
                }
                if (operateServerCode.ToString().StartsWith(localCode.ToString()))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 判断资源是否在本级服务器的修改区
        /// </summary>
        /// <param name="operateServerCode">操作编号</param>
        private bool InUpdateArea(ServerCode operateServerCode)
        {
            // The update area holds strict descendants only: codes that start with the local code
            // but are not equal to it.
            ServerCode localCode = MSDManagerFactory.GetDataManageInstance().LocalServer.Code;

            // With local "01", the code "01" fails, "0105" passes and "02" fails. With an empty
            // local code, every non-empty code passes, because every string starts with "".
            if (localCode.ToString() == operateServerCode.ToString())
            {
                return false;
            }

            if (operateServerCode.ToString().StartsWith(localCode.ToString()))
            {
                return true;
            }

            return false;
        }
        #endregion
    }

    /// <summary>
    /// 管理员同步方案策略类
    /// </summary>
    public class AdminSynchronizationResourcePolicy : ResourceCategoryPolicy
    {
        /// <summary>
        /// adminKey is the only actor this policy answers for. SynchronizationResourceCategory
        /// passes 1.
        /// </summary>
        public AdminSynchronizationResourcePolicy(int adminKey, ResourceCategory owner)
        {
            this._adminKey = adminKey;
            this._owner = owner;
        }

        private readonly int _adminKey;

        private readonly ResourceCategory _owner;

        #region ResourceCategoryPolicy 成员

        /// <summary>
        /// 获取资源的管理权
        /// </summary>
        /// <param name="actorKey">操作者主键</param>
        /// <param name="resourceKey">资源主键</param>
        /// <param name="operationId">操作类型标识</param>
        /// <returns>返回空值代表不适用, 否则返回适用的管理权</returns>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            // The admin actor gets FullAccess to every resource and operation without any lookup.
            // Every other actor gets null, meaning no decision from this policy.
            if (actorKey == _adminKey)
            {
                return ControlData.FullAccess;
            }

            return null;
        }

        /// <summary>
        /// 获取资源的管理权
        /// </summary>
        /// 
        /// <param name="actorKey">操作者主键</param>
        /// <param name="resourceKey">资源主键</param>
        /// <param name="operationId">操作类型标识</param>
        /// <returns>返回空值代表不适用, 否则返回适用的管理权</returns>
        /// <param name="date">日期</param>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
        {
            // Date overloads throw AuthorityException naming the owner's Title, as in the user
            // server policy.
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        /// <summary>
        /// 获取资源的管理权
        /// </summary>
        /// 
        /// <param name="actorKey">操作者主键</param>
        /// <param name="resourceKey">资源主键</param>
        /// <param name="operationId">操作类型标识</param>
        /// <returns>返回空值代表不适用, 否则返回适用的管理权</returns>
        /// <param name="fromDate">起始日期</param>
        /// <param name="toDate">截至日期</param>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        /// <summary>
        /// 设置可以操作的资源集合
        /// </summary>
        /// <param name="actorKey">操作者主键</param>
        /// <param name="operationID">操作类型标识</param>
        /// <param name="allowResourcesKey">用户可以操作的资源主键集合</param>
        /// <param name="forbidResourcesKey">用户不可操作的资源主键集合</param>
        public void GetCanActResources(int actorKey, int operationID, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey)
        {
            // All three enumeration overloads throw NotSupportedException, so this policy answers
            // only per-resource queries through GetControlData.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 设置可以操作的资源集合
        /// </summary>
        /// <param name="actorKey">操作者主键</param>
        /// <param name="operationID">操作类型标识</param>
        /// <param name="allowResourcesKey">用户可以操作的资源主键集合</param>
        /// <param name="forbidResourcesKey">用户不可操作的资源主键集合</param>
        /// <param name="date">日期</param>
        public void GetCanActResources(int actorKey, int operationID, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime date)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 设置可以操作的资源集合
        /// </summary>
        /// <param name="actorKey">操作者主键</param>
        /// <param name="operationId">操作类型标识</param>
        /// <param name="allowResourcesKey">用户可以操作的资源主键集合</param>
        /// <param name="forbidResourcesKey">用户不可操作的资源主键集合</param>
        /// <param name="fromDate">起始日期</param>
        /// <param name="toDate">截至日期</param>
        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, 
            HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
