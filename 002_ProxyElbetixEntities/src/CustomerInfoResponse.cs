/*
 * Models the reply of the client-information query: a wrapper holds one result object with the
 * client's name, birth date, address parts, id, result code and message, all as strings. The
 * result object does not derive from Entity, so it declares its own JSON ToString.
 */
namespace ProxyElbetix.Entities
{
    public class CustomerInfoResponse
    {
        public RespuestaWsCCObtieneInformacionCliente RespuestaWsCCObtieneInformacionCliente { get; set; }
    }

    public class RespuestaWsCCObtieneInformacionCliente
    {
        public string CodigoPostal { get; set; }
        public string Estado { get; set; }
        public string NumeroInterior { get; set; }
        public string MensajeResultado { get; set; }
        public string Colonia { get; set; }
        public string ApellidoPaterno { get; set; }
        public string NumeroExterior { get; set; }
        public string Calle { get; set; }
        public string FechaNacimiento { get; set; }
        public string Municipio { get; set; }
        public string Nombre { get; set; }
        public string Resultado { get; set; }
        public string ApellidoMaterno { get; set; }
        public string ID { get; set; }


        /// <summary>
        /// Uses Newtonsoft.Json defaults, so property names keep their declared casing and null
        /// properties appear as null in the output.
        /// </summary>
        public override string ToString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
