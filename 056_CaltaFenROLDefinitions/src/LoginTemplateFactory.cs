/*
 * Static access point for login-template services. It lazily creates a template cache and a
 * runtime controller, generates random check codes, and sends SMS messages through a late-bound
 * IMobile. The created instances live in static fields shared by all callers. IsLoad is a public
 * flag that the shown code leaves at its default of false.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using CaltaFen.Framework.Core.Event;
using CaltaFen.ROL.Definitions;

using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    public class LoginTemplateFactory
    {
        #region

        private static readonly object InitLock = new object();

        /// <summary>
        /// Uses double-checked locking, so at most one cache is created.
        /// </summary>
        public static LoginTemplateCache NewCacheInstance()
        {
            if (_cacheInstance == null)
            {
                lock (InitLock)
                {
                    if (_cacheInstance == null)
                        _cacheInstance = new LoginTemplateCache();
                }
            }
            return _cacheInstance;
        }

        private static readonly object daoLock = new object();

        /// <summary>
        /// Binds the controller on the first call and returns the stored instance on later calls.
        /// </summary>
        public static ILoginTemplateRunTimeController NewDaoInstance()
        {
            if (_controllerInstance == null)
            {
                lock (daoLock)
                {
                    _controllerInstance = LateBindingManager.NewBindingInstance<ILoginTemplateRunTimeController>();
                }
            }
            return _controllerInstance;

        }

        /// <summary>
        /// Builds five characters, each drawn from a fresh random 4-byte number.
        /// </summary>
        public static string GenerateCheckCode()
        {
            int number;
            char code;
            string checkCode = String.Empty;

            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];

                for (int i = 0; i < 5; i++)
                {
                    random.GetBytes(buffer);
                    // Clearing the sign bit keeps the number non-negative, so the remainders below
                    // are never negative.
                    number = BitConverter.ToInt32(buffer, 0) & int.MaxValue;

                    // An even number gives the digit number % 10, which is also even, so the
                    // result is 0, 2, 4, 6 or 8. An odd number gives 'A' + number % 26, which is
                    // odd, so the result is B, D, F and so on up to Z; for example, 37 gives 'L'.
                    if (number % 2 == 0)
                        code = (char)('0' + (char)(number % 10));
                    else
                        code = (char)('A' + (char)(number % 26));

                    // A '0' becomes '1', so digits come from 1, 2, 4, 6 and 8; for example, 120
                    // gives '0' and then '1'.
                    if(code == 'o' || code == 'O' || code == '0')
                       code+=(char)1;

                    checkCode += code.ToString();
                }
            }
            return checkCode;
        }

        private static readonly object mobileLock = new object();
        /// <summary>
        /// Any exception during binding is caught and null is returned; SendMobileMsg turns that
        /// into false with its own error message.
        /// </summary>
        private static IMobile NewMobileInstance()
        {
            IMobile rtnMobile;
            try
            {
                if (_mobileController == null)
                {
                    lock (mobileLock)
                    {
                        _mobileController = LateBindingManager.NewBindingInstance<IMobile>();
                    }
                }
                rtnMobile = _mobileController;
            }
            catch (Exception)
            {
                rtnMobile = null;
            }
            return rtnMobile;
        }

        /// <summary>
        /// Returns the IMobile result and error text when an instance is available; otherwise it
        /// sets a fixed error message and returns false.
        /// </summary>
        public static bool SendMobileMsg(string mobile, string msg, out string errormsg)
        {
            IMobile imobile = NewMobileInstance();
            if (imobile != null)
            {
                return imobile.SendMessage(mobile, msg, out errormsg);
            }
            errormsg = "未能获取短信发送实例";
            return false;
        }
        public static bool IsLoad = false;
        private static LoginTemplateCache _cacheInstance = null;

        private static ILoginTemplateRunTimeController _controllerInstance = null;
        private static IMobile _mobileController = null;
        #endregion
    }
}
