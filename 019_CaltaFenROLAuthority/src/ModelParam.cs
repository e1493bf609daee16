/*
 * Holds three parts of the authority module: a registry of parameter definitions, the password
 * policy, and the exception that policy throws. ModelParamType is an extension attribute carrying
 * a code and its ParaDefine array. ModelParamManagerService keeps one process-wide table of these,
 * keyed by that code; the ExtensionPoint Register overrides fill it, and callers then read or
 * replace entries by code. PasswordManage is a shared instance that applies LoginOptions settings:
 * it validates new passwords before storing them encrypted in the password history, counts failed
 * logins and locks or unlocks users, and reports expiry. Every broken password rule surfaces as a
 * PwdErrorException whose Message carries the reason.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Authority {
	/// <summary>
	/// Attribute describing one parameter set: Code is its key in the registry and Params holds its
	/// definitions.
	/// </summary>
	public class ModelParamType : ExtensionAttribute {
		public string Code {
			get;
			set;
		}

		public ParaDefine[] Params {
			get;
			set;
		}

		public ModelParamType() { }


		public ModelParamType(string code,params ParaDefine[]  moduleParams )
		{
			Code = code;
			Params = moduleParams;
		}

		/// <summary>
		/// 通过 参数名称查询 参数定义
		/// </summary>
		/// <param name="name">参数名称</param>
		/// <returns>参数定义</returns>
		public ParaDefine FineParaDefine(string name ) {
			// Returns the first definition whose ParamName equals name exactly, with
			// case-sensitive comparison, or null when none matches.
			foreach (ParaDefine define in Params) {
				if ( define.ParamName.Equals( name )) {
					return define;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// 任务类型注册点
	/// </summary>
	public class ModelParamManagerService : ExtensionPoint {
		/// <summary>
		/// 缓存
		/// </summary>
		private static readonly Hashtable moduleTypes = new Hashtable();
		/// <summary>
		/// A second type registered with the same Code replaces the first, because the indexer
		/// assignment overwrites the existing key. The table is static, so registrations are shared
		/// by the whole process.
		/// </summary>
		public static void Register ( ModelParamType paramedtior)
		{
			moduleTypes[paramedtior.Code] = paramedtior;
		}

		/// <summary>
		/// Removes by Code alone, so it drops whatever type currently holds that code. An unknown
		/// code is ignored.
		/// </summary>
		public static void UnRegister(ModelParamType paramedtior)
		{
			moduleTypes.Remove(paramedtior.Code);
		}

		/// <summary>
		/// The assembly argument is unused; only the attribute's Code decides the slot.
		/// </summary>
		public override void Register ( Assembly assembly, ExtensionAttribute attribute)
		{
			Register(attribute as ModelParamType);
		}

		public override void UnRegister ( Assembly assembly, ExtensionAttribute attribute)
		{
			UnRegister((ModelParamType)attribute);
		}
		/// <summary>
		/// 获取个数
		/// </summary>
		public static int Count ( )
		{
			return moduleTypes.Count;
		}

		/// <summary>
		/// 获取 所有注册的任务类型
		/// </summary>
		public static List<ModelParamType> GetAllModelParamTypes ( )
		{
			List<ModelParamType> types = new List<ModelParamType>();
			// Hashtable keeps no order, so the list does not follow registration order.
			foreach ( object value   in   moduleTypes.Values )
			{
				types.Add( value as ModelParamType);
			}
			return types;
		}

		public static ModelParamType GetModelParamType ( string name )
		{
			// The Hashtable indexer returns null for an unknown key, so a missing name gives null
			// instead of throwing. A null name throws ArgumentNullException.
			ModelParamType modelParamType = moduleTypes[name] as ModelParamType;
			return modelParamType;
		}

		/// <summary>
		/// Replaces the whole Params array on the registered object, which is the same object
		/// earlier callers of GetModelParamType already hold. An unknown name changes nothing.
		/// </summary>
		public static void SetModelParamValue ( ParaDefine[] paraDefines ,string name )
		{
			ModelParamType modelParamType = moduleTypes[name] as ModelParamType;
			if ( modelParamType != null )
			{
				modelParamType.Params = paraDefines;
				moduleTypes[name] = modelParamType;
			}
		}
	}



	/// <summary>
	/// One parameter. Name, type and title describe it, while ParamValue and ParamValueTitle carry
	/// the chosen value and its display text.
	/// </summary>
	public class ParaDefine {
		/// <summary>
		/// 默认构造器
		/// </summary>
		public ParaDefine (  )
		{
			
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="paramName">参数名称</param>
		/// <param name="paramType">参数类型</param>
		/// <param name="paramTitle">参数标题</param>
		public ParaDefine ( string paramName, ParaDataType paramType, string paramTitle ) {
			// Unlike the other two constructors, this one leaves ParaDefineType null.
			this.paramName = paramName;
			this.paramType = paramType;
			this.paramTitle = paramTitle;
		}



		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="paramName">参数名称</param>
		/// <param name="paramType">参数类型</param>
		/// <param name="paramTitle">参数标题</param>
		public ParaDefine ( string paramName, string paramType, string paramTitle ) {
			this.paramName = paramName;
			// The text is parsed as a decimal integer and cast to ParaDataType, so "2" gives the
			// member whose value is 2. Non-numeric text throws FormatException, and null gives 0.
			this.paramType = (ParaDataType) Convert.ToInt32( paramType );
			this.paramTitle = paramTitle;
            this.paraDefineType = "Common";
		}

        /// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="paramD">被复制的参数定义</param>
		public ParaDefine(ParaDefine paramD)
		{
			// Copies only name, title and type. ParamValue and ParamValueTitle start null, and
			// ParaDefineType is set to "Common" rather than copied.
			this.paramName = paramD.paramName;
			this.paramTitle = paramD.paramTitle;
			this.paramType = paramD.paramType;
		    this.paraDefineType = "Common";


		}
		private ParaDataType paramType;

		/// <summary>
		/// 参数类型
		/// </summary>
		public ParaDataType ParamType {
			get {
				return paramType;
			}
			 set {
				paramType = value;
			}
		}
		private string paramName;

		/// <summary>
		/// 参数名称
		/// </summary>
		public string ParamName {
			get {
				return paramName;
			}
			set {
				paramName = value;
			}
		}

		private string paramTitle;
		/// <summary>
		/// 参数标题
		/// </summary>
		public string ParamTitle {
			get {
				return paramTitle;
			}
			set {
				paramTitle = value;
			}
		}

		private string paramValue;

		/// <summary>
		/// 参数值
		/// </summary>
		public string ParamValue
		{
			get
			{
				return paramValue;
			}
			set
			{
				paramValue = value;
			}
		}

		private string paramValueTitle;
		/// <summary>
		/// 参数值标题
		/// </summary>
		public string ParamValueTitle {
			get {
				return paramValueTitle;
			}
			set {
				paramValueTitle = value;
			}
		}


		private string paraDefineType;


	    public string ParaDefineType
	    {
            get { return paraDefineType; }
            set { paraDefineType = value; }
	    }

		/// <summary>
		/// 获取对象 列表。
		/// </summary>
		public virtual IEnumerable<ResultData> GetScriptObjects ( string taskGrp, int task, string period ,IContext context)
		{
			// The base definition has no object list and returns null; only a subclass override
			// supplies one.
			return null;
		}
	}

    public class PasswordManage : CaltaFen.ROL.UserService.IPasswordManager
    {
        /// <summary>
        /// Guards the double-checked creation in Instance, so concurrent first reads build only one
        /// PasswordManage.
        /// </summary>
        private static readonly object LockObject = new object();
        private static PasswordManage _manager;

        public static PasswordManage Instance
        {
            get
            {
                if (_manager == null)
                {
                    lock (LockObject)
                    {
                        if (_manager == null)
                        {
                            _manager = new PasswordManage();
                        }
                    }
                }
                return _manager;
            }
        }
        /// <summary>
        /// 检查密码是否符合要求。如果符合，该方法正常返回；如果不符合，将抛出一个异常。
        /// </summary>
        /// <param name="userKey">用户主键</param>
        /// <param name="pwd">密码</param>
        private void CheckPwd(int userKey, string pwd)
        {
            // The order of checks is fixed: key, then characters, then length, then the letter and
            // digit rule, and the history lookup last. A short password is therefore reported as
            // too short before any history is read.
            if (userKey <= 0)
            {
                throw new System.ArgumentException("传入了无效的用户主键", "userKey");
            }
            if (!string.IsNullOrEmpty(pwd))
            {
                // A null or empty password skips the character check and is left to the length and
                // letter/digit rules.
                if (!com.miletra.text.StringHelper.isSymbol(pwd))
                {
                    throw new PwdErrorException(String.Format("密码检查错误：密码包含非法字符。"));
                }
            }
            CheckPwdLength(userKey, pwd);
            CheckPwdHasNumberAndLetter(userKey, pwd);
            CheckPwdHistory(userKey, pwd);
        }

        /// <summary>
        /// 检查密码是否符合要求。如果符合，该方法正常返回；如果不符合，将抛出一个异常。
        /// </summary>
        /// <param name="pwd">密码</param>
        public void CheckPwd(string pwd)
        {
            if (!string.IsNullOrEmpty(pwd))
            {
                if (!com.miletra.text.StringHelper.isSymbol(pwd))
                {
                    throw new PwdErrorException(String.Format("密码检查错误：密码包含非法字符。"));
                }
            }
            // Without a user key, -1 makes both helpers use the common-user limits, and the
            // history check is not run.
            CheckPwdLength(-1, pwd);
            CheckPwdHasNumberAndLetter(-1, pwd);
        }

        /// <summary>
        /// 检查密码是否过期
        /// </summary>
        /// <param name="userKey">用户主键</param>
        public object[] CheckPwdTimeout(int userKey)
        {
            // result[0] says whether to warn and result[1] holds the day count. The default pair,
            // false and Int32.MaxValue, means no warning.
            object[] result = new object[2];
            result[0] = false;
            result[1] = Int32.MaxValue;
            // User key 1 is exempt from expiry.
            if (userKey == 1)
            {
                return result;
            }
            string pwdActionDays = com.miletra.authority.Integration.Default.ActorManager.IsAdmin(userKey) ? LoginOptions.AdminPasswordActionDays : LoginOptions.CommonUserPasswordActionDays;
            // A validity setting of "0" turns expiry off.
            if (pwdActionDays.Equals("0"))
            {
                return result;
            }
            DateTime pwdCreateTime = PwdHistory.PwdHistoryManage.Instance.GetLastPwdCreateTime(userKey);
            // A password with no known creation time is treated as expired.
            if (pwdCreateTime == DateTime.MaxValue)
            {
                throw new PwdErrorException("密码检查错误：密码已经过期");
            }
            if (IsTimeout(pwdCreateTime, Convert.ToInt32(pwdActionDays)))
            {
                throw new PwdErrorException("密码检查错误：密码已经过期");
            }
            string alertDays = LoginOptions.PasswordTimeOutAlertDays;
            if (alertDays.Equals("0"))
            {
                return result;
            }
            // The warning window opens alertDays before expiry. With 90 valid days and 7 alert
            // days, a password 85 days old is past day 83, so result[0] becomes true and result[1]
            // gets the days left until day 90 as counted by DaysBetween.
            DateTime calcuteAlartTime = pwdCreateTime.AddDays(Convert.ToInt32(pwdActionDays)).AddDays(-Convert.ToInt32(alertDays));
            if (calcuteAlartTime > DateTime.Now)
            {
                return result;
            }
            result[0] = true;
            result[1] = DaysBetween(pwdCreateTime.AddDays(Convert.ToInt32(pwdActionDays)), DateTime.Now);
            return result;
        }

        /// <summary>
        /// 检查帐号是否自动锁定。如果自动锁定阀值过期，则自动解锁；如果没有过期，返回false，提示账户被锁定。
        /// </summary>
        /// <param name="userKey">用户主键</param>
        public bool CheckPwdAutoDeLock(int userKey)
        {
            string pwdLockLastTime = LoginOptions.LoginLockLastTime;
            // A lock duration of "0" returns false at once, without reading the user.
            if (pwdLockLastTime.Equals("0"))
            {
                return false;
            }
            UserService.IUser user = ((com.miletra.authority.actors.UserManager)UserService.UserServerProxy.CreateRoUserManager()).queryUser(userKey) as UserService.IUser;
            if (!user.IsLocked)
            {
                return true;
            }
            // The user stays locked while LockTime plus the configured minutes is still in the
            // future. With 30 minutes, a lock set 20 minutes ago returns false, and one set 40
            // minutes ago falls through to the unlock.
            if (user.LockTime.AddMinutes(Convert.ToInt32(pwdLockLastTime)) > DateTime.Now)
            {
                return false;
            }
            // Unlocking also clears the error counter, giving the user the full number of attempts
            // again. The change is saved through a newly created user manager.
            user.IsLocked = false;
            user.LockTime = UserService.UserServerProxy.ROMinDateTime;
            user.LoginErrorTimes = 0;
            ((com.miletra.authority.actors.UserManager)UserService.UserServerProxy.CreateRoUserManager()).updateUser((com.miletra.authority.actors.User)user);
            return true;
        }

        /// <summary>
        /// 登陆不成功，记录错误次数。
        /// </summary>
        /// <param name="userCode">用户代码</param>
        /// <returns>返回true表示锁定了，false表示没有</returns>
        public bool ErrorLogin(string userCode)
        {
            string maxTimes = LoginOptions.MaxLoginErrorTimes;
            // A limit of "0" turns counting off. Unknown users and user key 1 are never counted or
            // locked.
            if (maxTimes.Equals("0"))
            {
                return false;
            }
            UserService.IUser user = ((com.miletra.authority.actors.UserManager)UserService.UserServerProxy.CreateRoUserManager()).findUser(userCode) as UserService.IUser;
            if (user == null)
            {
                return false;
            }
            if (user.Key == 1)
            {
                return false;
            }
            // Every failure is saved. With a limit of 5, the fifth failure sets IsLocked and
            // stamps LockTime, which CheckPwdAutoDeLock later measures from.
            user.LoginErrorTimes++;
            if (user.LoginErrorTimes >= Convert.ToInt32(maxTimes))
            {
                user.IsLocked = true;
                user.LockTime = DateTime.Now;
            }
            ((com.miletra.authority.actors.UserManager)UserService.UserServerProxy.CreateRoUserManager()).updateUser((com.miletra.authority.actors.User)user);
            return user.IsLocked;
        }

        /// <summary>
        /// 添加密码
        /// </summary>
        /// <param name="pwd">密码</param>
        /// <param name="userKey">用户主键</param>
        public void InsertPwd(int userKey, string pwd)
        {
            // Validation runs first, so a rejected password throws before anything is written.
            // What gets stored is the output of PassWordEncrypt.DesEncryptMethod, together with
            // the current time.
            CheckPwd(userKey, pwd);
            PwdHistory.PwdHistoryManage.Instance.InsertPwd(userKey, PassWordEncrypt.DesEncryptMethod(pwd), DateTime.Now);
        }

        /// <summary>
        /// 人员被删除
        /// </summary>
        /// <param name="userKey">用户主键</param>
        public void UserDeleted(int userKey)
        {
            PwdHistory.PwdHistoryManage.Instance.DeletePwd(userKey, Int32.MaxValue);
        }

        #region 内部工具

        /// <summary>
        /// 检查密码长度是否小于限制长度。如果小于，抛出异常。
        /// </summary>
        /// <param name="userKey">用户主键</param>
        /// <param name="pwdValue">密码</param>
        private void CheckPwdLength(int userKey, string pwdValue)
        {
            int limitLength;
            // Admins, as reported by ActorManager.IsAdmin, get their own minimum length; keys of 0
            // or below use the common-user minimum.
            if (userKey > 0)
            {
                limitLength = com.miletra.authority.Integration.Default.ActorManager.IsAdmin(userKey) ? LoginOptions.AdminPasswordMinLength : LoginOptions.CommonUserPasswordMinLength;
            }
            else
            {
                limitLength = LoginOptions.CommonUserPasswordMinLength;
            }
            if (pwdValue.Length < limitLength)
            {
                throw new PwdErrorException("密码检查错误：密码长度不能小于" + limitLength + "位。");
            }
            return;
        }

        /// <summary>
        /// 检查是否必须包含数字和字母。如果不符合要求，抛出异常。
        /// </summary>
        /// <param name="userKey">用户主键</param>
        /// <param name="pwdValue">密码</param>
        private void CheckPwdHasNumberAndLetter(int userKey, string pwdValue)
        {
            bool needNumberAndLetter;
            if (userKey > 0)
            {
                needNumberAndLetter = com.miletra.authority.Integration.Default.ActorManager.IsAdmin(userKey)
                ? LoginOptions.AdminPasswordNeedNumAndLetter : LoginOptions.CommonUserPasswordNeedNumAndLetter;
            }
            else
            {
                needNumberAndLetter = LoginOptions.CommonUserPasswordNeedNumAndLetter;
            }
            // When the rule applies, a null or empty password fails at once. Otherwise the scan
            // stops as soon as one letter and one digit have been seen, so "abc1" stops at its
            // fourth character.
            if (needNumberAndLetter)
            {
                if (string.IsNullOrEmpty(pwdValue))
                {
                    throw new PwdErrorException("密码检查错误：密码必须包含字母和数字");
                }
                char[] arrayChar = pwdValue.ToCharArray();
                bool hasLetter = false;
                bool hasNumber = false;
                for (int i = 0; i < arrayChar.Length; i++)
                {
                    char oneChar = arrayChar[i];
                    if (IsNumber(oneChar))
                    {
                        hasNumber = true;
                    }
                    if (IsLetter(oneChar))
                    {
                        hasLetter = true;
                    }
                    if (hasLetter && hasNumber)
                    {
                        break;
                    }
                }
                if (!hasLetter || !hasNumber)
                {
                    throw new PwdErrorException("密码检查错误：密码必须包含字母和数字");
                }
            }
        }

        /// <summary>
        /// 检查是否满足历史密码检查策略
        /// </summary>
        /// <param name="userKey">用户主键</param>
        /// <param name="pwdValue">密码</param>
        private void CheckPwdHistory(int userKey, string pwdValue)
        {
            // Compares the encrypted candidate with at most the first RefuseRecentPasswordNum
            // history entries. With a setting of 3 and five stored passwords, only the first three
            // are checked, and a setting of 0 checks none.
            int refuseCount = LoginOptions.RefuseRecentPasswordNum;
            System.Collections.ArrayList historyPwds = PwdHistory.PwdHistoryManage.Instance.GetHistory(userKey);
            for (int i = 0; i < historyPwds.Count && i < refuseCount; i++)
            {
                if (historyPwds[i].Equals(PassWordEncrypt.DesEncryptMethod(pwdValue)))
                {
                    throw new PwdErrorException("不能使用前" + refuseCount + "次使用过的密码");
                }
            }
        }

        /// <summary>
        /// 是否是数字
        /// </summary>
        private bool IsNumber(char c)
        {
            // Only the ASCII digits 0 to 9 count; other Unicode digits do not.
            return c >= '0' && c <= '9';
        }

        /// <summary>
        /// 是否是字母
        /// </summary>
        private bool IsLetter(char c)
        {
            // Only ASCII letters count, so accented or CJK characters satisfy neither part of the
            // letter/digit rule.
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
        }

        /// <summary>
        /// 是否过期
        /// </summary>
        private bool IsTimeout(DateTime stateTime, int actingDays)
        {
            // A start of DateTime.MaxValue never times out here, and returning early keeps AddDays
            // from running on it.
            if (stateTime == DateTime.MaxValue)
            {
                return false;
            }
            return stateTime.AddDays(actingDays) < DateTime.Now;
        }

        /// <summary>
        /// 两个时间相差的天数 
        /// </summary>
        /// <param name="d1">较大 的时间 </param>
        /// <param name="d2">较小的时间  </param>
        /// <returns>相差天数 </returns>
        private int DaysBetween(DateTime d1, DateTime d2)
        {
            // The arguments are swapped when needed, so the order they are passed in does not
            // matter.
            if (d1 < d2)
            {
                DateTime temp = d1;
                d1 = d2;
                d2 = temp;
            }
            int dayCount = 0;
            // Steps d2 forward one day at a time until it reaches or passes d1, then subtracts
            // one. Exactly 3 days apart gives 3 steps and returns 2; 3.5 days apart gives 4 steps
            // and returns 3.
            while (d1 > d2)
            {
                d2 = d2.AddDays(1);
                dayCount++;
            }
            return dayCount - 1;
        }

        #endregion
    }

    /// <summary>
    /// Carries the reason text. Message is overridden to return it, because the message is never
    /// passed to the base constructor.
    /// </summary>
    public class PwdErrorException : System.Exception
    {
        private readonly string _mseeage;

        public PwdErrorException(string message)
        {
            _mseeage = message;
        }

        public override string Message
        {
            get { return _mseeage; }
        }
    }
}
