namespace EngineCommunication.Model
{
    /// <summary>
    /// Engine connection defaults used when an instance has no stored value.
    /// </summary>
    public static class Constants
    {
        public const string LocalHost = "localhost";
        public const string DefaultTcpPort = "11011";
    }
}
