/*
 * Extension methods that encrypt and decrypt strings with TripleDES in ECB mode with PKCS7
 * padding. The key is the MD5 hash of the SecurityKey app setting, and the ciphertext is carried
 * as Base64. Both methods derive the key the same way, so a value from EncryptText comes back
 * through DecryptText only while that setting stays unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace PelsaNex.Services
{
    public static class EncryptService
    {
        /// <summary>
        /// Read once when the class is first used. If the setting is missing, ToString on null
        /// throws and the type initializer fails.
        /// </summary>
        private static string SecurityKey = System.Configuration.ConfigurationManager.AppSettings["SecurityKey"].ToString();
        public static string EncryptText(this string data)
        {
            byte[] toEncrypt = Encoding.UTF8.GetBytes(data);

            var md5 = new MD5CryptoServiceProvider();
            // MD5 yields 16 bytes, a length TripleDES accepts as a two-part key.
            byte[] key = md5.ComputeHash(Encoding.UTF8.GetBytes(SecurityKey));
            md5.Clear();

            var tripleDES = new TripleDESCryptoServiceProvider();
            tripleDES.Key = key;
            tripleDES.Mode = CipherMode.ECB;
            tripleDES.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tripleDES.CreateEncryptor();

            byte[] encryptedData = cTransform.TransformFinalBlock(toEncrypt, 0, toEncrypt.Length);
            tripleDES.Clear();

            return Convert.ToBase64String(encryptedData, 0, encryptedData.Length);
        }

        public static string DecryptText(this string data)
        {
            // Null and empty inputs are returned as they are, without any Base64 or cipher work.
            if (data == null) { return null; };
            if ("".Equals(data)) { return ""; }

            // Text that is not valid Base64 throws FormatException here. A different key or
            // altered bytes typically fail when the padding is removed.
            byte[] toDecrypt = Convert.FromBase64String(data);

            var md5 = new MD5CryptoServiceProvider();
            byte[] key = md5.ComputeHash(Encoding.UTF8.GetBytes(SecurityKey));
            md5.Clear();

            var tripleDES = new TripleDESCryptoServiceProvider();
            tripleDES.Key = key;
            tripleDES.Mode = CipherMode.ECB;
            tripleDES.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tripleDES.CreateDecryptor();

            byte[] decryptData = cTransform.TransformFinalBlock(toDecrypt, 0, toDecrypt.Length);
            tripleDES.Clear();

            return Encoding.UTF8.GetString(decryptData);
        }
    }
}
