/*
 * Sends a template to the engine to be saved, or deletes it by Id, and returns true only when the
 * engine answers OK. Both methods follow the same pattern: each call builds its own client from
 * the control's connectionString, proxy and validateCertificate. On an Unauthorized reply they
 * show a localized message, and on any other non-OK status they show the response message.
 * Unauthorized or PaymentRequired replies then also call UpdateVisualRegisterData, and exceptions
 * are logged and shown as a connection error.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using EngineCommunication;
using RequestResponseModels.RequestResponseModels;
using MetashieldConfiguration;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.ServiceProcess;
using System.Management;
using System.Net;
using LenguageResources;
namespace Profile.Pages
{
    public partial class ProfileEditControl : UserControl, INotifyPropertyChanged
    {
        private async Task<bool> SaveServerData(TemplateResponseModel template){

            try{
                MetashieldConstants constants = new MetashieldConstants();
                // The using block disposes the client on every exit, including the early return
                // true.
                using (MetashieldHttpClient engineClient = new MetashieldHttpClient(connectionString,constants.headers,proxy,validateCertificate)){
                    var result = await engineClient.SetTemplateResponseModel(template);
                    if (result.StatusCode == HttpStatusCode.OK){
                        return true;
                    }
                    if(result.StatusCode == HttpStatusCode.Unauthorized) {
                        System.Windows.Forms.MessageBox.Show(LenguageResources.Language.Error_Unauthorized);
                    }
                    else{
                        System.Windows.Forms.MessageBox.Show(result.ResponseMessage.ToString());
                    }
                    // A PaymentRequired reply has already shown the raw response message in the
                    // else branch above, so it gets that message and then the refresh.
                    if (result.StatusCode == HttpStatusCode.Unauthorized || result.StatusCode == HttpStatusCode.PaymentRequired){
                        await UpdateVisualRegisterData();
                    }
                    return false;
                }
            }catch(Exception ex){
                // The catch also covers failures in client construction and in
                // UpdateVisualRegisterData, so any of those also ends with false.
                TraceLog.Instance.TraceError(String.Format(LenguageResources.Language.Error_connection_engine,ex.Message));
                System.Windows.Forms.MessageBox.Show(LenguageResources.Language.Error_connection_engine,LenguageResources.Language.Connection_error,System.Windows.Forms.MessageBoxButtons.OK);
                return false;
            }
        }
        private async Task<bool> RemoveServerData(TemplateResponseModel template){

            try{
                MetashieldConstants constants = new MetashieldConstants();
                using (MetashieldHttpClient engineClient = new MetashieldHttpClient(connectionString,constants.headers,proxy,validateCertificate)){
                    // Only the template's Id is sent, so the other fields of the model play no
                    // part in the delete.
                    var result = await engineClient.RemoveTemplate(template.Id);
                    if (result.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    if (result.StatusCode == HttpStatusCode.Unauthorized){
                        System.Windows.Forms.MessageBox.Show(LenguageResources.Language.Error_Unauthorized);
                    }
                    else{
                        System.Windows.Forms.MessageBox.Show(result.ResponseMessage.ToString());
                    }
                    // The same two statuses as in the save path trigger the refresh, after the
                    // message box has been closed.
                    if (result.StatusCode == HttpStatusCode.Unauthorized || result.StatusCode == HttpStatusCode.PaymentRequired){
                        await UpdateVisualRegisterData();
                    }
                    return false;
                }
            }catch(Exception ex){
                TraceLog.Instance.TraceError(String.Format(LenguageResources.Language.Error_connection_engine,ex.Message));
                System.Windows.Forms.MessageBox.Show(LenguageResources.Language.Error_connection_engine,LenguageResources.Language.Connection_error,System.Windows.Forms.MessageBoxButtons.OK);
                return false;
            }
        }
    }
}
