using EngineCommunication.Configuration;

namespace MetashieldConfiguration
{
    /// <summary>
    /// The IIS cache settings: the values of the server configuration, plus the cache log flag.
    /// </summary>
    public class IISConfig
    {
        /// <summary>
        /// A null server is accepted here; the forwarded properties then throw only when first read
        /// or written.
        /// </summary>
        public IISConfig(ServerConfiguration server)
        {
            Server = server;
        }

        public ServerConfiguration Server { get; }

        /// <summary>
        /// These five settings read and write the shared server configuration, so a change shows in
        /// every holder of that object.
        /// </summary>
        public string CacheType { get => Server.CacheType; set => Server.CacheType = value; }
        public long MaxSizeCache { get => Server.MaxSizeCache; set => Server.MaxSizeCache = value; }
        public int CacheLiveTime { get => Server.CacheLiveTime; set => Server.CacheLiveTime = value; }
        public int CheckCacheInterval { get => Server.CheckCacheInterval; set => Server.CheckCacheInterval = value; }
        public bool MD5FileContent { get => Server.MD5FileContent; set => Server.MD5FileContent = value; }
        /// <summary>
        /// CacheLog is kept only on this object and never reaches the server configuration.
        /// </summary>
        public bool CacheLog { get; set; }
    }
}
