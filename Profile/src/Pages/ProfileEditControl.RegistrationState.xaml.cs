using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using RequestResponseModels.RequestResponseModels;
using EngineCommunication;
using MetashieldConfiguration;
using LenguageResources;

namespace Profile.Pages
{
    public partial class ProfileEditControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The list row's Index is used directly as a position in TemplatesRaw, so the two must
        /// stay aligned; with no row selected the cast yields null and the handler throws.
        /// </summary>
        private async void IconStockAdd_Click(object sender, RoutedEventArgs e)
        {
            //Se recoge el index del template a modificar
            int templateIndex = ((sender as FrameworkElement)?.DataContext as TemplateResponseModel).Index;

            //Se clona el objeto para poder modificarlo en la vista sin que cambie en el objeto original
            var templateResponseModel = TemplatesRaw[templateIndex].Clone() as TemplateResponseModel;

            //Se crea la instancia de la view que mostrara el popup
            Views.EditTemplate window = new Views.EditTemplate(templateResponseModel);

            //Se abren la vista y se espera el resultado de cerrarla
            if (window.ShowDialog() == true)
            {
                //Se elimina el objeto anterior y se mete el actualizado en su "index" determinado
                TemplatesRaw.RemoveAt(templateIndex);
                // RemoveAt then Insert at the same index swaps the template in place, so its
                // position stays the same and a collection-bound list sees the change; on cancel
                // the original stays untouched because only the clone was edited.
                TemplatesRaw.Insert(templateIndex, window.TemplateResponse);
            }
        }

        /// <summary>
        /// Metodo que se encarga de comprobar si ya esta registrada la maquina en el producto. Solo se consulta al servidor cuando
        /// la instancia tiene un identificador asignado.
        /// </summary>
        /// <returns>Verdadero si la instancia ya esta registrada en el producto</returns>
        private async Task<bool> UpdateVisualRegisterData()
        {
            MetashieldConstants constants = null;
            MetashieldHttpClient httpclient = null;
            try
            {
                // Connection settings must be loaded before the client is built, since the
                // constructor takes connectionString, proxy and validateCertificate.
                constants = new MetashieldConstants();//Costatnes con los heders para el envio del mensaje
                LoadConnectionString();
                httpclient = new MetashieldHttpClient(connectionString, constants.headers, proxy, validateCertificate);//Cliente http para el enviode mensajes a la app login
                // With no instance identifier, no request is sent and the machine counts as not
                // registered.
                if (string.IsNullOrEmpty(httpclient.RequestHeaders.InstanceId))
                    return false;//Sin identificador de instancia no esta registrada

                return await httpclient.isRegistered();
            }
            catch (Exception ex)
            {
                // Any failure while building the client or querying is traced and reported as not
                // registered rather than passed to the caller.
                System.Diagnostics.Trace.WriteLine(String.Format(LenguageResources.Language.App_login_error, ex.Message));
                return false;
            }
            finally
            {
                // The client is disposed on every path, including the early return and the error
                // path.
                if (httpclient != null)
                    httpclient.Dispose();
            }
        }

        /// <summary>
        /// Metodo que se encarga de guardar en la propeidades del control los datos del cliente http para la llamda al motor: la url
        /// del motor, el proxy (null si no se usa) y si se valida el certificado, tal como los guarda la configuracion de la instancia.
        /// </summary>
        private void LoadConnectionString()
        {
            connectionString = ConfigManager.Instance.EngineConnectionString;
            proxy = ConfigManager.Instance.EngineProxy;
            validateCertificate = ConfigManager.Instance.ValidateCertificate;
        }
    }
}
