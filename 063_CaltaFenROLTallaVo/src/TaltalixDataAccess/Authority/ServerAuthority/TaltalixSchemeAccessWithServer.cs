/*
 * Tightens the inherited scheme checks so that insert, update and delete are allowed only for
 * schemes whose server code equals the local server's code. Each Can* override throws on a null
 * scheme and runs the base check first. If the base check fails, its result and message are
 * returned and the server test is skipped. The title-clash check is also narrowed so that only
 * schemes of the local server count as clashes.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess.Authority.ServerAuthority
{
    /// <summary>
    /// 继承与JioSchemeAccess的子类，
    /// 重写了父类的部分方法，增加服务器级别的操作权限的检查
    /// </summary>
    public class TaltalixSchemeAccessWithServer : TaltalixSchemeAccess
    {
        #region implement abstract member

        /// <summary>
        /// 该子类的实现，基于父类的实现，根据服务器级别的操作权限的检查
        /// </summary>
        public override bool CanUpdateSchemeBaseInfo(IContext context, TaltalixSchemeBaseInfo updateSchemeBaseInfo, out string msg)
        {
            if (updateSchemeBaseInfo == null)
            {
                throw new ArgumentNullException("updateSchemeBaseInfo");
            }
            // The base rules run first; when they reject, their message is passed through
            // unchanged and the server test is never reached.
            if (base.CanUpdateSchemeBaseInfo(context, updateSchemeBaseInfo, out msg) == false)
            {
                return false;
            }
            bool isLocalServer = IsLocalServer(updateSchemeBaseInfo.ServerCode);
            if (isLocalServer == false)
            {
                msg = string.Format("不能对非本级Jio方案进行更新。");
                return false;
            }
            msg = String.Empty;
            return true;
        }

        /// <summary>
        /// Compares the string form of the local server's code with the given code using ordinal,
        /// case-sensitive string equality, so a null or differently cased code yields false.
        /// </summary>
        private bool IsLocalServer(string serverCode)
        {
            bool isLocalServer = MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString() == serverCode;
            return isLocalServer;
        }

        /// <summary>
        /// Reports a clash only when another scheme, identified by a different Guid string, has the
        /// same display title and belongs to the local server. The scheme being saved never clashes
        /// with its own row, and schemes of other servers are ignored.
        /// </summary>
        protected override bool IsTitleExist(IContext context, TaltalixSchemeBaseInfo baseInfo)
        {
            var all = TaltalixSchemeTableHelper.TaltalixSchemeTableHelperInstance().GetAllSchemeBaseInfos(context.Dao);
            foreach (var schemeBaseInfo in all)
            {
                if (baseInfo.GetDisplayTitle() == schemeBaseInfo.GetDisplayTitle()
                    && schemeBaseInfo.GetGuidStr() != baseInfo.GetGuidStr()
                    && IsLocalServer(schemeBaseInfo.ServerCode))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool CanInsertSchemeBaseInfo(IContext context, TaltalixSchemeBaseInfo insertBaseInfo, out string msg)
        {
            if (insertBaseInfo == null)
            {
                throw new ArgumentNullException("insertBaseInfo");
            }
            if (base.CanInsertSchemeBaseInfo(context, insertBaseInfo, out msg) == false)
            {
                return false;
            }
            bool isLocalServer = IsLocalServer(insertBaseInfo.ServerCode);
            if (isLocalServer == false)
            {
                msg = string.Format("不能插入非本级Jio方案。");
                return false;
            }
            msg = String.Empty;
            return true;
        }
        public override bool CanDeleteSchemeBaseInfo(IContext context, TaltalixSchemeBaseInfo deleteSchemeInfo, out string msg)
        {
            if (deleteSchemeInfo == null)
            {
                throw new ArgumentNullException("deleteSchemeInfo");
            }
            if (base.CanDeleteSchemeBaseInfo(context, deleteSchemeInfo, out msg) == false)
            {
                return false;
            }
            bool isLocalServer = IsLocalServer(deleteSchemeInfo.ServerCode);
            if (isLocalServer == false)
            {
                msg = string.Format("不能删除非本级Jio方案。");
                return false;
            }
            msg = String.Empty;
            return true;
        }
        
        #endregion
    }
}
