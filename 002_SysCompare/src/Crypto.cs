/*
 * Turns license and persisted strings into Base64 ciphertext and back, using symmetric ciphers
 * with a fixed ASCII key and IV set inside each method. The V3 pair uses DES with an 8-byte key.
 * The V4 pair and the persistent pair both use Triple DES with the same 24-byte key and 8-byte IV,
 * so their outputs can be swapped. Each encrypt method ASCII-encodes its input, writes it through
 * a CryptoStream into a MemoryStream and Base64-encodes the bytes. Each decrypt method reverses
 * those steps and turns any failure into an AuthenticationException. Nothing is shared between
 * calls.
 */
namespace SysCompare
{
    using System;
    using System.IO;
    using System.Security;
    using System.Security.Authentication;
    using System.Security.Cryptography;
    using System.Text;

    internal static class Crypto
    {
        /// <summary>
        /// Decodes the Base64 text and decrypts it with DES in the provider's default mode and
        /// padding, then reads the plaintext back as a string. Only output made with the same
        /// cipher, key and IV, as from EncryptV3License, comes back correctly.
        /// </summary>
        internal static string DecryptV3License(string toDecrypt)
        {
            try
            {
                byte[] buffer = System.Convert.FromBase64String(toDecrypt);
                byte[] rgbKey = Encoding.ASCII.GetBytes("V3KEY_PH");
                byte[] rgbIV = Encoding.ASCII.GetBytes("V3IV_PHD");
                // The CryptoStream pulls from this stream only when read. The write and the rewind
                // to position 0 must therefore both happen before ReadToEnd.
                MemoryStream stream = new MemoryStream(buffer.Length);
                // The reader decodes as UTF-8 by default; ASCII text from the encrypt methods
                // reads back unchanged because ASCII is a subset of UTF-8.
                StreamReader reader = new StreamReader(new CryptoStream(stream, new DESCryptoServiceProvider().CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Read));
                stream.Write(buffer, 0, buffer.Length);
                stream.Position = 0L;
                string str = reader.ReadToEnd();
                // Closing the reader also closes the CryptoStream and the MemoryStream beneath it.
                reader.Close();
                return str;
            }
            catch (Exception)
            {
                // Bad Base64, a wrong key and bad padding all end here as the same exception, and
                // the inner exception is not attached.
                throw new AuthenticationException();
            }
        }

        /// <summary>
        /// Same steps as DecryptV3License, but with Triple DES and the shared 24-byte key. It reads
        /// output from EncryptV4License and from persistentEncryptIt alike.
        /// </summary>
        internal static string DecryptV4License(string toDecrypt)
        {
            try
            {
                byte[] buffer = System.Convert.FromBase64String(toDecrypt);
                byte[] rgbKey = Encoding.ASCII.GetBytes("TRIPLEDES_KEY_PLACEHOLDR");
                byte[] rgbIV = Encoding.ASCII.GetBytes("V4IV_PHD");
                MemoryStream stream = new MemoryStream(buffer.Length);
                StreamReader reader = new StreamReader(new CryptoStream(stream, new TripleDESCryptoServiceProvider().CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Read));
                stream.Write(buffer, 0, buffer.Length);
                stream.Position = 0L;
                string str = reader.ReadToEnd();
                reader.Close();
                return str;
            }
            catch (Exception)
            {
                throw new AuthenticationException();
            }
        }

        /// <summary>
        /// ASCII encoding turns any non-ASCII character into '?' before encryption, so such
        /// characters do not survive a round trip.
        /// </summary>
        internal static string EncryptV3License(string toEncrypt)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(toEncrypt);
            byte[] rgbKey = Encoding.ASCII.GetBytes("V3KEY_PH");
            byte[] rgbIV = Encoding.ASCII.GetBytes("V3IV_PHD");
            // 1024 is only the starting capacity; the stream grows for longer input.
            MemoryStream stream = new MemoryStream(1024);
            CryptoStream stream2 = new CryptoStream(stream, new DESCryptoServiceProvider().CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            stream2.Write(buffer, 0, buffer.Length);
            // FlushFinalBlock pads and writes the last block; without it the tail of the
            // ciphertext is missing. For example, 10 input bytes pad to 16 bytes with 8-byte
            // blocks, which give 24 Base64 characters.
            stream2.FlushFinalBlock();
            // After the flush, the stream position equals the ciphertext length, which sizes the
            // array before the rewind and copy.
            byte[] inArray = new byte[(int)stream.Position];
            stream.Position = 0L;
            stream.Read(inArray, 0, inArray.Length);
            // The CryptoStream is closed only after the copy, because closing it also closes the
            // MemoryStream.
            stream2.Close();
            return System.Convert.ToBase64String(inArray);
        }

        /// <summary>
        /// Triple DES counterpart of EncryptV3License; for the same input it gives the same output
        /// as persistentEncryptIt.
        /// </summary>
        internal static string EncryptV4License(string toEncrypt)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(toEncrypt);
            byte[] rgbKey = Encoding.ASCII.GetBytes("TRIPLEDES_KEY_PLACEHOLDR");
            byte[] rgbIV = Encoding.ASCII.GetBytes("V4IV_PHD");
            MemoryStream stream = new MemoryStream(1024);
            CryptoStream stream2 = new CryptoStream(stream, new TripleDESCryptoServiceProvider().CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            stream2.Write(buffer, 0, buffer.Length);
            stream2.FlushFinalBlock();
            byte[] inArray = new byte[(int)stream.Position];
            stream.Position = 0L;
            stream.Read(inArray, 0, inArray.Length);
            stream2.Close();
            return System.Convert.ToBase64String(inArray);
        }

        /// <summary>
        /// Uses the same cipher, key and IV as DecryptV4License, so persisted values and V4
        /// licenses decrypt with either method.
        /// </summary>
        internal static string persistentDecryptIt(string toDecrypt)
        {
            try
            {
                byte[] buffer = System.Convert.FromBase64String(toDecrypt);
                byte[] rgbKey = Encoding.ASCII.GetBytes("TRIPLEDES_KEY_PLACEHOLDR");
                byte[] rgbIV = Encoding.ASCII.GetBytes("V4IV_PHD");
                MemoryStream stream = new MemoryStream(buffer.Length);
                StreamReader reader = new StreamReader(new CryptoStream(stream, new TripleDESCryptoServiceProvider().CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Read));
                stream.Write(buffer, 0, buffer.Length);
                stream.Position = 0L;
                string str = reader.ReadToEnd();
                reader.Close();
                return str;
            }
            catch (Exception)
            {
                throw new AuthenticationException();
            }
        }

        /// <summary>
        /// Gives the same output as EncryptV4License for the same input, so its values decrypt with
        /// persistentDecryptIt or DecryptV4License.
        /// </summary>
        internal static string persistentEncryptIt(string toEncrypt)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(toEncrypt);
            byte[] rgbKey = Encoding.ASCII.GetBytes("TRIPLEDES_KEY_PLACEHOLDR");
            byte[] rgbIV = Encoding.ASCII.GetBytes("V4IV_PHD");
            MemoryStream stream = new MemoryStream(1024);
            CryptoStream stream2 = new CryptoStream(stream, new TripleDESCryptoServiceProvider().CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            stream2.Write(buffer, 0, buffer.Length);
            stream2.FlushFinalBlock();
            byte[] inArray = new byte[(int)stream.Position];
            stream.Position = 0L;
            stream.Read(inArray, 0, inArray.Length);
            stream2.Close();
            return System.Convert.ToBase64String(inArray);
        }
    }
}
