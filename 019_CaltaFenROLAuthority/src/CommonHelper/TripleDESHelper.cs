/*
 * Converts strings to and from Base64 ciphertext using the platform's DES family of ciphers.
 * Encrypt and Decrypt form a pair. Each builds a TripleDES key from the caller's key string,
 * either its MD5 hash or its raw UTF-8 bytes, derives an 8-byte IV from the iv string, and runs
 * CBC mode with PKCS7 padding. Text therefore round-trips only when both calls get the same key,
 * iv and useHashing. Decode stands apart: it uses single DES with the class's fixed key and IV
 * constants and shares no state with the other two methods.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace CommonHelper
{
    /// <summary>
    /// DES加密解密
    /// </summary>
    public class TripleDESHelper
    {
        /// <summary>
        /// 密钥
        /// </summary>
        private const string KEY_64 = "<KEY_64>";
        /// <summary>
        /// 变量
        /// </summary>
        private const string IV_64 = "<IV_064>";
        /// <summary>
        /// 构造函数
        /// </summary>
        public TripleDESHelper()
        {

        }

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="toEncrypt"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <param name="useHashing"></param>
        /// <returns></returns>
        public static string Encrypt(string toEncrypt, string key, string iv, bool useHashing)
        {
            try
            {
                byte[] keyArray;
                byte[] inputArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

                // With hashing, MD5 yields 16 bytes, which TripleDES accepts as a two-part key.
                // Without hashing, the UTF-8 key must come to exactly 16 or 24 bytes, or the Key
                // assignment below throws.
                if (useHashing)
                {
                    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                    keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
                    hashmd5.Clear();
                }
                else
                {
                    keyArray = System.Text.Encoding.UTF8.GetBytes(key);
                }

                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                // A null salt makes the derived bytes depend only on the iv string, so Decrypt
                // rebuilds the same IV. Eight bytes match the 64-bit TripleDES block.
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(iv, null);
                byte[] ivBytes = pdb.GetBytes(8);
                tdes.IV = ivBytes;
                tdes.Key = keyArray;
                tdes.Mode = CipherMode.CBC;
                tdes.Padding = PaddingMode.PKCS7;
                ICryptoTransform cTransform = tdes.CreateEncryptor();
                // PKCS7 pads up to the next multiple of 8 bytes. A 5-byte input gives 8 cipher
                // bytes, which is 12 Base64 characters. An 8-byte input gets a full extra block,
                // giving 16 bytes.
                byte[] resultArray = cTransform.TransformFinalBlock(inputArray, 0, inputArray.Length);
                tdes.Clear();
                return Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="toDecrypt"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <param name="useHashing"></param>
        /// <returns></returns>
        public static string Decrypt(string toDecrypt, string key, string iv, bool useHashing)
        {
            try
            {
                byte[] keyArray;
                // Throws FormatException if the text is not valid Base64.
                byte[] inputArray = Convert.FromBase64String(toDecrypt);
                if (useHashing)
                {
                    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                    keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
                    hashmd5.Clear();
                }
                else
                {
                    keyArray = System.Text.Encoding.UTF8.GetBytes(key);
                }

                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(iv, null);
                byte[] ivBytes = pdb.GetBytes(8);
                tdes.IV = ivBytes;
                tdes.Key = keyArray;
                tdes.Mode = CipherMode.CBC;
                tdes.Padding = PaddingMode.PKCS7;
                ICryptoTransform cTransform = tdes.CreateDecryptor();
                // Strips the PKCS7 padding; the plaintext is then read as UTF-8, mirroring the
                // encoding used in Encrypt.
                byte[] resultArray = cTransform.TransformFinalBlock(inputArray, 0, inputArray.Length);
                tdes.Clear();
                return System.Text.Encoding.UTF8.GetString(resultArray);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// 解码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Decode(string data)
        {
            try
            {
                byte[] buffer = Convert.FromBase64String(data);
                // DES needs an 8-byte key and IV, so each constant must encode to exactly 8 ASCII
                // bytes.
                byte[] bKey = System.Text.Encoding.ASCII.GetBytes(KEY_64);
                byte[] bIv = System.Text.Encoding.ASCII.GetBytes(IV_64);
                DESCryptoServiceProvider dp = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream(buffer);
                // DESCryptoServiceProvider defaults to CBC with PKCS7 padding. The reader decodes
                // the plaintext as UTF-8 unless a byte order mark says otherwise.
                CryptoStream cStream = new CryptoStream(ms, dp.CreateDecryptor(bKey, bIv), CryptoStreamMode.Read);
                StreamReader reader = new StreamReader(cStream);
                string encoding = reader.ReadToEnd();
                return encoding;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
