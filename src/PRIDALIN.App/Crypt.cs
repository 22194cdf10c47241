/*
 * Encrypts and decrypts strings with Rijndael, using a key held as a Base64 constant. Encrypt
 * turns UTF-8 text into Base64 cipher text, and Decrypt reverses it. Both methods build the same
 * key and IV the same way, so each can read what the other writes only while the constant stays
 * unchanged. Any failure in either method returns an empty string instead of throwing.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace PRIDALIN.App
{
    public class Crypt
    {
        /// <summary>
        /// Base64 form of the key shared by both methods. Changing it makes every previously stored
        /// cipher text unreadable.
        /// </summary>
        private const string sKey = "1v8gOneWvqw7ve4Z/HQTfaRdljE4kXxlY9joUmjTNu4=";

        public static string Encrypt(string Text)
        {
            try
            {
                RijndaelManaged rijndael = new RijndaelManaged();
                Byte[] Key = new Byte[32];
                Byte[] Iv = new Byte[16];

                // https://msdn.microsoft.com/en-us/library/system.security.cryptography.symmetricalgorithm.key(v=vs.110).aspx
                rijndael.GenerateKey(); // https://msdn.microsoft.com/en-us/library/system.security.cryptography.symmetricalgorithm.generatekey(v=vs.110).aspx
                rijndael.GenerateIV(); // https://msdn.microsoft.com/en-us/library/system.security.cryptography.symmetricalgorithm.generateiv(v=vs.110).aspx

                // The key and IV assigned below replace the generated ones, so the same input text
                // always yields the same cipher text.
                Key = Convert.FromBase64String(sKey);
                rijndael.Key = Key;

                // The IV is rebuilt from the first 16 bytes of the key, which matches Rijndael's
                // default 128-bit block. Decrypt can therefore recreate the IV without it being
                // stored.
                Array.Copy(Key, 0, Iv, 0, 16); // iv = key[first 16 byte]
                rijndael.IV = Iv;

                ICryptoTransform transform = rijndael.CreateEncryptor();
                
                MemoryStream encryptedStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(encryptedStream, transform, CryptoStreamMode.Write);

                Byte[] Cipher = Encoding.UTF8.GetBytes(Text);
                cryptoStream.Write(Cipher, 0, Cipher.Length);
                // Writes the padded last block. Without this call, a trailing partial block would
                // never reach encryptedStream.
                cryptoStream.FlushFinalBlock();

                // Example: "hello" is 5 UTF-8 bytes, which pad to one 16-byte block and give 24
                // Base64 characters.
                return Convert.ToBase64String(encryptedStream.ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // A null Text fails in GetBytes and ends up here. Only the console receives the
                // error.
                return "";
            }
        }

        public static string Decrypt(string Text)
        {
            try
            {
                RijndaelManaged rijndael = new RijndaelManaged();
                Byte[] Key = new Byte[32];
                Byte[] Iv = new Byte[16];

                Key=Convert.FromBase64String(sKey);
                rijndael.Key = Key;

                Array.Copy(Key, 0, Iv, 0, 16); // iv = key[first 16 byte]
                rijndael.IV = Iv;

                ICryptoTransform transform = rijndael.CreateDecryptor();

                MemoryStream decryptedStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(decryptedStream, transform, CryptoStreamMode.Write);

                // Text that is not valid Base64 throws here, and the method returns an empty
                // string.
                Byte[] Cipher = Convert.FromBase64String(Text);

                cryptoStream.Write(Cipher, 0, Cipher.Length);
                // Close flushes the final block and strips the padding. Cipher text with wrong
                // padding throws at this point.
                cryptoStream.Close();

                return Encoding.UTF8.GetString(decryptedStream.ToArray());
            }
            catch (Exception)
            {
                // Also returned when the decrypted value really is empty, so the caller cannot
                // tell an encrypted empty string from a failure.
                return "";
            }
        }
    }
}
