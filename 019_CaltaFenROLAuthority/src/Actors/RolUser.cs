/*
 * User record for this system, implementing both the base User and IUser. Its properties expose
 * base fields such as password, order, lock state and active period, and add contact, type and
 * server details. The constructor sets defaults for password changes and the active period.
 * check() extends the base validation with phone number rules.
 */
using System;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Authority.Actors
{
    public class RolUser : com.miletra.authority.actors.User, IUser
    {
        public static DateTime ROLMinDateTime = new DateTime(1900, 1, 1, 0, 0, 0);
        public static DateTime ROLMaxDateTime = new DateTime(2049, 12, 31, 23, 59, 59);


        public int Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        public string Code
        {
            get { return this.code; }
            set { this.code = value; }
        }

        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

		public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

		public string Order
		{
			get { return this.order; }
			set { this.order = value; }
		}

        /// <summary>
        /// checkLogin decides the locked outcomes from IsLocked, not LoginLocked.
        /// </summary>
        public bool IsLocked
        {
            get { return this.isLocked; }
            set { this.isLocked = value; }
        }

        public DateTime ActiveStartTime 
        {
            get { return this.activeStartTime; }
            set { this.activeStartTime = value; }
        }

        public DateTime ActiveStopTime
        {
            get { return this.activeStopTime; }
            set { this.activeStopTime = value; }
        }

        public string BindClients
        {
            get { return bindClients; }
            set { bindClients = value; }
        }

        public string MemberLink
        {
            get { return memberLink; }
            set { memberLink = value; }
        }

        public bool AllowChangePwd
        {
            get { return allowChangePwd; }
            set { allowChangePwd = value; }
        }
        public bool LoginLocked { get; set; }


        public DateTime LockTime { get; set; }


        /// <summary>
        /// A successful checkLogin resets this to 0.
        /// </summary>
        public int LoginErrorTimes { get; set; }

        /// <summary>
        /// 用户手机
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// 领导手机
        /// </summary>
        public string LeaderMobilePhone { get; set; }

        /// <summary>
        /// 邮件地址
        /// </summary>
        public string EmailAddress { get; set; }
        /// <summary>
        /// 账号类型
        /// </summary>
        public UserType Type { get; set; }
        /// <summary>
        /// 服务器信息
        /// </summary>
        public ServerCode ServerCode { get; set; }

        //更新时间
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// By default the user may change their password, and the active period runs from midnight
        /// today to DateTime.MaxValue.Date.
        /// </summary>
        public RolUser(int key, string name, string title)
            : base(key, name, title)
        {
            this.allowChangePwd = true;
            this.activeStartTime = DateTime.Now.Date;
            this.activeStopTime = DateTime.MaxValue.Date;
        }

        public RolUser(string name, string title)
            : this(0, name, title)
        {
        }

        /// <summary>
        /// Base validation runs first. Each phone number is checked only when set, so an empty
        /// phone is accepted.
        /// </summary>
        public override void check()
        {
            base.check();
            if (!string.IsNullOrEmpty(MobilePhone))
                CheckPhoneNumber(MobilePhone);

            if (!string.IsNullOrEmpty(LeaderMobilePhone))
                CheckPhoneNumber(LeaderMobilePhone);
        }

        /// <summary>
        /// The checks run in order: length, then prefix, then digits. The prefix test looks for the
        /// number's first three characters anywhere in the PhoneNumberStart setting. For example,
        /// with a setting of "130|131", a number starting "131" passes. If the setting is empty,
        /// the prefix test is skipped.
        /// </summary>
        private static void CheckPhoneNumber(string phoneNumber)
        {
            if (phoneNumber.Length != 11)
                throw new Exception("手机号长度应为11位数字！");

            var phoneStart = System.Configuration.ConfigurationManager.AppSettings["PhoneNumberStart"];
            if (!string.IsNullOrEmpty(phoneStart) && phoneStart.IndexOf(phoneNumber.Substring(0, 3)) < 0)
                throw new Exception(string.Format("手机号必须在【{0}】的号段中！",phoneStart));

            for (int n = 0; n < phoneNumber.Length; n++)
            {
                if (!char.IsNumber(phoneNumber[n]))
                    throw new Exception("手机号不全是数字！");
            }
        }

        /// <summary>
        /// The explicit IUser implementation forwards to the base class's canLoginFrom.
        /// </summary>
        bool IUser.canLoginFrom(string clientName)
        {
            return base.canLoginFrom(clientName);
        }
    }
}
