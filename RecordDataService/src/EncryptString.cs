/*
 * Encrypts and decrypts strings with Triple DES in CBC mode, PKCS7 padding and a fixed IV, turning
 * UTF-8 bytes into lowercase hex text and back. The one-argument overloads use the configured key,
 * and the two-argument ones take the caller's key, as Config does for the connection password.
 * Text only decrypts with the key that encrypted it.
 */
using System;
using System.Text;
 
using System.IO;
using System.Security.Cryptography;
namespace RecordDataService
{
   public class EncryptString
    {
        // The key is the "encryptKey" app setting, 24 bytes in base64, and not held in the code.
        public  static readonly byte[] defaultKey = Convert.FromBase64String(System.Configuration.ConfigurationManager.AppSettings["encryptKey"]);
        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Encrypt(string input)
        {

            return Encrypt(input, defaultKey);
        }
        public static string Encrypt(string input,byte[] Key)
        {
            // Null or empty input gives null, not an empty hex string.
            if (string.IsNullOrEmpty(input)) return null;
            string ret = "";

            TripleDES des = TripleDES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;

            ICryptoTransform desencrypt =null;
            MemoryStream msencrypt = null;
            CryptoStream csencrypt = null;
            byte[] bytearrayinput = null;

            byte[] iv = new byte[] { 1, 2, 3, 4, 5, 6, 1, 2 };
            desencrypt = des.CreateEncryptor(Key, iv);
            bytearrayinput = Encoding.GetEncoding("UTF-8").GetBytes(input);
               msencrypt = new MemoryStream();
               csencrypt = new CryptoStream(msencrypt, desencrypt, CryptoStreamMode.Write);
                {
                    csencrypt.Write(bytearrayinput, 0, bytearrayinput.Length);
                    // FlushFinalBlock writes the padded last block, and the ciphertext would lack
                    // its tail without it.
                    csencrypt.FlushFinalBlock();
                    csencrypt.Close();
                    byte[] b = msencrypt.ToArray();
                    for (int i = 0; i < b.Length; i++)
                    {
                        // Each byte becomes two lowercase hex digits, e.g. 10 gives "a" padded to
                        // "0a", so the output has 16, 32 or more characters, twice the
                        // 8-byte-block ciphertext.
                        ret += b[i].ToString("x").PadLeft(2, '0');
                    }
                    return ret;
                }
            
            
        }
        /// <summary>
        /// 解密字符串
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string Decrypt(string input,byte[] Key)
        {
            if (string.IsNullOrEmpty(input)) return null;
            TripleDES des = TripleDES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            ICryptoTransform desdecrypt=null;
            MemoryStream msdecrypt =null;
            CryptoStream csdecrypt =null;
            byte[] iv = new byte[] { 1, 2, 3, 4, 5, 6, 1, 2 };
            desdecrypt = des.CreateDecryptor(Key, iv);
            if (input.Length <= 1)
            {
                throw new Exception("encrypted HEX string is too short!");
            }

            // The length rounds down, so odd-length input drops its last character.
            byte[] buf = new byte[input.Length / 2];
            for (int i = 0; i < buf.Length; i++)
                buf[i] = Convert.ToByte(input.Substring(i * 2, 2), 16);
               msdecrypt = new MemoryStream();
               csdecrypt = new CryptoStream(msdecrypt, desdecrypt, CryptoStreamMode.Write);
                {
                    csdecrypt.Write(buf, 0, buf.Length);
                    // Padding is checked here, so a wrong key or damaged input usually throws
                    // CryptographicException.
                    csdecrypt.FlushFinalBlock();
                    csdecrypt.Close();
                    return Encoding.GetEncoding("UTF-8").GetString(msdecrypt.ToArray());
                }
            
        }
        /// <summary>
        /// 解密字符串
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Decrypt(string input)
        {

            return Decrypt(input, defaultKey);
        }
    }
}
