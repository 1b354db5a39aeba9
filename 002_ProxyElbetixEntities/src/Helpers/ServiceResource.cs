/*
 * Holds the backend web service addresses: one base URL taken from the application's configuration
 * and a set of fixed relative paths, one per operation. The base URL is looked up lazily through
 * WebConfigurationManager and kept in a static field, so once a value is found later reads return
 * the cached string. The path properties return literal strings and read no state, and none of the
 * properties has a setter, so callers cannot change any value at run time.
 */
using ProxyElbetix.Entities;
using System.Web.Configuration;

namespace ProxyElbetix.Entities.Helpers
{
    public static class ServiceResource
    {
        /// <summary>
        /// Key of the app setting holding the backend base URL; if configuration lacks this exact
        /// key, BaseURL returns null.
        /// </summary>
        const string SETTING_WS_BACKEND_BASE_URL = "WSBackendBaseURL";

        /// <summary>
        /// Cache for BaseURL; null means not yet read or not configured.
        /// </summary>
        static string _baseURL;

        public static string BaseURL
        {
            get
            {
                // A missing setting leaves the cache null, so each later read queries
                // configuration again until the key exists; once cached, the value stays for the
                // life of the static field.
                if (_baseURL == null)
                    _baseURL = WebConfigurationManager.AppSettings[SETTING_WS_BACKEND_BASE_URL];

                return _baseURL;
            }
        }

        /// <summary>
        /// The token path ends in a slash, unlike the operation paths below.
        /// </summary>
        public static string getToken
        {
            get { return "/Token/TokenService/"; }
        }
        /// <summary>
        /// Operation paths are fixed strings starting with "/", grouped by their first segment:
        /// /Autentificacion, /InformacionGeneralCliente, /TarjetaDebitoMeed, /CuentaProductivaMeed
        /// and /CuentaCorrienteMeed.
        /// </summary>
        public static string wsCCAutenticacionFaseUno
        {
            get { return "/Autentificacion/AutentificacionService/WsCCAutenticacionFaseUno"; }
        }
        public static string wsCCObtieneInformacionCliente
        {
            get { return "/Autentificacion/AutentificacionService/WsCCObtieneInformacionCliente"; }
        }
        public static string wsCCInformacionCliente
        {
            get { return "/InformacionGeneralCliente/InformacionGeneralClienteService/WsCCInformacionCliente"; }
        }
        public static string wsCCActivacionTarjeta
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCActivacionTarjeta"; }
        }
        public static string wsCCMotivoCancelacionTarjeta
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCMotivoCancelacionTarjeta"; }
        }
        public static string wsCCCancelacionTarjeta
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCCancelacionTarjeta"; }
        }
        public static string wsCCReposicionTarjeta
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCReposicionTarjeta"; }
        }
        public static string wsCCConsultaTrackingEnvioTarjeta
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCConsultaTrackingEnvioTarjeta"; }
        }
        public static string wsCCConsultaTrackingEnvioPIN
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCConsultaTrackingEnvioPIN"; }
        }
        public static string wsCCMotivoBloqueoDesbloqueoTarjeta
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCMotivoBloqueoDesbloqueoTarjeta"; }
        }
        public static string wsCCBloqueoTarjeta
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCBloqueoTarjeta"; }
        }
        public static string wsCCDesbloqueoTarjeta
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCDesbloqueoTarjeta"; }
        }
        public static string wsCCOrdenarNIP
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCOrdenarNIP"; }
        }
        public static string wsCCDeshabilitarNIP
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCDeshabilitarNIP"; }
        }
        public static string wsCCConsultaSaldoCuentaProductiva
        {
            get { return "/CuentaProductivaMeed/CuentaProductivaMeedService/WsCCConsultaSaldoCuentaProductiva"; }
        }

        /// <summary>
        /// Balance queries for the two account kinds sit in different service groups,
        /// CuentaProductivaMeed above and CuentaCorrienteMeed here.
        /// </summary>
        public static string wsCCConsultaSaldoCuentaEje
        {
            get { return "/CuentaCorrienteMeed/CuentaCorrienteMeedService/WsCCConsultaSaldoCuentaEje"; }
        }
        
        /// <summary>
        /// Transaction queries sit in the card service group, not with the account balance paths.
        /// </summary>
        public static string wsCCConsultaTransacciones
        {
            get { return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCConsultaTransacciones"; }
        }

        public static string wsCCObtenerPreguntasAutenticacion
        {
            get { return "/Autentificacion/AutentificacionService/WsCCObtenerPreguntasAutenticacion"; }
        }

        public static string wsCCValidaRespuestaPreguntaSecreta
        {
            get { return "/Autentificacion/AutentificacionService/WsCCValidaRespuestaPreguntaSecreta"; }
        }

        /// <summary>
        /// This name starts with a capital W, unlike its neighbours, so callers must use that exact
        /// casing.
        /// </summary>
        public static string WsCCObtieneInformacionProductosCliente 
        {
            get { return "/InformacionGeneralCliente/InformacionGeneralClienteService/WsCCObtieneInformacionProductosCliente"; }
        }

        public static string wsCCConsultaInformacionCuentaEje
        {
            get { return "/CuentaCorrienteMeed/CuentaCorrienteMeedService/WsCCConsultaInformacionCuentaEje"; }
        }

    }
}
