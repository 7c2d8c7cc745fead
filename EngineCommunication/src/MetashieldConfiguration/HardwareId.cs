using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace MetashieldConfiguration
{
    /// <summary>
    /// Identifier of this machine: a hash of the operating system's machine id and the machine
    /// name, so it stays the same between runs.
    /// </summary>
    public static class HardwareId
    {
        public static string Value()
        {
            string machineId = null;
            try
            {
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                    machineId = key?.GetValue("MachineGuid") as string;
            }
            catch (Exception)
            {
            }
            if (string.IsNullOrEmpty(machineId) && File.Exists("/etc/machine-id"))
                machineId = File.ReadAllText("/etc/machine-id").Trim();

            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(machineId + "|" + Environment.MachineName));
                return new Guid(hash).ToString("D").ToUpperInvariant();
            }
        }
    }
}
