using System;
using System.Security.Cryptography;
using System.Text;

namespace DALSAFEN.Eval.Common
{
    /// <summary>
    /// Encrypts the details of a licence file, so its hash can be checked against them.
    /// </summary>
    public static class Security
    {
        /// <summary>
        /// DES encryption of the UTF-8 text, with the eight characters of the key as key and
        /// initial vector; the result is given in Base64.
        /// </summary>
        public static string Encrypt(string text, string key)
        {
            byte[] keyBytes = Encoding.ASCII.GetBytes(key);
            using (DES des = DES.Create())
            {
                des.Key = keyBytes;
                des.IV = keyBytes;
                using (ICryptoTransform encryptor = des.CreateEncryptor())
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }
    }
}
