namespace MetashieldConfiguration.Configuration
{
    /// <summary>
    /// Connection values of the server a profile is applied to.
    /// </summary>
    public static class Settings
    {
        public static string ServerName { get; set; }
        public static int ServerPort { get; set; }
        public static string LicenseKey { get; set; }
        public static string SourceIP { get; set; }
        public static string AntiCSRFCookie { get; set; }
    }
}
