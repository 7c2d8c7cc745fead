using System.Xml.Serialization;

namespace EngineCommunication.Configuration
{
    /// <summary>
    /// Handle the directory scan configuration each directory has its own
    /// </summary>
    public class DirectoryData
    {
        /// <summary>
        /// base path when scan
        /// </summary>
        [XmlAttribute]
        public string Path { get; set; }

        /// <summary>
        /// sub directory inclosions when value is true. else their is an exclusion.
        /// </summary>
        [XmlAttribute]
        public bool IncludeSubdirectories { get; set; }

        /// <summary>
        /// if true a backup before scan will be done.
        /// </summary>
        [XmlAttribute]
        public bool Backup { get; set; }

        /// <summary>
        /// Name/type of module that should be associate to this directory scanner
        /// </summary>
        [XmlAttribute]
        public bool IdModule { get; set; }

        /// <summary>
        /// Name of the directory when target ist specifically to a downloaded container
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Seletced profile has been chnaged.
        /// </summary>
        [XmlAttribute]
        public bool ProfileChanged { get; set; }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create each instance while
        /// reading the settings back.
        /// </summary>
        public DirectoryData()
        {
            // XmlSerializer runs this constructor first and then sets only the attributes present.
            // A stored folder without a ProfileChanged attribute therefore reads back as true,
            // while the other flags default to false.
            ProfileChanged = true;
        }
    }
}
