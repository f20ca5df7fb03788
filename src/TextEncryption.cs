using System.Security.Cryptography;
using System.Text;

namespace LorraRo
{
    /// <summary>
    /// AES with a key made from the password. The output is Base64 (salt, IV, cipher text), so it holds no
    /// '|' and survives a '|'-joined reply.
    /// </summary>
    public static class TextEncryption
    {
        private const int SaltSize = 16;
        private const int Iterations = 10000;

        public static string Encrypt(string text, string password)
        {
            var salt = RandomNumberGenerator.GetBytes(SaltSize);
            using var aes = Aes.Create();
            aes.Key = Key(password, salt);
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
            return Convert.ToBase64String(salt.Concat(aes.IV).Concat(cipher).ToArray());
        }

        public static string Decrypt(string text, string password)
        {
            var data = Convert.FromBase64String(text);
            using var aes = Aes.Create();
            aes.Key = Key(password, data[..SaltSize]);
            var iv = data[SaltSize..(SaltSize + 16)];
            return Encoding.UTF8.GetString(aes.DecryptCbc(data[(SaltSize + 16)..], iv));
        }

        private static byte[] Key(string password, byte[] salt) =>
            Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, 32);
    }
}
