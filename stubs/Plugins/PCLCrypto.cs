// Stand-in for PCLCrypto (not served here), handing on to System.Security.Cryptography.
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum SymmetricAlgorithm
    {
        AesCbcPkcs7
    }

    public static class WinRTCrypto
    {
        public static CryptographicBuffer CryptographicBuffer { get; } = new CryptographicBuffer();

        public static SymmetricKeyAlgorithmProvider SymmetricKeyAlgorithmProvider { get; } = new SymmetricKeyAlgorithmProvider();

        public static CryptographicEngine CryptographicEngine { get; } = new CryptographicEngine();
    }

    public static class NetFxCrypto
    {
        public static DeriveBytes DeriveBytes { get; } = new DeriveBytes();
    }

    public class CryptographicBuffer
    {
        public byte[] GenerateRandom(int length)
        {
            var bytes = new byte[length];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return bytes;
        }
    }

    /// <summary>
    /// PBKDF2 with HMAC-SHA1.
    /// </summary>
    public class DeriveBytes
    {
        public byte[] GetBytes(string keyMaterial, byte[] salt, int iterations, int countBytes)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(keyMaterial, salt, iterations))
            {
                return pbkdf2.GetBytes(countBytes);
            }
        }
    }

    public class SymmetricKeyAlgorithmProvider
    {
        /// <summary>
        /// Unlike PCLCrypto, which opens a provider for the requested algorithm, this stub ignores
        /// the argument and returns itself, so every key is used as AES-CBC with PKCS7 padding.
        /// </summary>
        public SymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm)
        {
            return this;
        }

        public CryptographicKey CreateSymmetricKey(byte[] keyMaterial)
        {
            return new CryptographicKey(keyMaterial);
        }
    }

    public class CryptographicKey
    {
        public CryptographicKey(byte[] keyMaterial)
        {
            KeyMaterial = keyMaterial;
        }

        internal byte[] KeyMaterial { get; }
    }

    /// <summary>
    /// AES in CBC mode with PKCS7 padding; a null IV is all zeros.
    /// </summary>
    public class CryptographicEngine
    {
        public byte[] Encrypt(CryptographicKey key, byte[] data, byte[] iv)
        {
            using (var aes = CreateAes(key, iv))
            using (var encryptor = aes.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] Decrypt(CryptographicKey key, byte[] data, byte[] iv)
        {
            using (var aes = CreateAes(key, iv))
            using (var decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private static Aes CreateAes(CryptographicKey key, byte[] iv)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = key.KeyMaterial;
            aes.IV = iv ?? new byte[16];
            return aes;
        }
    }
}
