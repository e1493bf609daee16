/*
 * Creates login check codes for the client. GetCheckCode draws a code and its hashed form.
 * GetMobileCheckCode sends the plain code by text message and returns only the hash, and
 * CreateCheckCodeImage renders the plain code as a noisy GIF.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UserService;
using static com.miletra.authority.Integration;
using CaltaFen.ROL.Authority.Actors;
using System.Security.Cryptography;
using System.Drawing.Imaging;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{
    public class CheckCodeCommon
    {
        /// <summary>
        /// 获取手机验证码
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static string GetMobileCheckCode(string userName, out string msg)
        {
            // The user must exist and have a mobile number of exactly 11 characters. Every failure
            // returns an empty string and puts a message in msg.
            RolUser user = ((com.miletra.authority.actors.UserManager)UserServerProxy.CreateRoUserManager()).findUser(userName) as RolUser;
            if (user == null)
            {
                msg = "短信发送失败：用户不存在。";
                return String.Empty;
            }
            if (String.IsNullOrEmpty(user.MobilePhone))
            {
                msg = "发送失败：用户未填写手机号。";
                return String.Empty;
            }
            string phoneNum = user.MobilePhone;
            if (phoneNum.Length == 11)
            {
                // The number is masked for the message shown to the user: 12345678901 becomes
                // 123****8901.
                string startStr = phoneNum.Substring(0, 3);
                string endStr = phoneNum.Substring(phoneNum.Length - 4);
                string tempNum = startStr + "****" + endStr;
                string checkCode;
                // code is the plain text that gets sent, and checkCode is its hash, which is
                // returned only when sending succeeded.
                string code = GetCheckCode(out checkCode);
                string alertorMsg;
                bool result = LoginTemplateFactory.SendMobileMsg(phoneNum, code, out alertorMsg);
                if (result)
                {
                    msg = "已将验证码发送到您的手机【" + tempNum + "】";
                    return checkCode;
                }
                msg = "短信发送失败：" + alertorMsg;
                return string.Empty;
            }
            msg = "短信发送失败：用户所填手机号无效。";
            return string.Empty;
        }
        /// <summary>
        /// Hashes the code's bytes in the system default encoding, then turns the 16 hash bytes
        /// back into a string with that same encoding rather than into hex. Any comparison must
        /// produce the value the same way.
        /// </summary>
        private static string GetMd5Code(string checkCode)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] md5bytes = md5.ComputeHash(Encoding.Default.GetBytes(checkCode), 0, checkCode.Length);
            string code = Encoding.Default.GetString(md5bytes);
            return code;
        }

        public static string GetCheckCode(out string md5Code)
        {
            // The code is uppercased before hashing, so only its uppercase form matches the hash.
            string checkCode = LoginTemplateFactory.GenerateCheckCode().ToUpper();
            md5Code = GetMd5Code(checkCode);
            return checkCode;
        }

        public static byte[] CreateCheckCodeImage(string checkCode)
        {
            // A null, empty or blank code gives an empty array instead of an image.
            if (checkCode == null || checkCode.Trim() == String.Empty)
                return new byte[0];
            // Width is 12.5 pixels per character, rounded up, and the height is fixed at 22. A
            // 4-character code gives a 50×22 image, and a 5-character code gives 63×22.
            Bitmap image = new Bitmap((int)Math.Ceiling((checkCode.Length * 12.5)), 22);
            Graphics g = Graphics.FromImage(image);
            try
            {
                //生成随机生成器  
                Random random = new Random();
                //清空图片背景色  
                g.Clear(Color.White);
                //画图片的背景噪音线  
                for (int i = 0; i < 25; i++)
                {
                    int x1 = random.Next(image.Width);
                    int x2 = random.Next(image.Width);
                    int y1 = random.Next(image.Height);
                    int y2 = random.Next(image.Height);
                    g.DrawLine(new Pen(Color.Silver), x1, y1, x2, y2);
                }
                Font font = new System.Drawing.Font("Arial", 12, (FontStyle.Bold | FontStyle.Italic));
                System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, image.Width, image.Height),
                 Color.Blue, Color.DarkRed, 1.2f, true);
                g.DrawString(checkCode, font, brush, 2, 2);
                //画图片的前景噪音点  
                for (int i = 0; i < 100; i++)
                {
                    int x = random.Next(image.Width);
                    int y = random.Next(image.Height);
                    // random.Next() is never negative, so the alpha byte of each noise pixel lies
                    // between 0 and 127.
                    image.SetPixel(x, y, Color.FromArgb(random.Next()));
                }
                //画图片的边框线  
                g.DrawRectangle(new Pen(Color.Silver), 0, 0, image.Width - 1, image.Height - 1);
                //保存图片数据  
                using (MemoryStream stream = new MemoryStream())
                {
                    image.Save(stream, ImageFormat.Gif);
                    //输出图片流  
                    return stream.GetBuffer();
                }
            }
            catch (Exception ex)
            {
                // Any drawing or encoding failure also yields an empty array. The finally block
                // disposes the graphics and the bitmap on every path, including after the return
                // inside the using block.
                return new byte[0];
            }
            finally
            {
                g.Dispose();
                image.Dispose();
            }
        }
    }
}
