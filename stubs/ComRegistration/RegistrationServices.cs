// Stand-in for System.Runtime.InteropServices.RegistrationServices, which Mono leaves unimplemented
// (its members throw NotImplementedException). It is compiled into the Registrator only off Windows
// and does what COM registration does, in Mono's registry: the HKEY_CLASSES_ROOT\CLSID\{guid} key of
// each public ComVisible class with a Guid, and the assembly's [ComRegisterFunction] and
// [ComUnregisterFunction] methods.
global using RegistrationServices = ComRegistration.RegistrationServices;

using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ComRegistration
{
    public class RegistrationServices
    {
        public bool RegisterAssembly(Assembly assembly, AssemblyRegistrationFlags flags)
        {
            Type[] types = GetRegistrableTypes(assembly);
            foreach (Type type in types)
            {
                using (RegistryKey clsid = Registry.ClassesRoot.CreateSubKey(ClsidKey(type)))
                {
                    clsid.SetValue("", type.FullName);
                    using (RegistryKey server = clsid.CreateSubKey("InprocServer32"))
                    {
                        server.SetValue("", "mscoree.dll");
                        server.SetValue("ThreadingModel", "Both");
                        server.SetValue("Class", type.FullName);
                        server.SetValue("Assembly", assembly.FullName);
                        server.SetValue("RuntimeVersion", assembly.ImageRuntimeVersion);
                        if ((flags & AssemblyRegistrationFlags.SetCodeBase) != 0)
                            server.SetValue("CodeBase", assembly.CodeBase);
                    }
                }
                CallUserFunction(type, typeof(ComRegisterFunctionAttribute));
            }
            return types.Length > 0;
        }

        public bool UnregisterAssembly(Assembly assembly)
        {
            Type[] types = GetRegistrableTypes(assembly);
            foreach (Type type in types)
            {
                CallUserFunction(type, typeof(ComUnregisterFunctionAttribute));
                Registry.ClassesRoot.DeleteSubKeyTree(ClsidKey(type), false);
            }
            return types.Length > 0;
        }

        static string ClsidKey(Type type) => @"CLSID\{" + type.GUID.ToString().ToUpperInvariant() + "}";

        static Type[] GetRegistrableTypes(Assembly assembly)
        {
            bool assemblyVisible = assembly.GetCustomAttribute<ComVisibleAttribute>()?.Value ?? true;
            return assembly.GetExportedTypes()
                .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition
                    && t.IsDefined(typeof(GuidAttribute), false)
                    && (t.GetCustomAttribute<ComVisibleAttribute>(false)?.Value ?? assemblyVisible))
                .ToArray();
        }

        // COM registration calls the first method marked with the attribute, looking from the class up its base classes.
        static void CallUserFunction(Type type, Type attribute)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                MethodInfo method = current.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.IsDefined(attribute, false));
                if (method != null)
                {
                    method.Invoke(null, new object[] { type });
                    return;
                }
            }
        }
    }
}
