using System;
using System.Security.Cryptography;
using System.Text;

namespace LanneTra.Utils
{
    /// <summary>
    /// MD5 hashes (one way: names are hashed, never decrypted); XOR runs the data against the
    /// repeated UTF-8 bytes of the key, so decrypting is the same operation as encrypting.
    /// </summary>
    public class EncryptionUtil
    {
        private EncryptionModes mode;
        private byte[] key;

        private EncryptionUtil(EncryptionModes mode, byte[] key)
        {
            this.mode = mode;
            this.key = key;
        }

        /// <summary>
        /// XOR needs a key that is not empty.
        /// </summary>
        public static EncryptionUtil Initialize(EncryptionModes mode, string key = null)
        {
            return new EncryptionUtil(mode, key == null ? null : Encoding.UTF8.GetBytes(key));
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes of the text and gives the result as lower-case hex.
        /// </summary>
        public void Encrypt(string input, out string output)
        {
            byte[] encrypted;
            Encrypt(Encoding.UTF8.GetBytes(input), out encrypted);
            output = Convert.ToHexString(encrypted).ToLowerInvariant();
        }

        public void Encrypt(byte[] input, out byte[] output)
        {
            output = mode == EncryptionModes.MD5 ? MD5.HashData(input) : xor(input);
        }

        public void Decrypt(byte[] input, out byte[] output)
        {
            if (mode == EncryptionModes.MD5)
                throw new NotSupportedException("An MD5 hash cannot be decrypted.");
            output = xor(input);
        }

        private byte[] xor(byte[] input)
        {
            var output = new byte[input.Length];
            for (int i = 0; i < input.Length; i++)
                output[i] = (byte)(input[i] ^ key[i % key.Length]);
            return output;
        }

        public enum EncryptionModes
        {
            MD5,
            XOR
        }
    }
}
