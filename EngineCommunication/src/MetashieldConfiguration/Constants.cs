namespace MetashieldConfiguration
{
    /// <summary>
    /// Message formats of the configuration files.
    /// </summary>
    public class Constants
    {
        public static Constants Instance { get; } = new Constants();

        public string ExceptionXmlRead => "Error reading the XML file: {0}";
        public string ExceptionXmlWrite => "Error writing the XML file: {0}";
    }
}
