/*
 * Holds the string identifiers for each engine kind, grouped as standalone (single user) and
 * corporative (multi user), plus two internal strings that only code in this assembly can read.
 * The class is partial, so other declarations of Constants may add more members.
 */
namespace EngineCommunication
{
    /// <summary>
    /// Constants of the library
    /// </summary>
    public static partial class Constants
    {
        // Standalone (single user) engine
        public const string ClientStandaloneID = "0F327F0E-F8F3-4954-852E-5C6D5AD33A1A";
        public const string FileServerStandaloneID = "F7E9365B-048A-4183-A602-A1CCD605976F";
        public const string OutlookStandaloneID = "033F0B70-8CB6-4845-ABF0-C614FEA89AE3";
        public const string IisStandaloneID = "CD114F10-BB6B-41EF-9F5E-30F96D2A52CF";
        public const string SharepointStandaloneID = "71CDC7DE-B1E9-4CE9-BA40-D84B11168564";

        // Corporative (multi user) engine
        public const string ClientCorporativeID = "5624C018-2CC4-4A6B-B0D8-C6E4010DB192";
        public const string FileServerCorporativeID = "06E860E0-86A9-4FFF-8751-C5CE17A0AA05";
        public const string OutlookCorporativeID = "B933CF98-86F6-407D-85D2-292A0F2A1A3C";
        public const string IisCorporativeID = "38C89722-AAD4-4813-8EC6-9F9B814E5859";
        public const string SharepointCorporativeID = "C89E1F52-595A-4767-8288-2BF9DEEBE071";

        /// <summary>
        /// The analyzer has only a corporative identifier in this declaration, with no standalone
        /// counterpart beside it.
        /// </summary>
        public const string  AnalyzerCorporativeID= "326647A2-1377-485D-AE19-6B5DFC4F5A32";

        // Diferent vector for initialize the crypto class
        internal const string vector = "7g2r!R<F";
        internal const string valueForNotSave = "##PROXY_USER_PASSWORD##";
    }
}
