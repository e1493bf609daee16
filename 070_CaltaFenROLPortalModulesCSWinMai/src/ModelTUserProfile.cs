/*
 * Edits the current user's profile through a UserProfileClass exchanged under the UserProfile key.
 * Init fills it from the request context and the authority user. Save copies the edited title,
 * mobile and email back, updates the user, optionally changes the password, and reports the result
 * through AlertMessage. The userProfileClass field is shared with ChangePwd so that it can set the
 * error message.
 */
using System;
using CaltaFen.ROL.UI.Core;
using System.Security.Cryptography;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UserService;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{
    public class ModelTUserProfile : Model
    {
        UserProfileClass userProfileClass;
        public override void Action(string name)
        {
            switch (name)
            {
                case "Init":
                    Init();
                    break;
                case "Save":
                    {
                        userProfileClass = (UserProfileClass)this.Provider["UserProfile"];
                        bool success = false;

                        int curUserId = CaltaFen.Nep.Context.GetRolContext(this.Context).UserID;

                        // The user is looked up by the context's login name and must exist; a null
                        // result throws on the first property set.
                        IUser user = com.miletra.authority.Integration.Default.ActorManager.findUser(CaltaFen.Nep.Context.GetRolContext(this.Context).UserName) as IUser;

                        // 用户修改个人信息
                        if (!String.IsNullOrEmpty(userProfileClass.UserName))
                        {
                            // An empty title in the form leaves the stored title unchanged. Mobile
                            // and email are copied even when empty, unless the warning option is
                            // "1".
                            user.Title = userProfileClass.UserName;
                        }
                        // With UserProfileWarnning set to "1", an empty mobile or email ends Save
                        // before updateUser runs and before the profile is written back to the
                        // Provider, so the title change made above is not saved.
                        if (String.IsNullOrEmpty(userProfileClass.UserMobile) && LoginOptions.UserProfileWarnning == "1")
                        {
                            //个人信息加限制
                            userProfileClass.AlertMessage = "保存失败，手机号与邮箱必填，请检查！";
                            return;
                        }
                        user.MobilePhone = userProfileClass.UserMobile;
                        if (String.IsNullOrEmpty(userProfileClass.UserEmail) && LoginOptions.UserProfileWarnning == "1")
                        {
                            userProfileClass.AlertMessage = "保存失败，手机号与邮箱必填，请检查！";
                            return;
                        }
                        user.EmailAddress = userProfileClass.UserEmail;
                        bool result = com.miletra.authority.Integration.Default.ActorManager.updateUser(curUserId, (com.miletra.authority.actors.User)user);

                        // 修改密码
                        if (userProfileClass.IsSavePwdChange)
                        {
                            success = ChangePwd(curUserId, user, userProfileClass.NewPwd, userProfileClass.OldPwd);
                            if (success)
                            {
                                userProfileClass.AlertMessage = "密码修改成功";
                            }
                        }
                        else
                        {
                            success = true;
                        }

                        // When both the profile update and the password change succeed, or no
                        // password change was asked for, the message is "保存成功!", which overwrites
                        // any password message. When the profile update fails but success is true,
                        // it is "保存失败,请重试!". A failed password change keeps whatever ChangePwd
                        // left in AlertMessage.
                        if (result && success != false)
                        {
                            userProfileClass.AlertMessage = "保存成功!";
                        }
                        else
                        {
                            if (success)
                            {
                                userProfileClass.AlertMessage = "保存失败,请重试!";
                            }
                        }

                        this.Provider["UserProfile"] = userProfileClass;
                        break;
                    }
            }
        }

        private void Init()
        {
            userProfileClass = new UserProfileClass();
            userProfileClass.IsSavePwdChange = false;
            //从Context中获取数据，生成新的UserProfileClass，再存储到Provider["UserProfile"] 作为上下都传递的数据
            userProfileClass.LoginName = CaltaFen.Nep.Context.GetRolContext(this.Context).UserName;
            userProfileClass.UserName = CaltaFen.Nep.Context.GetRolContext(this.Context).UserTitle;

            IUser user = com.miletra.authority.Integration.Default.ActorManager.findUser(CaltaFen.Nep.Context.GetRolContext(this.Context).UserName) as IUser;

            // AllowChangePwd mirrors the user's own flag.
            if (!user.AllowChangePwd)
            {
                userProfileClass.AllowChangePwd = false;
            }
            else
            {
                userProfileClass.AllowChangePwd = true;
            }
            userProfileClass.UserMobile = user.MobilePhone;
            userProfileClass.UserEmail = user.EmailAddress;


            this.Provider["UserProfile"] = userProfileClass;
        }

        /// <summary>
        /// 更改密码
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="newpwd"></param>
        /// <param name="oldpwd"></param>
        /// <returns></returns>
        private bool ChangePwd(int userid, IUser UserInfor, string newpwd, string oldpwd)
        {
            // The current user ID is passed as both the acting user and the target user. An
            // exception's message goes to AlertMessage and the method returns false. A plain false
            // return leaves AlertMessage as it was.
            bool result = false;
            try
            {
                result = com.miletra.authority.Integration.Default.ActorManager.changeUserPassword(userid, userid, oldpwd, newpwd);
            }
            catch (Exception e)
            {
                userProfileClass.AlertMessage = e.Message;
            }
            return result;
        }

    }
}
