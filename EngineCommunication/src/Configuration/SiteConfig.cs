/*
 * Describes one site entry, serialized by XmlSerializer as XML attributes; any attribute that is
 * absent keeps its initializer default.
 */
using System.Xml.Serialization;

namespace EngineCommunication.Configuration
{
    public class SiteConfig
    {
        [XmlAttribute]
        public string Name = "";
        [XmlAttribute]
        public bool Enabled = true;
        [XmlAttribute]
        public string Id = "";
        [XmlAttribute]
        public bool IsSharePoint;
        [XmlAttribute]
        public long InternalId;
        [XmlAttribute]
        public bool Cache;
        /// <summary>
        /// Both filter lists are held as a single string each and default to empty.
        /// </summary>
        [XmlAttribute]
        public string ExcludeFromCache = string.Empty;
        [XmlAttribute]
        public string NotSelectedExt = string.Empty;
    }
}
