/*
 * Converts passwords to and from hex text with DES, using a key and IV written into both methods.
 * DesEncryptMethod turns the text into bytes, encrypts them and writes each byte as two uppercase
 * hex digits. DesDecryptMethod parses those pairs back, decrypts them and decodes the text. Both
 * methods must keep the same key, IV and text encoding for a round trip to work. Neither method
 * throws: encryption returns its input unchanged on failure, and decryption returns
 * InvalidPassword.
 */
namespace CaltaFen.ROL.Authority
{
	using System;
	using System.IO;
	/// <summary>
	/// 密码加密解密算法。
	/// </summary>
	public class PassWordEncrypt
	{
        /// <summary>
        /// 管控端服务器无效密码返回值
        /// </summary>
        public static string InvalidPassword = @"$P@ssw0rd";
		// hex output format. 0 - lowercase; 1 - uppercase
		private static int hexcase = 0;
		// base-64 pad character. "=" for strict RFC compliance
		private static string b64pad = "";
		// byte 大小 
		private static int chrsz   = 8;		

		/// <summary>
		/// DES加密
		/// </summary>
		/// <param name="rs">明文字符</param>
		/// <returns>加密后的字符</returns>
		public static string DesEncryptMethod(string rs)
		{
			System.Security.Cryptography.DESCryptoServiceProvider des=new System.Security.Cryptography.DESCryptoServiceProvider();
			try
			{
				byte[] key={1,2,3,4,5,6,7,8};
				byte[] iv={1,2,3,4,5,6,7,8};
				// Gets the bytes through Encoding.Default (reached via UTF8Encoding), the same
				// encoding DesDecryptMethod uses to turn bytes back into text.
				byte[] blob=System.Text.UTF8Encoding.Default.GetBytes(rs);
			
				//加密
				des.Key=key;
				des.IV=iv;
				System.IO.MemoryStream ms=new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream cs=new System.Security.Cryptography.CryptoStream(ms,des.CreateEncryptor(),System.Security.Cryptography.CryptoStreamMode.Write);
				cs.Write(blob,0,blob.Length);
				// Writes the final padded block. With the library's default PKCS7 padding, 3 input
				// bytes become one 8-byte block (16 hex characters) and 8 input bytes become 32
				// hex characters.
				cs.FlushFinalBlock();
			
				//显示加密
				System.Text.StringBuilder sb=new System.Text.StringBuilder();
				foreach(byte b in ms.ToArray())
				{
					sb.AppendFormat("{0:X2}",b);
				}
				sb.ToString();
				return sb.ToString() ;
			}
			catch
			{
				return rs;
			}
			finally
			{
				des=null;
			}
		}

		/// <summary>
		/// DES解密
		/// </summary>
		/// <param name="rs">密文字符</param>
		/// <returns>解密后的字符</returns>
		public static string DesDecryptMethod(string rs)
		{
            // Null or empty input returns the same value as a failed decryption, so callers only
            // need to compare the result against InvalidPassword.
            if (string.IsNullOrEmpty(rs)) { return InvalidPassword; }
			byte[] key={1,2,3,4,5,6,7,8};
			byte[] iv={1,2,3,4,5,6,7,8};
			System.Security.Cryptography.DESCryptoServiceProvider des=new System.Security.Cryptography.DESCryptoServiceProvider();
			try
			{

				//还原加密的数据
				byte[] blob=new byte[rs.Length/2];
				// Reads two characters per byte, so an odd length drops the last character (17
				// characters give 8 bytes). A non-hex pair makes Convert throw, which ends in the
				// catch below.
				for(int i=0;i<rs.Length/2;i++)
				{
					int v=Convert.ToInt32(rs.Substring(i*2,2),16);
					blob[i]=(byte)v;
				}

				//解密
				des.Key=key;
				des.IV=iv;
				System.IO.MemoryStream ms=new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream cs=new System.Security.Cryptography.CryptoStream(ms,des.CreateDecryptor(),System.Security.Cryptography.CryptoStreamMode.Write);
				cs.Write(blob,0,blob.Length);
				// Throws if the ciphertext length or padding is wrong, which also ends in
				// InvalidPassword.
				cs.FlushFinalBlock();

				//显示解密
				System.Text.StringBuilder sb=new System.Text.StringBuilder();
				return System.Text.Encoding.Default.GetString(ms.ToArray());
			}
			catch
			{
				return InvalidPassword;
			}
			finally
			{
				des=null;
			}
		}
	}
 
}
