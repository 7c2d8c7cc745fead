using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Xunit;

// The tests assembly is the sample COM server: an assembly-level Guid and one ComVisible class.
[assembly: Guid("5C1D8F34-2B7E-4A51-9C0D-7E3A6B2F9D11")]

namespace Tests.Registrator
{
    /// <summary>
    /// This class Guid is the CLSID that the Clsid constant below looks up.
    /// </summary>
    [ComVisible(true), Guid("8E2B7A61-4D3C-4F1E-A9B8-2C5D6E7F8A90")]
    public class SampleServer
    {
        internal const string MarkerKey = @"Software\RegistratorTests";

        /// <summary>
        /// Writes a marker under CurrentUser so the test can see that registration ran this
        /// function. The private static signature is what ComRegisterFunction takes.
        /// </summary>
        [ComRegisterFunction]
        static void Register(Type t) => Registry.CurrentUser.CreateSubKey(MarkerKey).SetValue(t.Name, "registered");

        [ComUnregisterFunction]
        static void Unregister(Type t) => Registry.CurrentUser.CreateSubKey(MarkerKey).SetValue(t.Name, "unregistered");
    }

    public class RegistratorTests
    {
        const string Clsid = @"CLSID\{8E2B7A61-4D3C-4F1E-A9B8-2C5D6E7F8A90}";
        /// <summary>
        /// The sample COM server is this test assembly itself.
        /// </summary>
        static readonly string Sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tests.dll");
        static readonly string Registrator = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MetaExtractor.Registrator.exe");

        /// <summary>
        /// Runs the Registrator's Main in-process and returns what it printed. The finally restores
        /// the console even when Main throws.
        /// </summary>
        internal static string RunRegistrator(params string[] args)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            // Main takes string[], so the args array is wrapped as the single invoke argument.
            try { Assembly.LoadFrom(Registrator).EntryPoint.Invoke(null, new object[] { args }); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        static object Marker() => Registry.CurrentUser.OpenSubKey(SampleServer.MarkerKey)?.GetValue(nameof(SampleServer));

        [Fact]
        public void RegisterWritesTheClassKeysAndRunsTheRegisterFunction_UnregisterRemovesThem()
        {
            string output = RunRegistrator(Sample);
            Assert.Matches(@"CLSID: [0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}", output);
            Assert.Contains("Registering..", output);
            Assert.EndsWith("True", output.Trim());
            using (RegistryKey server = Registry.ClassesRoot.OpenSubKey(Clsid + @"\InprocServer32"))
            {
                Assert.Equal(typeof(SampleServer).FullName, server.GetValue("Class"));
                Assert.Equal(typeof(SampleServer).Assembly.FullName, server.GetValue("Assembly"));
                // The CLR 4 runtime version string.
                Assert.Equal("v4.0.30319", server.GetValue("RuntimeVersion"));
                Assert.Equal(new Uri(Sample), new Uri((string)server.GetValue("CodeBase")));
            }
            Assert.Equal("registered", Marker());

            output = RunRegistrator("/u", Sample);
            Assert.Contains("Unregistering...", output);
            Assert.EndsWith("True", output.Trim());
            // Unregistering removes the whole CLSID key, not just InprocServer32.
            Assert.Null(Registry.ClassesRoot.OpenSubKey(Clsid));
            Assert.Equal("unregistered", Marker());
        }

        [Theory]
        [InlineData("")]
        [InlineData("/u")]
        [InlineData("no-such-file.dll")]
        [InlineData("/u no-such-file.dll")]
        public void WrongParametersPrintTheParameterMessage(string commandLine)
        {
            // RemoveEmptyEntries turns "" into zero arguments. No arguments, "/u" alone, and a
            // missing file all print the same parameter message.
            Assert.Equal("Error en los parámetros", RunRegistrator(commandLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Trim());
        }

        [Fact]
        public void AnAssemblyWithoutGuidIsRejected()
        {
            // The Registrator itself carries no assembly-level Guid.
            Assert.StartsWith("Error: System.IndexOutOfRangeException", RunRegistrator(Registrator).Trim());
        }
    }
}
