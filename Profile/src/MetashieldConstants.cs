/*
 * Builds the header values that identify this client instance, taking them from the process
 * command line and from the shared configuration. The constructor first parses the arguments,
 * which creates the header object and fills the instance fields, then adds the machine hardware id
 * and the license registration id from MetaConfig. The command line may also switch the registry
 * view, which is static and so shared process-wide by every instance.
 */
using System;
using System.Windows;
using EngineCommunication;
using MetashieldConfiguration;
using Microsoft.Win32;

namespace Profile
{
    class MetashieldConstants
    {

        #region Properties
        internal ClientHeaders headers;

        internal static readonly string errorMessage = LenguageResources.Language.Exception_error;
        #endregion

        #region Static properties

        /// <summary>
        /// Defaults to the 32-bit view and changes only when the command line carries a fifth
        /// field.
        /// </summary>
        private static RegistryView _currentRegistryView = RegistryView.Registry32;
        public static RegistryView CurrentRegistryView
        {
            get{return _currentRegistryView;}
            set { _currentRegistryView = value; }
        }
        #endregion
        public MetashieldConstants()
        {
            ParseCommandLineArguments();

            CommonPropertiesConfiguration cpc = MetaConfig.Instance.CommonProperties;
            // This must run after parsing, because ParseCommandLineArguments is where headers is
            // assigned.
            headers.ComputerId = cpc.Machine.HardwareId;
            headers.IdRegisterLicense = cpc.EngineConnection.IdRegisterLicense;

        }
        private void ParseCommandLineArguments()
        {
            string[] args = Environment.GetCommandLineArgs();

            // A fresh header object is created even when no arguments follow, so the constructor
            // always has one to fill.
            headers = new ClientHeaders();

            if (args != null)
            {
                if (args.Length > 1)
                {

                    string commandLine = String.Empty;

                    // Index 0 is the executable path, so joining starts at 1; arguments are
                    // rejoined with spaces before splitting on commas, e.g. app.exe, "a,b", "c"
                    // gives "a,b c" and fields "a" and "b c".
                    for (int i = 1; i < args.Length; i++)
                    {
                        commandLine += args[i] + " ";
                    }

                    // Drops the space appended after the last argument so the final field carries
                    // no padding.
                    commandLine = commandLine.TrimEnd(new char[] { ' ' });
                    string[] fields = commandLine.Split(new char[] { ',' });

                    ////arg0:Instance Id
                    if (fields.Length > 0)
                    {
                        headers.InstanceId = fields[0];
                        (Application.Current as App).InstanceId = fields[0];
                    }

                    ////arg1:Instance Name
                    if (fields.Length > 1)
                    {
                        headers.InstanceName = fields[1];
                    }

                    ////arg2:UserAgent 
                    if (fields.Length > 2)
                    {
                        headers.UserAgent = fields[2];
                    }

                    ////arg3:Instance Version
                    if (fields.Length > 3)
                    {
                        headers.InstanceVersion = fields[3];
                    }

                    ////arg4:Registry view
                    if (fields.Length > 4)
                    {
                        // Only "64" selects the 64-bit view; any other value, including an empty
                        // field, selects 32-bit.
                        if (String.Equals(fields[4], "64", StringComparison.InvariantCultureIgnoreCase))
                        {
                            CurrentRegistryView = RegistryView.Registry64;
                        }
                        else
                        {
                            CurrentRegistryView = RegistryView.Registry32;
                        }
                    }

                    ////arg5:Instance Module
                    if (fields.Length > 5)
                    {
                        headers.InstanceModule = fields[5];
                    }
                }
            }
        }

    }
}
