/*
 * Static pass-through helpers for the partial MetashieldHttpClient class. Each one takes untyped
 * object arguments, casts them to a concrete type (configuration models, ClientHeaders, HttpClient
 * types or strings) and performs exactly one property read, property write or library call.
 * Results come back as object, except value results such as bool, ushort, int, long or Guid, which
 * keep their own types. The getters read InstanceConfigurationTaskModel and ClientHeaders values,
 * and the setters write EngineConnectionConfig or HttpHeaders. No helper keeps state of its own;
 * the only shared state involved is static, such as FileserverConfiguration's cached data and
 * ServicePointManager's certificate callback. An argument of the wrong type fails at its cast with
 * InvalidCastException.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Handlers;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using EngineCommunication.Configuration;
using MetashieldConfiguration;
using Newtonsoft.Json;
using RequestResponseModels.ConsoleModels;
using RequestResponseModels.RequestResponseModels;
using Console = System.Console;
using FileAttributes = System.IO.FileAttributes;

#pragma warning disable 169, 414, 1591

namespace EngineCommunication
{
    internal partial class MetashieldHttpClient : IDisposable
    {
        /// <summary>
        /// NoInlining is applied to every helper here, so each stays a separate call rather than
        /// being folded into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProxyUsername(object e)
        {
            // A null ProxyUsername passes through unchanged, because only the model object is cast
            // and not the value.
            return ((InstanceConfigurationTaskModel)e).ProxyUsername;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProxyPassword(object e)
        {
            return ((InstanceConfigurationTaskModel)e).ProxyPassword;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIgnoreSslErrors(object e)
        {
            // A null e survives the cast and then throws NullReferenceException on the property
            // read; the same holds for every getter here that casts to a class type.
            return ((InstanceConfigurationTaskModel)e).IgnoreSSLErrors;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHost(object e, object o)
        {
            ((EngineConnectionConfig)e).Host = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ushort ToUInt16(object e)
        {
            // Convert.ToUInt16 maps null to 0, turns "8080" into 8080, throws OverflowException
            // above 65535 (for example "70000") and throws FormatException for non-numeric text.
            return Convert.ToUInt16((string)e);
        }

        /// <summary>
        /// Takes a ushort that is already converted, for instance one produced by ToUInt16, so
        /// range checking happens before this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPort(object e, ushort o)
        {
            ((EngineConnectionConfig)e).Port = o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigIdRegisterLicense(object e)
        {
            return ((InstanceConfigurationTaskModel)e).IdRegisterLicense;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIdRegisterLicense(object e, object o)
        {
            ((EngineConnectionConfig)e).IdRegisterLicense = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUseSsl(object e, bool o)
        {
            ((EngineConnectionConfig)e).UseSSL = o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetValidateCertificate(object e, bool o)
        {
            ((EngineConnectionConfig)e).ValidateCertificate = o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUseProxy(object e, bool o)
        {
            ((EngineConnectionConfig)e).UseProxy = o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProxyHost(object e, object o)
        {
            ((EngineConnectionConfig)e).ProxyHost = (string)o;
        }

        /// <summary>
        /// Like SetPort, it receives a value already narrowed to the 0–65535 ushort range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProxyPort(object e, ushort o)
        {
            ((EngineConnectionConfig)e).ProxyPort = o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProxySsl(object e, bool o)
        {
            ((EngineConnectionConfig)e).ProxySSL = o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProxyUsername(object e, object o)
        {
            ((EngineConnectionConfig)e).ProxyUsername = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProxyPassword(object e, object o)
        {
            ((EngineConnectionConfig)e).ProxyPassword = (string)o;
        }

        /// <summary>
        /// The argument must be a MetaConfig; the Save call is all this helper does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveConfig(object e)
        {
            ((MetaConfig)e).Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool EqualsWithComparison(
       object e,
       object o,
       StringComparison x)
        {
            // The static string.Equals accepts nulls: two nulls compare equal, and one null
            // against a string is unequal. With x set to StringComparison.OrdinalIgnoreCase, "ABC"
            // matches "abc".
            return string.Equals((string)e, (string)o, x);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvalidateFileserverCache()
        {
            // This is a static call with no instance, so it acts on FileserverConfiguration's own
            // data rather than on any object the caller holds.
            FileserverConfiguration.InvalidateCachedData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFileserverConfig()
        {
            return FileserverConfiguration.GetConfig();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FileserverToTaskModel(
      object e,
      object o)
        {
            // e receives the call and o is its argument, and both must be FileserverConfiguration.
            // InstanceToTaskModel and ServerToTaskModel follow the same two-argument pattern for
            // their own types.
            return ((FileserverConfiguration)e).ToConfigurationTaskModel((FileserverConfiguration)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Guid ParseGuid(object e)
        {
            // Guid.Parse throws ArgumentNullException for null and FormatException for malformed
            // text. It accepts the usual forms, such as hyphenated or braced.
            return Guid.Parse((string)e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InstanceToTaskModel(
      object e,
      object o)
        {
            return ((InstanceConfiguration)e).ToConfigurationTaskModel((InstanceConfiguration)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OutlookToTaskModel()
        {
            // Unlike the other ToTaskModel helpers, this one takes no arguments and calls a static
            // method on OutlookSettingsModel.
            return OutlookSettingsModel.ToConfigurationTaskModel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToUpperInvariant(object e)
        {
            // The invariant culture makes the result independent of the current culture. A null e
            // throws NullReferenceException.
            return ((string)e).ToUpperInvariant();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadServerConfiguration(object e)
        {
            return ServerConfiguration.Load((string)e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ServerToTaskModel(
      object e,
      object o)
        {
            return ((ServerConfiguration)e).ToConfigurationTaskModel((ServerConfiguration)o);
        }

        /// <summary>
        /// Removes every entry from the given HttpHeaders, such as the collection returned by
        /// GetDefaultRequestHeaders, so that later AddHeader calls start from an empty set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearHeaders(object e)
        {
            ((HttpHeaders)e).Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInstanceName(object e)
        {
            return ((ClientHeaders)e).InstanceName;
        }

        /// <summary>
        /// HttpHeaders.Add validates the name and value and throws on invalid ones. Adding a name
        /// that already exists appends another value instead of replacing the first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddHeader(
       object e,
       object o,
       object x)
        {
            ((HttpHeaders)e).Add((string)o, (string)x);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInstanceId(object e)
        {
            return ((ClientHeaders)e).InstanceId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInstanceVersion(object e)
        {
            return ((ClientHeaders)e).InstanceVersion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInstanceModule(object e)
        {
            return ((ClientHeaders)e).InstanceModule;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUserAgent(object e)
        {
            return ((ClientHeaders)e).UserAgent;
        }

        /// <summary>
        /// Meant for a ProductInfoHeaderValue collection such as DefaultRequestHeaders.UserAgent.
        /// Clearing it first stops added user-agent values from piling up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearUserAgent(object e)
        {
            ((HttpHeaderValueCollection<ProductInfoHeaderValue>)e).Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHeadersIdRegisterLicense(object e)
        {
            return ((ClientHeaders)e).IdRegisterLicense;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetComputerId(object e)
        {
            return ((ClientHeaders)e).ComputerId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAuthToken(object e)
        {
            return ((ClientHeaders)e).AuthToken;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GenerateHeaderToken(object e)
        {
            // This is the parameterless overload. GenerateHeaderTokenFromBody picks the byte[]
            // overload.
            return ((ClientHeaders)e).GenerateHeaderToken();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHeadersToken(object e, object o)
        {
            ((ClientHeaders)e).HeadersToken = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHeadersToken(object e)
        {
            return ((ClientHeaders)e).HeadersToken;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTasks(object e)
        {
            return ((ClientHeaders)e).Tasks;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GenerateHeaderTokenFromBody(
      object e,
      object o)
        {
            // The body must already be a byte[]; a string passed as o fails the cast.
            return ((ClientHeaders)e).GenerateHeaderToken((byte[])o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool RemoveHeader(object e, object o)
        {
            // Returns false without throwing when no header of that name is present.
            return ((HttpHeaders)e).Remove((string)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static AsyncVoidMethodBuilder CreateAsyncVoidBuilder()
        {
            // AsyncVoidMethodBuilder.Create captures the current SynchronizationContext, if any,
            // and reports an operation start to it.
            return AsyncVoidMethodBuilder.Create();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetProgressPercentage(object e)
        {
            // HttpProgressEventArgs derives from ProgressChangedEventArgs, so upload progress
            // arguments can be passed here as well as to GetBytesTransferred.
            return ((ProgressChangedEventArgs)e).ProgressPercentage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat(
      object e,
      object o)
        {
            // string.Concat treats null as empty, so Concat(null, "x") gives "x".
            return string.Concat((string)e, (string)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetBytesTransferred(object e)
        {
            // BytesTransferred is the running total so far, not the size of the latest chunk.
            return ((HttpProgressEventArgs)e).BytesTransferred;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RaiseUploadingFileProgress(
       object e,
       object o,
       object x)
        {
            ((MetashieldHttpClient)e).OnUploadingFileProgress(o, (EventArgs)x);
        }

        /// <summary>
        /// A null handler passes the cast and then throws NullReferenceException. A combined
        /// delegate runs each target in invocation order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeHandler(
      object e,
      object o,
      object x)
        {
            ((EventHandler)e).Invoke(o, (EventArgs)x);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDefaultRequestHeaders(object e)
        {
            return ((HttpClient)e).DefaultRequestHeaders;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static HttpStatusCode GetStatusCode(object e)
        {
            return ((HttpResponseMessage)e).StatusCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSuccess(object e)
        {
            // True only for status codes 200–299: 204 counts as success, while 304 does not.
            return ((HttpResponseMessage)e).IsSuccessStatusCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetContent(object e)
        {
            return ((HttpResponseMessage)e).Content;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaseAddress(object e)
        {
            // BaseAddress is null when it was never set, and passing that null to GetHost then
            // throws NullReferenceException.
            return ((HttpClient)e).BaseAddress;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHost(object e)
        {
            return ((Uri)e).Host;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringsDiffer(object e, object o)
        {
            // The string inequality operator compares ordinally and case-sensitively: "a" and "A"
            // differ, while two nulls do not.
            return (string)e != (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandlerProxy(object e)
        {
            // Proxy is null when no proxy was assigned to the handler.
            return ((HttpClientHandler)e).Proxy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEqualsValue(object e, object o)
        {
            // Uses ordinal instance Equals. Unlike StringsEqual, a null e throws
            // NullReferenceException here.
            return ((string)e).Equals((string)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHostEntry(object e)
        {
            // Dns.GetHostEntry blocks until resolution finishes and throws SocketException when
            // the name cannot be resolved.
            return Dns.GetHostEntry((string)e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAddressList(object e)
        {
            return ((IPHostEntry)e).AddressList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object MapToIPv6(object e)
        {
            return ((IPAddress)e).MapToIPv6();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCertificateValidationCallback(object e)
        {
            // ServicePointManager's callback is static for the whole process, and assigning it
            // replaces any callback already there. Reading it with
            // GetCertificateValidationCallback and merging with CombineDelegates lets a caller add
            // a callback instead of replacing one.
            ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCertificateValidationCallback()
        {
            return ServicePointManager.ServerCertificateValidationCallback;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineDelegates(
      object e,
      object o)
        {
            // If e is null, the result is o; if both are null, the result is null. Two delegates
            // of different types throw ArgumentException.
            return Delegate.Combine((Delegate)e, (Delegate)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUpdateInstanceId(object e)
        {
            return ((UpdateData)e).InstanceId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringsEqual(object e, object o)
        {
            // The string equality operator compares ordinally and accepts nulls, so null == null
            // is true.
            return (string)e == (string)o;
        }
    }
}
