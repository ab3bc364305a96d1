/*
 * Encrypts and decrypts UTF-8 text with AES using a password. A random salt from CreateSalt and
 * the password go into CreateDerivedKey, whose 32-byte output becomes an AES-CBC key with PKCS7
 * padding. EncryptAes and DecryptAes each derive the key again. Decryption therefore needs the
 * same password and salt, and the same key length and iteration count, that were used to encrypt.
 */
using PCLCrypto;
using System.Text;

namespace MiraDor.Helpers
{
    public static class CryptoHelper
    {
        /// <summary>
        /// Creates a random salt.
        /// </summary>
        public static byte[] CreateSalt(int lengthInBytes)
        {
            return WinRTCrypto.CryptographicBuffer.GenerateRandom(lengthInBytes);
        }

        /// <summary>
        /// Creates a key from a password.
        /// </summary>
        public static byte[] CreateDerivedKey(string password, byte[] salt, int keyLengthInBytes = 32,
                                              int iterations = 1000)
        {
            // With the default of 32 bytes this is an AES-256 key. Changing the iterations or the
            // length gives a different key, so data already encrypted can no longer be decrypted.
            var key = NetFxCrypto.DeriveBytes.GetBytes(password, salt, iterations, keyLengthInBytes);
            return key;
        }

        /// <summary>
        /// Encrypts data with AES and a password.
        /// </summary>
        public static byte[] EncryptAes(string data, string password, byte[] salt)
        {
            var derivedKey = CreateDerivedKey(password, salt);
            // AesCbcPkcs7 pads the UTF-8 bytes to whole 16-byte blocks, so the output is always
            // longer than the input.
            var aesKey = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithm.AesCbcPkcs7)
                                      .CreateSymmetricKey(derivedKey);

            return WinRTCrypto.CryptographicEngine.Encrypt(aesKey, Encoding.UTF8.GetBytes(data), null);
        }

        /// <summary>
        /// Decrypts data with AES and a password.
        /// </summary>
        public static string DecryptAes(byte[] data, string password, byte[] salt)
        {
            var derivedKey = CreateDerivedKey(password, salt);
            var aesKey = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithm.AesCbcPkcs7)
                                      .CreateSymmetricKey(derivedKey);

            var decryptedBytes = WinRTCrypto.CryptographicEngine.Decrypt(aesKey, data, null);
            // Decodes the whole decrypted buffer as UTF-8, which reverses the encoding done in
            // EncryptAes.
            return Encoding.UTF8.GetString(decryptedBytes, 0, decryptedBytes.Length);
        }
    }
}
