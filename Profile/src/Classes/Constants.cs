namespace Profile.Classes
{
    /// <summary>
    /// Values the profile editor compares against and shows: the instance ids of each edition
    /// (the ids MainWindow closes each edition page by), its tab headers and warning texts.
    /// </summary>
    public static class Constants
    {
        public static class InstanceTypes
        {
            public const string outlookA = "7F29A30E-DA44-449c-8EDD-D71FCC67F31D";
            public const string outlookB = "527D5BFA-C563-4E67-BA38-A7C8A66A1EA2";
            public const string otherA = "0EDC287B-B57F-4BC3-841B-A41C76094499";
            public const string otherB = "D562BE5A-8800-48DB-9198-F31DB6B31213";
            public const string fileServerA = "3D732130-35BB-49B2-9E26-0F789AE1CE67";
            public const string fileServerB = "82346B21-B185-4F6A-BC94-FB8274AF99DD";
            public const string webA = "7E6B5461-DEDD-42B3-A6B5-8E37EE9C5B60";
            public const string webB = "231DF3D7-6B22-4fb2-9736-D06D474D0474";
            public const string webC = "DB434CC4-C7DC-41DF-A5FE-04DE43025BD9";
            public const string webD = "8DC07C6F-6871-4AD2-9FDC-5068DB5D4BFC";
        }

        public static class TabHeaders
        {
            public const string outlookSettings = "Outlook";
            public const string fileServerSettings = "File server";
            public const string webSettingsA = "SharePoint";
            public const string webSettingsB = "IIS";
        }

        public static class Windows
        {
            public const string firewallAddPortWarning = "The engine port must be allowed in the Windows firewall.";
        }

        public static class General
        {
            public const string windowTitleWarning = "Warning";
        }
    }
}
