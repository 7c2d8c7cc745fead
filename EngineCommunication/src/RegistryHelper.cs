/*
 * Reads and writes single registry values under a chosen hive and view, which default to the
 * current user hive and the default view. Reads and writes each hold their own lock, so they
 * exclude others of the same kind but not each other. Failures never escape. A read gives null for
 * a missing key, a missing value or any exception, and a write gives false after tracing the
 * exception message. A write opens the key directly first, then builds the path one segment at a
 * time through CheckPathAndCreateIfNotExist, and falls back to CreateSubKey if both attempts fail.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace EngineCommunication
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Held only by GetRegistryValue, while WriteLock is held only by SetRegistryValue. The
        /// static constructor assigns both before any method runs.
        /// </summary>
        private static readonly object ReadLock;
        private static readonly object WriteLock;

        /// <summary>
        /// A null result cannot tell a missing subkey apart from a missing value or a failed open,
        /// such as one denied by permissions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetRegistryValue(string registryPath, string keyName, RegistryHive registryHive = RegistryHive.CurrentUser, RegistryView registryView = RegistryView.Default)
        {
            object value;
            lock (ReadLock)
            {
                try
                {
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(registryHive, registryView))
                    using (RegistryKey key = baseKey.OpenSubKey(registryPath))
                    {
                        // OpenSubKey gives null for a path that does not exist, and a using
                        // statement skips disposal of a null resource, so this branch is reached
                        // without throwing.
                        if (key == null)
                        {
                            value = null;
                        }
                        else
                        {
                            value = key.GetValue(keyName);
                        }
                    }
                }
                catch (Exception)
                {
                    value = null;
                }
            }

            return value;
        }

        /// <summary>
        /// Returns true only once SetValue has completed; any exception thrown on the way,
        /// including one from the final CreateSubKey, yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetRegistryValue(string registryPath, string keyName, object value, RegistryValueKind valueKind, RegistryHive registryHive = RegistryHive.CurrentUser, RegistryView registryView = RegistryView.Default)
        {
            lock (WriteLock)
            {
                try
                {
                    using RegistryKey baseKey = RegistryKey.OpenBaseKey(registryHive, registryView);
                    // The key is opened writable because SetValue needs write access.
                    RegistryKey key = baseKey.OpenSubKey(registryPath, true);
                    // The helper runs only when the key is missing. When it reports success, the
                    // key is opened again from baseKey, since the helper closes every key it
                    // opens.
                    if (key == null && CheckPathAndCreateIfNotExist(registryPath, registryHive, registryView))
                    {
                        key = baseKey.OpenSubKey(registryPath, true);
                    }

                    if (key == null)
                    {
                        // Reached when the helper returned false or the reopen still found
                        // nothing. CreateSubKey opens the key if it exists and creates it
                        // otherwise.
                        key = baseKey.CreateSubKey(registryPath);
                    }

                    // Disposes the subkey right after the write; baseKey is disposed when the try
                    // block ends.
                    using (key)
                    {
                        key.SetValue(keyName, value, valueKind);
                    }
                    return true;
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// The path is cast to string inside the try, so an argument that is not a string gives
        /// false instead of throwing. Returns true once every segment exists and can be opened
        /// writable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckPathAndCreateIfNotExist(object path, RegistryHive hive = RegistryHive.CurrentUser, RegistryView view = RegistryView.Default)
        {
            try
            {
                RegistryKey currentKey = RegistryKey.OpenBaseKey(hive, view);
                RegistryKey parentKey = currentKey;
                // Outer backslashes are trimmed before splitting, so "\\Software\\App\\" yields
                // the two segments "Software" and "App".
                string[] parts = ((string)path).Trim('\\').Split('\\');
                for (int i = 0; i < parts.Length; i++)
                {
                    string part = parts[i];
                    // Subkeys are opened writable, since a missing segment is created through its
                    // parent; each key is closed once the walk has moved past it.
                    currentKey = currentKey.OpenSubKey(part, true);
                    if (currentKey == null)
                    {
                        // The handle returned by CreateSubKey is closed at once, and the segment
                        // is reopened writable through the parent so that the walk can continue
                        // below it.
                        parentKey.CreateSubKey(part, RegistryKeyPermissionCheck.ReadWriteSubTree).Close();
                        currentKey = parentKey.OpenSubKey(part, true);
                        if (currentKey == null)
                        {
                            parentKey.Close();
                            return false;
                        }
                    }

                    // On the first pass this closes the base key itself. Each later pass closes
                    // the key one level up once the walk has moved past it.
                    parentKey.Close();
                    parentKey = currentKey;
                }

                parentKey.Close();
                return true;
            }
            catch (Exception exception)
            {
                // Unlike SetRegistryValue, this reports the exception on the console rather than
                // through Trace.
                Console.WriteLine(exception.Message);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RegistryHelper()
        {
            WriteLock = new object();
            ReadLock = new object();
        }
    }
}
