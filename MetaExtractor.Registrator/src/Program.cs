/*
 * Registers a .NET assembly for COM given its path, or unregisters it given "/u" and a path, using
 * RegistrationServices. It prints the first type's GUID and the boolean result, and prints any
 * exception instead of throwing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace MetaExtractor.Registrator
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // Register only when there is exactly one argument, it isn't "/u", and it names an
                // existing file.
                if (args.Length == 1 && !args[0].Equals("/u", StringComparison.InvariantCultureIgnoreCase) && File.Exists(args[0]))
                {
                    Assembly assembly = Assembly.LoadFrom(args[0]);
                    // Throws if the assembly has no Guid attribute, ending in the catch below.
                    GuidAttribute guidAttribute = (GuidAttribute)assembly.GetCustomAttributes(typeof(GuidAttribute), true)[0];
                    Console.WriteLine("CLSID: {0}", assembly.GetTypes()[0].GUID);
                    Console.WriteLine("Registering..");
                    RegistrationServices rs = new RegistrationServices();
                    // SetCodeBase records the file's location so COM can load it from there;
                    // prints whether any types were registered.
                    Console.WriteLine(rs.RegisterAssembly(assembly, AssemblyRegistrationFlags.SetCodeBase));
                }
                else if (args.Length == 2 && args[0].Equals("/u", StringComparison.InvariantCultureIgnoreCase) && File.Exists(args[1]))
                {
                    Assembly assembly = Assembly.LoadFrom(args[1]);
                    GuidAttribute guidAttribute = (GuidAttribute)assembly.GetCustomAttributes(typeof(GuidAttribute), true)[0];
                    Console.WriteLine("CLSID: {0}", assembly.GetTypes()[0].GUID);
                    Console.WriteLine("Unregistering...");
                    RegistrationServices rs = new RegistrationServices();
                    Console.WriteLine(rs.UnregisterAssembly(assembly));
                }
                else
                {
                    // Any other argument count, or a missing file, lands here.
                    Console.WriteLine("Error en los parámetros");
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("Error: {0}", ex));
            }
        }
    }
}
