/*
 * Maintains users through UserDao and checks logins. Insert, update and delete first call
 * AuthorityUtility.MSDCheck and throw if it fails. When AllowMultiStageDeploy is on, they also
 * keep the global user table in step: the login code is checked for uniqueness across servers
 * before an insert or a rename, and the global record is written after the local one. Lookups,
 * searches and order swaps delegate to the DAO. Some IUserManager members for titles and tenants
 * return null or an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.Definitions;
using dao = CaltaFen.ROL.Authority.ActorDao;
using CaltaFen.ROL.MultiStageDeploy;
using actors = com.miletra.authority.actors;
using util = com.miletra.util;

namespace CaltaFen.ROL.Authority.ActorManage
{
    public class MyUserManager : com.miletra.authority.actors.UserManager, UserService.IUserManager
	{
        private readonly dao.UserDao _dao;

        public MyUserManager()
		{
			this._dao = new dao.UserDao();
		}

        /// <summary>
        /// Unlike updateUser, this skips the network check and the global table and writes only
        /// locally. The cast requires a RolUser.
        /// </summary>
        public void update(com.miletra.authority.actors.User user)
		{
			this._dao.Update((RolUser)user);
		}

        /// <summary>
        /// The steps run in order: connectivity check, global uniqueness check (multistage only),
        /// local insert with a fresh order string, then global insert. On success it returns
        /// user.Key as it stands after the DAO insert. On failure it returns 0.
        /// </summary>
        public int insertUser(com.miletra.authority.actors.User user)
		{
			if ( !AuthorityUtility.MSDCheck() )
			{
				throw new com.miletra.authority.AuthorityException( "多级网络不通，不能进行用户信息维护" );
			}
			
			if ( MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy )
			{
				string servername = null;
				bool exist = AuthorityUtility.ExistsUserCode( user.Code, out servername );

				if ( exist )
				{
					throw new com.miletra.authority.AuthorityException( String.Format( "登录名【{0}】在多级网络内已经存在【服务器名称 {1}】,请用其他用户名", user.Code, servername ) );
				}
			}

            var isOk = this._dao.Insert((RolUser)user, util.OrderGenerator.NewStringOrder() );
			if ( isOk )
			{
				if ( MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy )
				{
					string errMsg;
					AuthorityUtility.InsertGUser( user.Code, user.Key, out errMsg );
				}
				return user.Key;
			}
			else
				return 0;
		}

        /// <summary>
        /// The global path runs only when multistage is on and the login code has changed. It
        /// checks the new code is unique, writes locally, then updates the global table, and throws
        /// if that update reports an error. All other cases are a plain local update.
        /// </summary>
        public bool updateUser(com.miletra.authority.actors.User user)
		{
			//多级网络不通时不允许维护用户信息
			if ( !AuthorityUtility.MSDCheck() )
			{
				throw new com.miletra.authority.AuthorityException( "多级网络不通，不能进行用户信息维护" );
			}

			// The stored user is read before writing so the old code can be compared with the new
			// one.
			RolUser orgUser = this._dao.FindByKey( user.Key );

			bool isRes = false;			

			bool MQDEnable = MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy;

			//多级网络下且用户名被修改了
			if ( MQDEnable && orgUser.Code != user.Code )
			{
				string errMsg = null;
				string servername = null;
				//在多级网络中查找是否已经存在该用户名了；如果存在则返回提示‘该用户名已经存在’；
				bool exist = AuthorityUtility.ExistsUserCode( user.Code, out servername );
				if ( exist )
				{
					throw new com.miletra.authority.AuthorityException( String.Format( "登录名【{0}】在多级网络内已经存在【服务器名称 {1}】，请用其他用户名", user.Code, servername ) );
				}

				//如果不存在则修改，数据库的用户信息；然后修改多级网络全局用户表中，与这个修改的用户相同状态的用户信息；
				isRes = this._dao.Update((RolUser)user);
				//修改多级网络全局用户表中的用户信息；
				AuthorityUtility.UpdateGUser( user.Key, user.Code, out errMsg );
				if ( errMsg != null )
				{
					throw new com.miletra.authority.AuthorityException( String.Format( "更新网络全局用户错误：{0}", errMsg ) );
				}
				
				return isRes;
			}
			//其他情况下(非多级部署网络下；多级部署网络下没有修改用户名)，和传统方式一样处理；
			return this._dao.Update((RolUser)user);
		}

        public void ExistOrNew(IList<com.miletra.authority.actors.User> users, out IList<com.miletra.authority.actors.User> existUsers, out IList<com.miletra.authority.actors.User> newUsers)
		{
			this._dao.ExistOrNew( users, out existUsers, out newUsers );
		}

        /// <summary>
        /// The user is loaded before deletion so its code is still known for the global delete
        /// afterwards. Because of &amp;&amp;, identity cleanup runs only if the DAO delete returned
        /// true. The global delete runs whatever res is.
        /// </summary>
        public bool deleteUser(int userKey)
		{
			if ( !AuthorityUtility.MSDCheck() )
			{
				throw new com.miletra.authority.AuthorityException( "多级网络不通，不能进行用户信息维护" );
			}

			RolUser delUser = this._dao.FindByKey( userKey );

            bool res = this._dao.Delete(userKey) && new dao.IdentityDao().UserDeleted(userKey);

			if (MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy)
			{
                AuthorityUtility.DeleteGUser(delUser.Code);
			}

			return res;
		}

		public bool isUserKey( int userKey )
		{
			return this._dao.Iskey( userKey );
		}

        public com.miletra.authority.actors.User queryUser(int userKey)
        {
            return this._dao.FindByKey(userKey);
        }

        public actors.User findUser( string code )
		{
			return this._dao.FindByCode( code );
		}

        public System.Collections.IList findUsersByCodeInGlobal(string code)
        {
            return this._dao.FindUsersByCode(code);
        }

        /// <summary>
        /// This makes the same DAO call as findUsersByCodeInGlobal.
        /// </summary>
        public IList findUsers(String code)
        {
            return this._dao.FindUsersByCode(code);
        }

        public CaltaFen.ROL.UserService.IUser FindByKey(int key)
		{
			return this._dao.FindByKey( key );
		}

        public CaltaFen.ROL.UserService.IUser NewUserObj(int key, string code, string title)
        {
            return new RolUser(key, code, title);
        }

        /// <summary>
        /// A new list is built on each call and filled by the DAO.
        /// </summary>
        public List<CaltaFen.ROL.UserService.IUser> GetUsersByKeys(IList keys)
        {
            List<CaltaFen.ROL.UserService.IUser> users = new List<CaltaFen.ROL.UserService.IUser>();
            this._dao.GetUsersByKeys(keys, users);
            return users;
        }

        public CaltaFen.ROL.UserService.IUser FindByRowNum(int rownum)
        {
            return this._dao.FindByRowNum(rownum);
        }

        public List<int> GetFlitrateUserKeys(string FlitrateString)
        {
            List<int> keys = new List<int>();
            this._dao.GetFlitrateUserKeys(FlitrateString, keys);
            return keys;
        }

        public actors.User findUser(string code, string servercode)
        {
            return this._dao.FindByCode(code, servercode);
        }

        public IList getAllUsers()
		{
            List<CaltaFen.ROL.UserService.IUser> users = new List<CaltaFen.ROL.UserService.IUser>();
			this._dao.GetAllUser( users );
			return users;
		}

        public IList getAllUsersKey()
		{
			IList userKeys = new List<int>();
			this._dao.GetAllUserKeys( userKeys );
			return userKeys;
		}

        public IList searchUsers(string subStrings)
        {
            IList users = new List<CaltaFen.ROL.UserService.IUser>();
            this._dao.Search( subStrings, users );
            return users;
        }

        /// <summary>
        /// Both users must share a role link, or the method throws. It then swaps the users' own
        /// Order values, not the per-role link order that exchangeUserLinkOrder swaps. If either
        /// order is empty it returns false without writing.
        /// </summary>
        public bool exchangeUserOrder(int user1Key, int user2Key)
		{
			//判定两个用户的连接是否相同，如果不同则抛出一个异常
            var linkDao = new dao.UserLinkDao();
			if ( !linkDao.HasSameRoleLink( user1Key, user2Key ) )
			{
				throw new com.miletra.authority.AuthorityException( "用户不在同一角色中，不能交换顺序" );
			}
			
			//分别取出需要交换的用户顺序
			string order1 = this._dao.FindByKey( user1Key ).Order;
			string order2 = this._dao.FindByKey( user2Key ).Order;
			if ( string.IsNullOrEmpty(order1) || string.IsNullOrEmpty(order2) )
			{
				return false;
			}

			//交换两个用户的顺序
			return this._dao.UpdateOrder( user1Key, order2 ) && this._dao.UpdateOrder( user2Key, order1 );
		}

        /// <summary>
        /// The outcomes are: an unknown code throws "0"; a locked user throws "1" with a wrong
        /// password and "10" with a right one; an unlocked user with a wrong password throws "0".
        /// The supplied password must equal the MD5 hex string that FormsAuthentication computes
        /// from the stored Password. A stored InvalidPassword always fails. On success, a nonzero
        /// error count is cleared in the DAO and on the returned object.
        /// </summary>
        public actors.User checkLogin(string userCode, string password, string client)
		{
            var user = this.findUser(userCode) as RolUser;
			if (user == null)
				throw new com.miletra.authority.AuthorityException("0");

			bool locked = user.IsLocked;
            bool errPass = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(user.Password, "MD5") != password
					|| user.Password == PassWordEncrypt.InvalidPassword;
			if (locked)
			{
				if (errPass)
					throw new com.miletra.authority.AuthorityException("1");	//用户被锁定，密码不正确
				else
					throw new com.miletra.authority.AuthorityException("10");	//用户被锁定，密码正确
			}
			else
			{
				if (errPass)
					throw new com.miletra.authority.AuthorityException("0");	//用户非锁定，密码不正确
			}

			if (user.LoginErrorTimes != 0)
			{
				_dao.ClearErrorTimes( user.Key );
				user.LoginErrorTimes = 0;
			}
			return user;
		}

        /// <summary>
        /// The user is looked up by code and server code, and lock state is not checked, so every
        /// failure throws "0". The password rule is the same as the other overload.
        /// </summary>
        public actors.User checkLogin(string userCode, string servercode, string password, string client)
		{
            var user = this.findUser(userCode, servercode) as RolUser;
			if (user == null)
				throw new com.miletra.authority.AuthorityException("0");
			
			if ( user.Password == PassWordEncrypt.InvalidPassword
                  || System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(user.Password, "MD5") != password)
				throw new com.miletra.authority.AuthorityException("0");	//用户非锁定，密码不正确

			if (user.LoginErrorTimes != 0)
			{
				_dao.ClearErrorTimes( user.Key );
				user.LoginErrorTimes = 0;
			}
			return user;
		}

        /// <summary>
        /// This throws if the user is missing or its AllowChangePwd is false. The old password is
        /// compared only when operatorKey equals userKey; a different operator skips that check.
        /// The new password is recorded through the password manager before the DAO change.
        /// </summary>
        public bool changeUserPassword(int operatorKey, int userKey, string oldPassword, string newPassword)
		{
            var role = this.queryUser(userKey) as RolUser;
			if ( role == null )
			{
				throw new Exception( "用户不存在" );
			}

            if (!role.AllowChangePwd)
            {
                throw new Exception("不允许修改该用户的密码");
            }

			//判定不是管理员修改，而是用户修改自己的密码
			if ( !(operatorKey != userKey) && !role.Password.Equals( oldPassword ) )
			{
				throw new Exception( "旧密码输入错误" );
			}

            UserService.UserServerProxy.CreatePasswordManage().InsertPwd(userKey, newPassword);
			//修改用户的密码
			return this._dao.ChangePassWord(operatorKey, userKey, oldPassword, newPassword);
		}
		/// <summary>
		/// 判断用户密码是否正确
		/// </summary>
		/// <param name="userCode">用户账号</param>
		/// <param name="passWord">用户密码</param>
		public bool isPassWord(string userCode, string passWord)
		{
            // This compares the given value directly with the stored Password, with no hashing.
            return this._dao.FindByCode(userCode).Password.Equals(passWord);
		}

        public int GetNextKey()
        {
            return dao.UserDao.GetNextKey();
        }
        /// <summary>
        /// FindByTitle, GetAllUsersByTenant and FindByTitleAndTenantId return null, so callers must
        /// handle null. SetTenantCode does nothing.
        /// </summary>
        public CaltaFen.ROL.UserService.IUser FindByTitle(string title)
        {
            return null;
        }

        public List<CaltaFen.ROL.UserService.IUser> GetAllUsersByTenant()
        {
            return null;
        }

        public void SetTenantCode(string code)
        {
        }


        public CaltaFen.ROL.UserService.IUser FindByTitleAndTenantId(string title, string id)
        {
            return null;
        }

        /// <summary>
        /// This always returns a new empty list.
        /// </summary>
        public List<CaltaFen.ROL.UserService.IUser> GetBindUsers(int userKey)
        {
            List<CaltaFen.ROL.UserService.IUser> users = new List<CaltaFen.ROL.UserService.IUser>();

            return users;
        }
	}
}
