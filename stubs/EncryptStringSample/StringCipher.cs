// Stand-in for the EncryptStringSample StringCipher: passphrase encryption with a PBKDF2-derived key and AES; Decrypt reverses Encrypt.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace EncryptStringSample
{
    public static class StringCipher
    {
        private const int SaltSize = 16, Iterations = 1000;

        /// <summary>Base64 of salt, IV and the AES-CBC cipher text of the UTF-8 plain text.</summary>
        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
            using (Aes aes = NewAes(passPhrase, salt))
            {
                aes.GenerateIV();
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
                return Convert.ToBase64String(salt.Concat(aes.IV).Concat(cipher).ToArray());
            }
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            using (Aes aes = NewAes(passPhrase, all.Take(SaltSize).ToArray()))
            {
                byte[] iv = all.Skip(SaltSize).Take(16).ToArray();
                return Encoding.UTF8.GetString(aes.DecryptCbc(all.Skip(SaltSize + 16).ToArray(), iv));
            }
        }

        private static Aes NewAes(string passPhrase, byte[] salt)
        {
            Aes aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(passPhrase, salt, Iterations, HashAlgorithmName.SHA256, 32);
            return aes;
        }
    }
}
