// Stands in for the obfuscator's runtime classes that ECUtilities and DelegateBinder call. The
// obfuscator's string table is not part of these sources: Ushn1vyok decodes nothing and throws.
using System;
using System.Runtime.CompilerServices;

namespace q3uifC6dT931xg0UY6
{
    internal static class KYJngMCOCJNSf8T7gH
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string Ushn1vyok(int id)
        {
            throw new NotSupportedException(string.Format("String {0} is hidden in these sources.", id));
        }
    }
}

namespace hU4x3GePSuIEn9q1kR
{
    internal static class Rul53eN1pQAkHhMgbS
    {
        // The obfuscator's start-up hook; nothing to prepare here.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UVgRc2Hzp3cnd()
        {
        }
    }
}

namespace vYQwQOBpQKxv62YWdN
{
    internal static class rEFd09n05jxDrTNC6b
    {
        // Resolves a type metadata token of this assembly to its handle.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle OGXRc2glGxLtJ(int token)
        {
            return typeof(rEFd09n05jxDrTNC6b).Assembly.ManifestModule.ResolveType(token).TypeHandle;
        }
    }
}

namespace EngineCommunication.Runtime
{
    internal partial class DelegateBinder
    {
        // The obfuscator's per-instance hook; nothing to do.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void M5s4vmN72f9a9EtXQol(object instance)
        {
        }
    }
}
