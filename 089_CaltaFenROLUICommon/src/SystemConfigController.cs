/*
 * Stores the UI theme and login options as static properties backed by an INI file at
 * Data\Login\ROState.ini under the application base directory. On first use, ConfigPath creates
 * the folder and an empty file if needed, then caches the path. Each read or write opens the file
 * through IniFiles, reads or writes one key in a section, and disposes it. Booleans are written in
 * invariant form and read back with bool.TryParse. The class also hands out one shared
 * LoginTemplateDao and computes the next template version number.
 */
using System;
using CaltaFen.JavaLib.text;
using System.IO;
using System.Globalization;

namespace CaltaFen.ROL.UI.Common
{
    public class SystemConfigController
    {
        private static string ConfigPath
        {
            get 
            {
                // Once _configFilePath is set, later calls return it directly and skip the
                // directory and file checks.
                if (string.IsNullOrEmpty(_configFilePath))
                {
                    lock (InitLock)
                    {
                        string directoryPath = System.AppDomain.CurrentDomain.BaseDirectory + @"Data\Login";
                        if (!Directory.Exists(directoryPath))
                        {
                            Directory.CreateDirectory(directoryPath);
                        }
                        _configFilePath = directoryPath + @"\ROState.ini";
                        if (!File.Exists(_configFilePath))
                        {
                            // Only a missing file is created here, and it is created empty.
                            InitSysConfig(_configFilePath);
                        }
                    }
                }
                return _configFilePath;
            }
        }

        private const string Key_LoginConfig = "LoginConfig";
        private const string Key_RolTheme = "RolTheme";
        private const string Ident_Theme = "Theme";
        private const string Ident_UseCheckCode = "UseCheckCode";
        private const string Ident_SendCheckCode = "SendCheckCode";
        private const string Ident_LoginParam = "LoginParam";
        private const string Ident_UseUKey = "UseUKey";
        private const string Ident_DisableLoginPage = "DisableLoginPage";

        private static string _configFilePath = "";
        private static readonly object InitLock = new object();

        private static string GetValue(string section, string ident, string defaultval)
        {
            string result = "";
            using (IniFiles file = new IniFiles(ConfigPath))
            {
                result = file.ReadString(section, ident, defaultval);
            }
            return result;
        }

        /// <summary>
        /// Anything bool.TryParse rejects, including a missing or garbled value, yields false.
        /// Parsing ignores case, so "True" and "true" both give true, while "yes" gives false.
        /// </summary>
        private static bool GetAsBoolean(string section, string ident, string defaultval)
        {
            bool res = false;
            string value = GetValue(section, ident, defaultval);
            bool.TryParse(value, out res);
            return res;
        }

        private static void SetValue(string section, string ident, string value)
        {
            using (IniFiles file = new IniFiles(ConfigPath))
            {
                file.WriteString(section, ident, value);
            }
        }

        /// <summary>
        /// ROL界面皮肤
        /// </summary>
        public static string RolTheme
        {
            get
            {
                return GetValue(Key_RolTheme, Ident_Theme, "SkyBlue");
            }
            set
            {
                SetValue(Key_RolTheme, Ident_Theme, value);
            }
        }


        /// <summary>
        /// UKey登录配置
        /// </summary>
        public static bool UseUKey
        {
            get
            {
                return GetAsBoolean(Key_LoginConfig, Ident_UseUKey, "False");
            }
            set
            {
                // Invariant formatting writes "True" or "False", the same spelling as the defaults
                // and the form GetAsBoolean parses.
                SetValue(Key_LoginConfig, Ident_UseUKey, value.ToString(CultureInfo.InvariantCulture));
            }
        }


        /// <summary>
        /// 启用验证码配置
        /// </summary>
        public static bool UseCheckCode
        {
            get
            {
                return GetAsBoolean(Key_LoginConfig, Ident_UseCheckCode, "False");
            }
            set
            {
                SetValue(Key_LoginConfig, Ident_UseCheckCode, value.ToString(CultureInfo.InvariantCulture));
            }
        }


        /// <summary>
        /// 发送验证码配置
        /// </summary>
        public static bool SendCheckCode
        {
            get
            {
                return GetAsBoolean(Key_LoginConfig, Ident_SendCheckCode, "False");
            }
            set
            {
                SetValue(Key_LoginConfig, Ident_SendCheckCode, value.ToString(CultureInfo.InvariantCulture));
            }
        }


        /// <summary>
        /// 登陆参数配置字符后缀
        /// </summary>
        public static string LoginUrlExtension
        {
            get
            {
                // The default is a fresh GUID on every read, so while no value is stored, each
                // read can return a different suffix.
                return GetValue(Key_LoginConfig, Ident_LoginParam, Guid.NewGuid().ToString());
            }
            set
            {
                SetValue(Key_LoginConfig, Ident_LoginParam, value);
            }
        }

        #region 账套模板

        /// <summary>
        /// Created on the first call to GetDaoController and reused afterwards. It always uses the
        /// System table, sys_LoginTemplate.
        /// </summary>
        private static LoginTemplateDao _dao { get; set; }

        public static LoginTemplateDao GetDaoController()
        {
            if (_dao == null)
            {
                _dao = new LoginTemplateDao(Definitions.ParamType.System);
            }
            return _dao;
        }

        #endregion

        #region 私有

        /// <summary>
        /// Deletes any existing file and creates an empty one. Disposing the stream returned by
        /// File.Create releases the handle so the file can be opened again. An empty path does
        /// nothing.
        /// </summary>
        private static void InitSysConfig(string path)
        {
            if (!String.IsNullOrEmpty(path))
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.Create(path).Dispose();
            }
        }


        /// <summary>
        /// Null or empty input gives 1.0, and so does any value of 9.9 or more, for example "12".
        /// Otherwise 0.1 is added as a double, so "1.3" gives about 1.4. double.Parse uses the
        /// current culture and throws on text that is not a number.
        /// </summary>
        public static double GetVersion(string currentVer)
        {
            if (string.IsNullOrEmpty(currentVer) || double.Parse(currentVer) >= 9.9)
            {
                return 1.0;
            }
            else
            { 
                return double.Parse(currentVer) + 0.1; 
            }
        }

        #endregion
    }
}
