/*
 * Uses the machine's BIOS serial number as a password, falling back to the baseboard serial, and
 * encrypts and decrypts strings with Rijndael under it. Plain text is handled as ISO-8859-15 bytes
 * and ciphertext travels as Base64. Key and IV are derived from the password through
 * PasswordDeriveBytes, so decryption needs the same password string that was used to encrypt.
 */
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;

namespace CardReader.Core.Compose
{
    internal static class Encryption
    {
        private const string Board = "Win32_BaseBoard";
        private const string Bios = "Win32_BIOS";

        /// <summary>
        /// Queries WMI for the first instance of the given class and returns its SerialNumber. A
        /// missing instance, a null or empty serial, or any WMI failure returns "Unknown". A
        /// whitespace-only serial becomes "WhiteSpace" plus its length, for example three spaces
        /// give "WhiteSpace3".
        /// </summary>
        private static string GetSerial(string key)
        {
            try
            {
                ManagementObjectSearcher mbs = new ManagementObjectSearcher("root\\CIMV2", $"SELECT * FROM {key}");
                ManagementObject mo = mbs.Get().Cast<ManagementObject>().FirstOrDefault();
                if (mo != null)
                {
                    string serial = mo.GetPropertyValue("SerialNumber").ToString();
                    if (!string.IsNullOrEmpty(serial))
                    {
                        return string.IsNullOrWhiteSpace(serial) ? $"WhiteSpace{serial.Length}" : serial;
                    }
                }
            }
            catch (Exception)
            {
            }

            return "Unknown";
        }

        public static string GetBiosSerialNumber()
        {
            return GetSerial(Bios);
        }

        public static string GetBoardSerialNumber()
        {
            return GetSerial(Board);
        }

        public static string GetSerialNumber()
        {
            var serial = GetBiosSerialNumber();
            // The board serial is used only when the BIOS lookup returns "Unknown", which also
            // happens when the BIOS reports that literal text.
            return serial != "Unknown" ? serial : GetBoardSerialNumber();
        }

        private static byte[] EncryptString(this byte[] source,
            byte[] key, byte[] iv)
        {
            var ms = new MemoryStream();
            var alg = Rijndael.Create();
            alg.Key = key;
            alg.IV = iv;
            var cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(source, 0, source.Length);
            // Close flushes the final padded block into ms, so ToArray must come after it or the
            // end of the ciphertext is lost.
            cs.Close();
            var encryptedData = ms.ToArray();
            return encryptedData;
        }

        public static string EncryptString(this string source, string password)
        {
            var data = Encode.ISO885915.GetBytes(source);
            var pdb = new PasswordDeriveBytes(password,
                new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

            // The 32-byte key is drawn before the 16-byte IV from the same generator.
            // DecryptString draws in the same order, and swapping the order in either method would
            // derive different values.
            var encryptedData = EncryptString(data, pdb.GetBytes(32), pdb.GetBytes(16));
            var base64String = Convert.ToBase64String(encryptedData);
            return base64String;
        }

        private static byte[] DecryptString(this byte[] source,
            byte[] key, byte[] iv)
        {
            var ms = new MemoryStream();
            var alg = Rijndael.Create();
            alg.Key = key;
            alg.IV = iv;
            var cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(source, 0, source.Length);
            // Close processes the last block and removes the padding, so ToArray must come after
            // it.
            cs.Close();
            var decryptedData = ms.ToArray();
            return decryptedData;
        }

        public static string DecryptString(this string source, string password)
        {
            // Input must be Base64 text such as EncryptString produces; any other text makes
            // FromBase64String throw FormatException.
            var data = Convert.FromBase64String(source);
            var pdb = new PasswordDeriveBytes(password,
                new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

            var decryptedData = DecryptString(data, pdb.GetBytes(32), pdb.GetBytes(16));
            return Encode.ISO885915.GetString(decryptedData);
        }
    }
}
