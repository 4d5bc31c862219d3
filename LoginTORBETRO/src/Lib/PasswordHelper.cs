/*
 * Turns strings into DES ciphertext written as uppercase hex and back, with one constant as both
 * key and IV, so Decrypt reverses Encrypt. Text goes through Encoding.Default, so both sides need
 * the same system code page for non-ASCII characters.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace LoginTORBETRO.Lib
{
    public class PasswordHelper
    {
       /// <summary>
       /// Must stay eight ASCII characters, since DES needs an 8-byte key and IV.
       /// </summary>
       const string key = "CHANGEME";

        public string Decrypt(string pToDecrypt)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            byte[] inputByteArray = new byte[pToDecrypt.Length / 2];

            // Each hex pair becomes a byte, e.g. 1F gives 31; an odd last character is ignored and
            // a non-hex pair throws.
            for (int x = 0; x < pToDecrypt.Length / 2; x++)
            {
                inputByteArray[x] = (byte)Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16);
            }

            DES.Key = ASCIIEncoding.ASCII.GetBytes(key);
            DES.IV = ASCIIEncoding.ASCII.GetBytes(key);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, DES.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // Removes the padding; a wrong key or damaged input throws CryptographicException
            // here.
            cs.FlushFinalBlock();

            return Encoding.Default.GetString(ms.ToArray());
        } 

        public string Encrypt(string pToEncrypt)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            byte[] inputByteArray = Encoding.Default.GetBytes(pToEncrypt);
            DES.Key = ASCIIEncoding.ASCII.GetBytes(key);
            DES.IV = ASCIIEncoding.ASCII.GetBytes(key);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, DES.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();
        }
    }
}
