using System;
using System.Security.Cryptography;
using System.Text;

namespace Security
{
    /// <summary>
    /// The save format of the progress text: AES-GCM with a key derived from the passphrase
    /// (PBKDF2, SHA-256). The Base64 text holds salt, nonce, tag and cipher text. Text that is not
    /// in this format, or was made with another passphrase or changed, throws on decryption.
    /// </summary>
    public static class Encryption
    {
        private const int kSaltSize = 16;
        private const int kNonceSize = 12;
        private const int kTagSize = 16;
        private const int kIterations = 10000;

        public static string EncryptString(string text, string passphrase)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            byte[] data = new byte[kSaltSize + kNonceSize + kTagSize + plain.Length];
            Span<byte> salt = data.AsSpan(0, kSaltSize);
            Span<byte> nonce = data.AsSpan(kSaltSize, kNonceSize);
            RandomNumberGenerator.Fill(salt);
            RandomNumberGenerator.Fill(nonce);

            using (AesGcm aes = new AesGcm(Key(passphrase, salt), kTagSize))
            {
                aes.Encrypt(nonce, plain, data.AsSpan(kSaltSize + kNonceSize + kTagSize), data.AsSpan(kSaltSize + kNonceSize, kTagSize));
            }
            return Convert.ToBase64String(data);
        }

        public static string DecryptString(string text, string passphrase)
        {
            byte[] data = Convert.FromBase64String(text);
            if (data.Length < kSaltSize + kNonceSize + kTagSize)
            {
                throw new CryptographicException("The text is not an encrypted text.");
            }

            byte[] plain = new byte[data.Length - kSaltSize - kNonceSize - kTagSize];
            using (AesGcm aes = new AesGcm(Key(passphrase, data.AsSpan(0, kSaltSize)), kTagSize))
            {
                aes.Decrypt(data.AsSpan(kSaltSize, kNonceSize), data.AsSpan(kSaltSize + kNonceSize + kTagSize), data.AsSpan(kSaltSize + kNonceSize, kTagSize), plain);
            }
            return Encoding.UTF8.GetString(plain);
        }

        private static byte[] Key(string passphrase, ReadOnlySpan<byte> salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(passphrase, salt, kIterations, HashAlgorithmName.SHA256, 32);
        }
    }
}
