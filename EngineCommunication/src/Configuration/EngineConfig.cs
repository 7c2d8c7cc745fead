/*
 * Holds the engine connection and proxy settings, which XmlSerializer reads and writes as
 * attributes of one element; any attribute missing from the XML leaves the field at the
 * initializer default shown here.
 */
using System.Xml.Serialization;

namespace EngineCommunication.Configuration
{
    public class EngineConfig
    {
        [XmlAttribute]
        public string Host = "127.0.0.1";
        [XmlAttribute]
        public string Port = "80";
        [XmlAttribute]
        public string IPHost = "127.0.200.1";
        [XmlAttribute]
        public bool ForceSSL;
        [XmlAttribute]
        public string IdRegisterLicense = "";
        [XmlAttribute]
        public bool ValidateCertificate;
        [XmlAttribute]
        public bool UseProxy;
        [XmlAttribute]
        public string ProxyHost = "";
        [XmlAttribute]
        public string ProxyPort = "";
        [XmlAttribute]
        public string ProxyUserName = "";
        [XmlAttribute]
        public string ProxyPassword = "";
        [XmlAttribute]
        public bool ProxySSL;
    }
}
