using System.Text;

namespace EngineCommunication
{
    /// <summary>
    /// Client description sent by MetashieldHttpClient with every request
    /// </summary>
    public partial class ClientHeaders
    {
        public string ClientOs { get; set; }
        public string ClientOsDetails { get; set; }
        public string ClientProductId { get; set; }
        public string ClientLanguage { get; set; }
        public string ClientVersion { get; set; }
        public string ClientSession { get; set; }
        public string ClientMd5 { get; set; }
        public string ClientChannel { get; set; }

        /// <summary>
        /// MD5 of the client description (OS, OS details, product, language and version)
        /// </summary>
        public string CalculateClientMd5()
        {
            return GenerateMD5Checksum(Encoding.UTF8.GetBytes(string.Concat(ClientOs, ClientOsDetails, ClientProductId, ClientLanguage, ClientVersion)));
        }

        /// <summary>
        /// MD5 of the file sent with the request
        /// </summary>
        public string CalculateClientMd5(byte[] file)
        {
            return GenerateMD5Checksum(file);
        }
    }
}
