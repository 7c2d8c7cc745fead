/*
 * Reacts to an engine response by checking a header flag. When the flag is set, it builds a second
 * client from this client's address, headers, proxy and certificate setting, and uses it to fetch
 * a pending task. A task with a new instance configuration is validated, and the instance is
 * unregistered in the engine; only then are the new engine connection and instance settings
 * stored. A task with file bytes and a file name writes the bytes to a uniquely named temp file
 * and records it as this instance's pending update. Each branch reports its outcome through the
 * task's notification id.
 */
using Newtonsoft.Json;
using RequestResponseModels.ConsoleModels;
using RequestResponseModels.RequestResponseModels;
using EngineCommunication.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Win32;
using RequestResponseModels.EngineModels;
using EngineCommunication.ResponseMessages;
using MetashieldConfiguration;

namespace EngineCommunication
{
    /// <summary>
    /// Client to use from Metashield engine
    /// </summary>
    internal partial class MetashieldHttpClient : IDisposable
    {
        /// <summary>
        /// Writes the engine connection of a new configuration to the stored configuration. A
        /// configuration from a task keeps the stored proxy values, as in
        /// SaveInstanceSpecificConfiguration.
        /// </summary>
        private static void WriteEngineConfigurationValuesToRegistry(InstanceConfigurationTaskModel configuration, bool isConfigurationFromTask)
        {
            // The shared configuration object is changed in place and persisted by the Save call
            // at the end. Host, port, license id, SSL and certificate validation are overwritten
            // on every call.
            EngineConnectionConfig connection = MetaConfig.Instance.CommonProperties.EngineConnection;
            connection.Host = configuration.HostEngine;
            connection.Port = ToUInt16(configuration.PortEngine);
            connection.IdRegisterLicense = configuration.IdRegisterLicense;
            connection.UseSSL = configuration.ForceSSL;
            // Validation is the inverse of IgnoreSSLErrors, so a configuration that ignores SSL
            // errors turns certificate checks off.
            connection.ValidateCertificate = !configuration.IgnoreSSLErrors;
            // Proxy fields are copied only when isConfigurationFromTask is false. AnalyzeMessage
            // passes true, so a configuration received in a task leaves the stored proxy
            // unchanged.
            if (!isConfigurationFromTask)
            {
                connection.UseProxy = configuration.UseProxy;
                connection.ProxyHost = configuration.ProxyHost;
                connection.ProxyPort = ToUInt16(configuration.ProxyPort);
                connection.ProxySSL = configuration.ProxySSL;
                connection.ProxyUsername = configuration.ProxyUsername;
                connection.ProxyPassword = configuration.ProxyPassword;
            }
            MetaConfig.Instance.Save();
        }

        /// <summary>
        /// A new configuration is usable when it names an engine host and a valid port.
        /// </summary>
        private Task<bool> ValidateConfigurationModels(InstanceConfigurationTaskModel configuration)
        {
            // Returns an already completed task. The port must parse as an unsigned 16-bit value:
            // "8443" passes, while "70000" or an empty string fails.
            return Task.FromResult(configuration != null && !string.IsNullOrEmpty(configuration.HostEngine) && ushort.TryParse(configuration.PortEngine, out _));
        }

        /// <summary>
        /// Analyze message.
        /// </summary>
        public async Task AnalyzeMessage(HttpResponseMessage response)
        {
            LastStatusCode = response.StatusCode;

            IEnumerable<string> values;

            // The block below runs only if the header exists, its first value parses as a boolean,
            // and that boolean is true. For example, "True" enters the block, while "false" or
            // "yes" skip it.
            bool safe = true;

            if (response != null && response.Headers.TryGetValues(DefaultValues.SafeResponseHeader, out values) && bool.TryParse(values.First(), out safe) && safe)
            {
                // The helper client mirrors this client's base address, headers, proxy and
                // certificate validation, so the follow-up calls reach the same engine the same
                // way.
                MetashieldHttpClient auxClient = new MetashieldHttpClient(this.BaseAddress, this.RequestHeaders, (WebProxy)this.ClientHandler.Proxy, this.validateCertificate);

                // Waits synchronously for the pending task. A null result means there is nothing
                // to do except dispose the helper client.
                CommunicationTaskModel task = auxClient.GetNotificacion().Result;

                if (task != null)
                {
                    try
                    {
                        if (task.InstanceConfigurationModel != null)
                        {
                            SetNotificationModel notificationInfo = new SetNotificationModel();
                            // Success starts as false, so every path that does not reach the
                            // success assignment below reports failure. This includes an
                            // InstanceId that is missing or is not a GUID.
                            notificationInfo.Success = false;
                            notificationInfo.IdNotification = task.NotificationId;

                            if (!String.IsNullOrEmpty(this.RequestHeaders.InstanceId) && Guid.TryParse(this.RequestHeaders.InstanceId, out Guid instanceIdGuid))
                            {
                                var newInstanceConfiguration = task.InstanceConfigurationModel;
                                // Runs as the continuation of validation. Only a valid
                                // configuration leads to unregistering the target instance in the
                                // engine, and only a 204 NoContent reply lets the new settings be
                                // stored, with the stored proxy values kept.
                                void saveConfigurationAndValidate(Task<bool> tc)
                                {
                                    if (tc.Result)
                                    {
                                        var unregister = auxClient.UnregisterInstanceOnlyInEngine(task.TargetId.ToString()).Result;
                                        if (unregister.StatusCode == HttpStatusCode.NoContent)
                                        {
                                            WriteEngineConfigurationValuesToRegistry(newInstanceConfiguration, true);
                                            SaveInstanceSpecificConfiguration(newInstanceConfiguration, this.RequestHeaders.InstanceId, true);

                                            notificationInfo.Success = true;
                                        }
                                        else
                                        {
                                            notificationInfo.Message = MessageConstants.NewInstanceResponseError;
                                        }
                                    }
                                    else
                                    {
                                        notificationInfo.Message = MessageConstants.ErrorProcessingNewInstanceConfiguration;
                                    }
                                }

                                if (this.RequestHeaders != null)
                                {
                                    try
                                    {
                                        //update instance Configuration
                                        await this.ValidateConfigurationModels(newInstanceConfiguration).ContinueWith(tc => saveConfigurationAndValidate(tc));
                                    }
                                    catch (Exception ex)
                                    {
                                        notificationInfo.Success = false;
                                        notificationInfo.Message = ex.Message;
                                    }
                                }
                            }

                            // Exactly one notification is sent for the configuration branch,
                            // whatever the outcome. If sending it throws, the outer catch only
                            // writes a trace line.
                            await auxClient.SetNotificationToDone(notificationInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(String.Format("An error occurred while updating the configuration of the Metashield Engine, for more information check the notification manager. {0}", ex.Message));
                    }

                    // This branch does not depend on the configuration branch. A task carrying
                    // both parts sends two notifications with the same NotificationId. It needs
                    // non-empty bytes and a file name in Message.
                    if (task.ConfigurationMessageModel != null && task.ConfigurationMessageModel.Length > 0 && !String.IsNullOrEmpty(task.Message))
                    {
                        SetNotificationModel responseInfo = new SetNotificationModel();
                        responseInfo.IdNotification = task.NotificationId;

                        try
                        {
                            // Inserts a GUID between the name and the extension. For example,
                            // "update.zip" becomes "update", then the GUID, then ".zip", so
                            // repeated transfers never overwrite each other in the temp folder.
                            string fileName = Path.GetFileNameWithoutExtension(task.Message) + Guid.NewGuid().ToString(DefaultValues.UniqueFileNameGuidFormat) + Path.GetExtension(task.Message);
                            var filePath = Path.Combine(Path.GetTempPath(), fileName);

                            File.WriteAllBytes(filePath, task.ConfigurationMessageModel);

                            // The key path is the prefix, the upper-cased instance id and the
                            // suffix under LocalMachine. The value read from it is the root path
                            // handed to UpdateModel.GetConfig.
                            var registryRootPath = RegistryHelper.GetRegistryValue(DefaultValues.InstanceRegistryKeyPrefix + this.RequestHeaders.InstanceId.ToUpper() + DefaultValues.InstanceRegistryKeySuffix, DefaultValues.UpdateIndexValueName, RegistryHive.LocalMachine, RegistryView.Default).ToString();

                            UpdateData updateData = new UpdateData();
                            updateData.UpdateFilePath = filePath;
                            updateData.Date = DateTime.Now.ToString();
                            updateData.InstanceId = this.RequestHeaders.InstanceId;

                            UpdateData updateNode = updateData;

                            // ToList takes a snapshot so entries can be removed from Updates
                            // during the loop. Every earlier entry for this instance is dropped,
                            // leaving only the one added next.
                            foreach (var node in UpdateModel.GetConfig(registryRootPath).Updates.Where(x => x.InstanceId == this.RequestHeaders.InstanceId).ToList())
                            {
                                UpdateModel.GetConfig(registryRootPath).Updates.Remove(node);
                            }

                            UpdateModel.GetConfig(registryRootPath).Updates.Add(updateNode);

                            // Persists the edited update list. An exception anywhere in this block
                            // marks the notification as failed, uses the exception text as its
                            // message, and writes a trace line.
                            UpdateModel.Save();

                            responseInfo.Success = true;
                        }
                        catch (Exception ex)
                        {
                            responseInfo.Success = false;
                            responseInfo.Message = ex.Message;
                            string message = String.Format(MessageConstants.ExceptionMsgProcessTransfer, ex.Message);
                            Trace.WriteLine(message);
                        }

                        await auxClient.SetNotificationToDone(responseInfo);
                    }
                }

                // The helper client is released once the task, if any, has been handled.
                auxClient.Dispose();
            }
        }
    }
}
