/*
 * Keeps login state in Login.ini in the application's startup folder, using IniFiles for the reads
 * and writes. The state covers most-recently-used lists of up to five user names and five server
 * addresses, the last successful login (user, DPAPI-encrypted password, address), an error
 * message, a user ID with a description and a DLL load flag. It also reads a server string and
 * counts the sections of a separate UpDateFile.ini. Every public method is static and opens a
 * fresh IniFiles on the path, so nothing is held in memory between calls. SaveLoginInfo writes the
 * LastUserN/LastUrlN keys that GetLoginInfo reads back, and SaveCurInfo pairs with GetCurInfo the
 * same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using CaltaFen.JavaLib.text;

namespace CaltaFen.ROL.Client.WinMain.Common
{
    /// <summary>
    /// 记录登录信息的ini文件，目前规定为 Application.StartupPath\\Login.ini
    /// </summary>
    public class LoginInfoMgr
    {
        /// <summary>
        /// 保存登录信息(用户名、地址栏) 格式：LastUser1=用户名
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="Url">地址</param>
        public static void SaveLoginInfo(string username, string Url)
        {
            // Most methods here first create an empty Login.ini when it is absent. They close the
            // returned stream at once so no handle stays open before IniFiles is constructed on
            // the path.
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
                FileStream f1 = File.Create(Application.StartupPath + "\\Login.ini");
                f1.Close();
            }

            IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");

            string[] userArr = null;
            string[] UrlArr = null;

            string ttemp;
            int i = 0;
            int count = 0;

            //读出用户名
            count = ini.ReadInteger("UserInfoSection", "iUserCount", 0);

            // Both arrays always have five slots, the same five keys GetLoginInfo reads. Slots
            // past the stored count stay null.
            userArr = new string[5];
            for (; i < count; i++)
            {
                string iniValue = ini.ReadString("UserInfoSection", "LastUser" + i.ToString(), "");
                // Trailing NUL characters are stripped so that a padded value compares equal to
                // the same name and an all-NUL value counts as empty.
                ttemp = iniValue.TrimEnd(new char[] { '\0' });
                // If a name is empty or already sits in an earlier slot, its slot gets an empty
                // string instead. Duplicates in the file then drop out when the list is rewritten
                // further down.
                if ((IsContainKey(userArr, ttemp) < 0) && (!string.IsNullOrEmpty(ttemp)))
                {
                    userArr[i] = ttemp;
                }
                else
                {
                    userArr[i] = string.Empty;
                }
            }
           
            //读出服务器地址
            count = ini.ReadInteger("LoginUrlSection", "iUrlCount", 0);

            UrlArr = new string[5];
            i = 0;
            for (; i < count; i++)
            {
                string iniValue = ini.ReadString("LoginUrlSection", "LastUrl" + i.ToString(), "");
                ttemp = iniValue.TrimEnd(new char[] { '\0' });
                if ((IsContainKey(UrlArr, ttemp) < 0) && (!string.IsNullOrEmpty(ttemp)))
                {
                    UrlArr[i] = ttemp;
                }
                else
                {
                    UrlArr[i] = string.Empty;
                }
            }


            //移动数组，将最近使用的置0
            int tmpPos = IsContainKey(userArr, username);
            // Move-to-front step. A new name pushes every slot down by one and drops slot 4. A
            // known name at tmpPos shifts only slots 0 to tmpPos-1 down, which overwrites its old
            // place. Example: from [a,b,c,null,null], logging in as b gives tmpPos 1 and
            // [b,a,c,null,null]; logging in as d gives [d,a,b,c,null].
            if (tmpPos < 0)
            { 
                //此次登录的用户数据没有出现在数组中
                for (i = userArr.Length - 1; i >= 1; i--)
                {
                    // Copies run from the back toward the front so each slot is read before it is
                    // overwritten.
                    userArr[i] = userArr[i - 1];
                }
                userArr[0] = username;
            }
            else 
            {
                //此次登录的出现在数组中
                for (i = tmpPos; i >= 1; i--)
                {
                    userArr[i] = userArr[i - 1];
                }
                userArr[0] = username;
            }

            //对用户名数组重新赋值，为了处理删除清空的数据，达到整体前移(为了保持用户名不会重复登录)
            count = 0;
            // Only non-empty slots are written, renumbered from LastUser0 with no gaps, so the
            // empty strings left by duplicates close up. iUserCount receives the number actually
            // written. LastUser keys above that number from an earlier save are left in the file
            // untouched.
            for (i = 0; i < userArr.Length; i++)
            {
                if (!string.IsNullOrEmpty(userArr[i]))
                {
                    ini.WriteString("UserInfoSection", "LastUser" + count.ToString(), userArr[i]);
                    count++;
                }
            }
            ini.WriteInteger("UserInfoSection", "iUserCount", count);


            
            // The server address goes through the same move-to-front and compaction as the user
            // name, using LoginUrlSection, the LastUrlN keys and iUrlCount.
            tmpPos = IsContainKey(UrlArr, Url);
            if (tmpPos < 0)
            { 
                //此次登录的URL没有出现
                for (i = UrlArr.Length - 1; i >= 1; i--)
                {
                    UrlArr[i] = UrlArr[i - 1];
                }
                UrlArr[0] = Url;
            }
            else
            {
                //此次登录出现过
                for (i = tmpPos; i >= 1; i--)
                {
                    UrlArr[i] = UrlArr[i - 1];
                }
                UrlArr[0] = Url;
            }

            //对服务器地址数组重新赋值，为了处理删除清空的数据，达到整体前移（为了保持服务器地址不会重复登录）
            count = 0;
            for (i = 0; i < UrlArr.Length; i++)
            {
                if (!string.IsNullOrEmpty(UrlArr[i]))
                {
                    ini.WriteString("LoginUrlSection", "LastUrl" + count.ToString(), UrlArr[i]);
                    count++;
                }
            }
            ini.WriteInteger("LoginUrlSection", "iUrlCount", count);

            // UpdateFile is called once, after both lists and both counts have been written.
            ini.UpdateFile();
        }

        /// <summary>
        /// Membership test by string equality used by SaveLoginInfo. It returns the index where the
        /// loop meets key, or -1 when arr is null or the loop finds no match. Callers treat any
        /// negative result as "not present".
        /// </summary>
        private static int IsContainKey(string[] arr, string key)
        {
            int iRet = -1;
            if (arr == null)
            { return iRet; }

            int nLoop = 0;
            for (nLoop = 0; nLoop < arr.Length - 1; nLoop++)
            {
                if (arr[nLoop] == key)
                {
                    return nLoop;
                }
            }

            return iRet;
        }

        /// <summary>
        /// 检出登录信息
        /// </summary>
        /// <param name="username">用户名列表</param>
        /// <param name="Url">服务器地址列表</param>
        public static void GetLoginInfo(out string[] username, out string[] Url)
        {
            // When there is no file yet, it is created and both lists come back as empty arrays,
            // never null.
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
                FileStream f1 = File.Create(Application.StartupPath + "\\Login.ini");
                f1.Close();

                username = new string[] { };
                Url = new string[] { };
                return;
            }
            else
            {
                string ttmp = string.Empty;
                int i = 0;
                // Each key is the dictionary's Count at the moment of insertion, so keys run 0 to
                // n-1 in reading order and the copy loops below can index them directly.
                // ContainsValue drops repeated values. Example: LastUser0=a, LastUser1=a,
                // LastUser2=b gives {0:a, 1:b} and username = [a, b].
                Dictionary<int, string> hashUser = new Dictionary<int, string>();
                Dictionary<int, string> hashUrl = new Dictionary<int, string>();

                IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");

                //获取所有的用户名
                for (i = 0; i < 5; i++)
                {
                    // All five LastUser keys are read whatever iUserCount says. A missing key
                    // comes back as the empty default and is skipped.
                    string iniValue = ini.ReadString("UserInfoSection", "LastUser" + i.ToString(), "");
                    ttmp = iniValue.TrimEnd(new char[] { '\0' });
                    if ((!string.IsNullOrEmpty(ttmp)) && (!hashUser.ContainsValue(ttmp)))
                    {
                        hashUser.Add(hashUser.Count, ttmp);
                    }
                }

                //获取服务器地址
                for (i = 0; i < 5; i++)
                {
                    string iniValue = ini.ReadString("LoginUrlSection", "LastUrl" + i.ToString(), "");
                    ttmp = iniValue.TrimEnd(new char[] { '\0' });
                    if ((!string.IsNullOrEmpty(ttmp)) && (!hashUrl.ContainsValue(ttmp)))
                    {
                        hashUrl.Add(hashUrl.Count, ttmp);
                    }
                }

                //列表赋值
                username=new string[hashUser.Count];
                for( i=0; i < hashUser.Count; i++)
                {
                    username[i]=hashUser[i];
                }

                Url=new string[hashUrl.Count];
                for( i=0; i < hashUrl.Count; i++)
                {
                    Url[i]=hashUrl[i];
                }
            }
            
        }

        /// <summary>
        /// 保存单条登录信息 格式：CurUser=用户名
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="pwd">当前用户的密码（按当前 Windows 用户加密后保存）</param>
        /// <param name="url">当前所选的服务器地址</param>
        public static void SaveCurInfo(string username, string pwd, string url)
        {
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
                FileStream f1 = File.Create(Application.StartupPath + "\\Login.ini");
                f1.Close();
            }

            IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");
            try
            {
                ini.WriteString("UserInfoSection", "CurUser", username);
                // The password is encrypted with DPAPI for the current Windows user and stored as
                // Base64 text, so decrypting it needs that same user account. If pwd is null,
                // GetBytes throws after CurUser has already been written.
                ini.WriteString("UserInfoSection", "CurPwd", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(pwd), null, DataProtectionScope.CurrentUser)));
                ini.WriteString("UserInfoSection", "CurUrl", url);
            }
            finally
            {
                // The finally block makes UpdateFile run even when encrypting the password throws,
                // so CurUser may be stored without a matching CurPwd.
                ini.UpdateFile();
            }
        }

        /// <summary>
        /// 获取上次登录成功的单条登录信息
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="url">服务器地址</param>
        public static void GetCurInfo(out string username, out string pwd, out string url)
        {
            // Unlike most readers here, this one does not create a missing file. All three outputs
            // come back as empty strings instead.
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
               username= string.Empty;
               pwd=string.Empty;
               url=string.Empty;
               return;
            }
            else
            {
                IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");
                username = ini.ReadString("UserInfoSection", "CurUser", "").TrimEnd(new char[] { '\0' });
                pwd = ini.ReadString("UserInfoSection", "CurPwd", "").TrimEnd(new char[] { '\0' });
                //密码按当前 Windows 用户加密保存；空的或早先未加密保存的照原样读出
                try
                {
                    // Stored text that is not Base64 raises FormatException. A blob made for
                    // another Windows user, or one that is not DPAPI data, raises
                    // CryptographicException. Both cases leave pwd as the raw stored text.
                    pwd = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(pwd), null, DataProtectionScope.CurrentUser));
                }
                catch (FormatException)
                {
                }
                catch (CryptographicException)
                {
                }
                url = ini.ReadString("UserInfoSection", "CurUrl", "").TrimEnd(new char[] { '\0' });
            }
        }

        /// <summary>
        /// 保存错误消息的
        /// </summary>
        /// <param name="errMsg">错误消息</param>
        public static void SaveErrMsg(string errMsg)
        {
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
                FileStream f1 = File.Create(Application.StartupPath + "\\Login.ini");
                f1.Close();
            }

            IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");
            // The connection-refused text ("target machine actively refused, cannot connect") is
            // replaced with a short "cannot connect to the remote server" message before it is
            // stored. errMsg must not be null, because IndexOf is called on it.
            if (errMsg.IndexOf("由于目标机器积极拒绝，无法连接") >= 0)
            {
                errMsg = "无法连接到远程服务器！";
            }
            ini.WriteString("ErrSection", "ErrMsg", errMsg);

            ini.UpdateFile();
        }

        /// <summary>
        /// 获取错误消息
        /// </summary>
        /// <param name="errMsg">错误消息</param>
        public static void GetErrMsg(out string errMsg)
        {
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
                FileStream f1 = File.Create(Application.StartupPath + "\\Login.ini");
                f1.Close();
                // With no file, the message is empty and a new empty Login.ini is left behind.
                errMsg = string.Empty;
                return;
            }

            IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");
            errMsg = ini.ReadString("ErrSection", "ErrMsg", "").TrimEnd(new char[] { '\0' });
        }

        /// <summary>
        /// 保存报盘UserID信息 
        /// </summary>
        /// <param name="userid">userid</param>
        public static void SaveUserID(string userid, string Description)
        {
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
                FileStream f1 = File.Create(Application.StartupPath + "\\Login.ini");
                f1.Close();
            }

            IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");
            // UserID and Description share UserInfoSection with the login keys. SaveDescription
            // later writes the same Description key on its own.
            ini.WriteString("UserInfoSection", "UserID", userid);
            ini.WriteString("UserInfoSection", "Description", Description);
        }

        /// <summary>
        /// 获取报盘UserID信息
        /// </summary>
        /// <param name="userid">userid</param>
        public static void GetUserID(out string userid)
        {
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
                FileStream f1 = File.Create(Application.StartupPath + "\\Login.ini");
                f1.Close();
                userid = "";
                return;
            }

            IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");

            userid = ini.ReadString("UserInfoSection", "UserID", "").TrimEnd(new char[] { '\0' });
        }


        /// <summary>
        /// 获取UserID描述信息
        /// </summary>
        /// <param name="description">description</param>
        public static void GetDescription(out string description)
        {
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
                FileStream f1 = File.Create(Application.StartupPath + "\\Login.ini");
                f1.Close();
                description = "";
                return;
            }

            IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");

            description = ini.ReadString("UserInfoSection", "Description", "").TrimEnd(new char[] { '\0' });
        }


        /// <summary>
        /// Overwrites the Description key that SaveUserID also writes. GetDescription reads it
        /// back.
        /// </summary>
        public static void SaveDescription(string des)
        {
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
                FileStream f1 = File.Create(Application.StartupPath + "\\Login.ini");
                f1.Close();
            }

            IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");

            ini.WriteString("UserInfoSection", "Description", des);
        }
        /// <summary>
        /// 获取围控服务器的值
        /// </summary>
        /// <returns></returns>
        public static string GetServerUrl()
        {
            // The ServerSec/ServerStr key is only read here; no method in this class writes it. A
            // missing file gives an empty string and is not created.
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
                return string.Empty;
            }
            else
            {
                IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");
                return ini.ReadString("ServerSec", "ServerStr", "").TrimEnd(new char[] { '\0' });
            }

        }

        /// <summary>
        /// 从更新文件配置文件中获取要更新的文件个数
        /// </summary>
        /// <returns></returns>
        public static int GetUpDateFileCount()
        {
            // Reads the separate UpDateFile.ini rather than Login.ini. A missing file gives 0 and
            // is not created.
            string iniFilePath = Application.StartupPath + "\\UpDateFile.ini";
            if (!File.Exists(iniFilePath))
            {
                return 0;
            }
            else
            {
                IniFiles ini = new IniFiles(iniFilePath);
                System.Collections.Specialized.StringCollection collection = new System.Collections.Specialized.StringCollection();
                // The result is the number of section names ReadSections puts into the collection,
                // one per section.
                ini.ReadSections(collection);
                return collection.Count;
            }
        }

        /// <summary>
        /// 保存DLL的加载标志
        /// </summary>
        /// <param name="decription"></param>
        /// <returns></returns>
        public static bool SaveDllLoadFlag(string decription)
        {
            // Any exception from creating, opening or writing the file is caught and reported as
            // false. True means UpdateFile returned without throwing.
            try
            {
                if (!File.Exists(Application.StartupPath + "\\Login.ini"))
                {
                    FileStream f1 = File.Create(Application.StartupPath + "\\Login.ini");
                    f1.Close();
                }

                IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");


                ini.WriteString("InformationSection", "InformationMsg", decription);
                ini.UpdateFile();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// 获取DLL的加载标志
        /// </summary>
        /// <param name="decription"></param>
        public static void GetDllLoadFlag(out string decription)
        {
            // Same pattern as the other getters: create the file and return an empty string when
            // it is missing, otherwise return the InformationMsg value with trailing NULs trimmed.
            if (!File.Exists(Application.StartupPath + "\\Login.ini"))
            {
                FileStream f1 = File.Create(Application.StartupPath + "\\Login.ini");
                f1.Close();
                decription = string.Empty;
                return;
            }

            IniFiles ini = new IniFiles(Application.StartupPath + "\\Login.ini");
            decription = ini.ReadString("InformationSection", "InformationMsg", "").TrimEnd(new char[] { '\0' });
        }
    }
}
