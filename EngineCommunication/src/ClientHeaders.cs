using Microsoft.Win32;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace EngineCommunication
{
    /// <summary>
    /// Headers used for communication between Metashield client and engine
    /// </summary>
    public partial class ClientHeaders
    {
        /// <summary>
        /// Name of the product
        /// </summary>
        public string InstanceName { get; set; }

        /// <summary>
        /// Unique local installation identifier
        /// </summary>
        public string InstanceId { get; set; }

        /// <summary>
        /// Local installation version
        /// </summary>
        public string InstanceVersion { get; set; }

        /// <summary>
        /// Local product module
        /// </summary>
        public string InstanceModule { get; set; }

        /// <summary>
        /// Internet header that defines the application version and its architecture
        /// </summary>
        public string UserAgent { get; set; }

        /// <summary>
        /// Unique local installation license registration identifier
        /// </summary>
        public string IdRegisterLicense { get; set; }

        /// <summary>
        /// Local computer identifier
        /// </summary>
        public string ComputerId { get; set; }

        /// <summary>
        /// Unique request authentication token
        /// </summary>
        public string AuthToken { get; set; }

        /// <summary>
        /// Unique request headers authentication token
        /// </summary>
        public string HeadersToken { get; set; }

        public string Tasks { get; set; }

        /// <summary>
        /// Whether the instance uses the engine (web instances without it have no engine settings).
        /// </summary>
        public bool EngineEnabled { get; set; } = true;

        /// <summary>
        /// Get the local engine architecture (32-Bit/64-Bit)
        /// </summary>
        public string GetArchictecture(string instanceId)
        {
            try
            {
                using (RegistryKey localMachineKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion".Replace("{InstanceId}", instanceId)))
                {
                    object productName = localMachineKey.GetValue("ProductName");
                    if (productName == null)
                        return "";
                    return (string)productName;
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Xor two byte arrays
        /// </summary>
        /// <param name="a">byte array to be encrypted</param>
        /// <param name="b">encryption key</param>
        private static byte[] ByteXor(byte[] a, byte[] b)
        {
            if (a.Length == b.Length) // Test length
            {
                for (int i = 0; i < b.Length; ++i)
                    a[i] ^= b[i]; // Represents a[i] = a[i] ^ b[i]
                return a;
            }
            else
                return new byte[1]; // XOR fail
        }

        /// <summary>
        /// Convert string to byte array
        /// </summary>
        /// <param name="str">string to be converted</param>
        private static byte[] StrToByteArray(string str)
        {
            var bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Convert byte array to string
        /// </summary>
        /// <param name="bytes">byte array to be converted</param>
        private string ByteArrayToString(byte[] bytes)
        {
            var chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        /// <summary>
        /// Create and return a new headers authentication token
        /// </summary>
        public string GenerateHeaderToken()
        {
            byte[] md5, genKey;
            try
            {
                md5 = ByteXor(StrToByteArray(this.ComputerId.Replace("-", "")), StrToByteArray(this.InstanceId.Replace("-", "")));
                Guid key = Guid.NewGuid();

                byte[] keyBytes = StrToByteArray(key.ToString().Replace("-", "")).Take(56).ToArray();
                genKey = BitConverter.GetBytes(DateTime.UtcNow.ToBinary());

                byte[] actualKey = ByteXor(genKey.Concat(keyBytes).ToArray(), md5.ToArray());

                return Convert.ToBase64String(actualKey);
            }
            catch
            {
                return "invalid-input";
            }
        }

        /// <summary>
        /// Create and return a new file-specific headers authentication token
        /// </summary>
        /// <param name="fileHash">MD5 hash of the currently processed file</param>
        public string GenerateHeaderToken(byte[] fileHash)
        {
            byte[] md5, genKey;
            try
            {
                md5 = ByteXor(StrToByteArray(this.ComputerId.Replace("-", "")), StrToByteArray(this.InstanceId.Replace("-", "")));

                byte[] hashBytes = StrToByteArray(GenerateMD5Checksum(fileHash)).Take(56).ToArray();
                genKey = BitConverter.GetBytes(DateTime.UtcNow.ToBinary());

                byte[] actualKey = ByteXor(genKey.Concat(hashBytes).ToArray(), md5.ToArray());

                return Convert.ToBase64String(actualKey);
            }
            catch
            {
                return "invalid-input";
            }
        }

        /// <summary>
        /// Creates an MD5 hash of byte array
        /// </summary>
        private string GenerateMD5Checksum(byte[] bytes)
        {
            var stream = new System.IO.MemoryStream(bytes);

            var md5 = new MD5CryptoServiceProvider();
            var rbhash = md5.ComputeHash(stream);
            stream.Close();

            var build = new StringBuilder();
            foreach (var t in rbhash)
            {
                build.Append($"{t:x2}");
            }

            return build.ToString();
        }
    }
}
