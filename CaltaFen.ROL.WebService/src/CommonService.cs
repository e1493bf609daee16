using System;
using System.Web.Services;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Portal.Modules.CSWinMain;
using CaltaFen.ROL.UserService;
using com.miletra.authority;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 公共服务（webservice/commonservice.asmx）：登录、修改密码、用户信息。
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class CommonService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// 用户登录，password 为密码的 MD5 摘要。失败时 ErrMessage 为原因；密码过期时为
        /// "PwdOutOfDate:提示"，须填写手机号与邮箱时为 "MobileOrEmailIsNull:提示"。
        /// </summary>
        [WebMethod]
        public ReturnObject NewLogin(string userName, string password)
        {
            string client = Context == null ? null : Context.Request.UserHostAddress;
            return Do(ctx =>
            {
                var result = new ReturnObject();
                try
                {
                    string alertDays;
                    if (!global::Portal.API.AuthorityJudger.Login(userName, password, client, out alertDays))
                    {
                        result.HasErr = true;
                        return result;
                    }
                    if (LoginOptions.UserProfileWarnning == "1")
                    {
                        IUser user = (IUser)Integration.Default.ActorManager.findUser(userName);
                        if (string.IsNullOrEmpty(user.MobilePhone) || string.IsNullOrEmpty(user.EmailAddress))
                        {
                            result.HasErr = true;
                            result.ErrMessage = "MobileOrEmailIsNull:手机号与邮箱必填，请填写！";
                        }
                    }
                }
                catch (PwdErrorException ex)
                {
                    result.HasErr = true;
                    result.ErrMessage = "PwdOutOfDate:" + ex.Message;
                }
                catch (AuthorityException ex)
                {
                    result.HasErr = true;
                    result.ErrMessage = ex.Message;
                }
                return result;
            });
        }

        /// <summary>
        /// 用户修改自己的密码（明文）
        /// </summary>
        [WebMethod]
        public ReturnObject UpdatePwd(string userName, string oldPwd, string pwd)
        {
            return Do(ctx =>
            {
                var result = new ReturnObject();
                try
                {
                    var user = Integration.Default.ActorManager.findUser(userName);
                    if (user == null)
                    {
                        throw new AuthorityException("用户不存在");
                    }
                    result.HasErr = !Integration.Default.ActorManager.changeUserPassword(user.Key, user.Key, oldPwd, pwd);
                }
                catch (Exception ex)
                {
                    result.HasErr = true;
                    result.ErrMessage = ex.Message;
                }
                return result;
            });
        }

        /// <summary>
        /// 取用户信息（ModelTUserProfile 的 Init）
        /// </summary>
        [WebMethod]
        public UserProfileClass UserProfileInit(string userName)
        {
            return Do(ctx =>
            {
                ModelTUserProfile model = NewProfileModel(ctx, userName);
                model.Action("Init");
                return (UserProfileClass)model.Provider["UserProfile"];
            });
        }

        /// <summary>
        /// 保存用户信息（ModelTUserProfile 的 Save）；ErrMessage 为其提示
        /// </summary>
        [WebMethod]
        public ReturnObject UserProfileSave(UserProfileClass userProfile)
        {
            return Do(ctx =>
            {
                ModelTUserProfile model = NewProfileModel(ctx, userProfile.LoginName);
                model.Provider["UserProfile"] = userProfile;
                model.Action("Save");
                var saved = (UserProfileClass)model.Provider["UserProfile"];
                return new ReturnObject { HasErr = saved.AlertMessage != "保存成功!", ErrMessage = saved.AlertMessage };
            });
        }

        /// <summary>
        /// 本次调用的会话以该用户登录，模型在其上下文中执行
        /// </summary>
        private static ModelTUserProfile NewProfileModel(IContext ctx, string userName)
        {
            ctx.Session.Login(userName);
            return new ModelTUserProfile { Context = ctx };
        }
    }
}
