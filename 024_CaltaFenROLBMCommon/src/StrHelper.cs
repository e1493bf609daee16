/*
 * Computes the MD5 of a string's UTF-8 bytes and returns it as 32 lowercase hexadecimal
 * characters.
 */
using System.Security.Cryptography;
using System.Text;

namespace CaltaFen.ROL.BM.Common
{
    public class StrHelper
    {
        public static string GetMD5(string sDataIn)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] bytValue = Encoding.UTF8.GetBytes(sDataIn);
            byte[] bytHash = md5.ComputeHash(bytValue);
            md5.Clear();
            string sTemp = "";
            for (int i = 0; i < bytHash.Length; i++)
            {
                // "X" formats 10 as "A", so padding makes it "0A", which becomes "0a" after
                // ToLower.
                sTemp += bytHash[i].ToString("X").PadLeft(2, '0');
            }
            return sTemp.ToLower();
        }
    }
}
