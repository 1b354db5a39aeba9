/*
 * Models the reply listing a client's products: a wrapper holds the result object, which carries
 * the result code and message plus a Productos holder whose list holds the product entries. Each
 * ProductosCollection entry describes an account, a card and a credit line together, with a
 * status, block reason and block date for each, all as strings. The entry type also has a
 * constructor that fills fixed sample data.
 */
using System.Collections.Generic;
using MqUtilsNET;

namespace ProxyElbetix.Entities
{
    public class CustomerInfoProductsResponse
    {
        public RespuestaWsCCObtieneInformacionProductosCliente RespuestaWsCCObtieneInformacionProductosCliente { get; set; }
    }

    public class ProductosCollection
    {
        public string EstatusCuenta { get; set; }
        public string IdProducto { get; set; }
        public string MotivoBloqueoCuenta { get; set; }
        public string NumeroTarjeta { get; set; }
        public string NumeroCuenta { get; set; }
        public string MotivoBloqueoLineaCredito { get; set; }
        public string FechaBloqueoTarjeta { get; set; }
        public string MotivoBloqueoTarjeta { get; set; }
        public string IdCliente { get; set; }
        public string NumeroLineaCredito { get; set; }
        public string FechaBloqueoLineaCredito { get; set; }
        public string EstatusTarjeta { get; set; }
        public string DescripcionProducto { get; set; }
        public string FechaBloqueoCuenta { get; set; }
        public string EstatusLineaCredito { get; set; }

        /// <summary>
        /// Fills each field with fixed sample values whatever the flag holds, giving a populated
        /// product without any reply; the credit-line and account block fields are set to empty
        /// strings, not null.
        /// </summary>
        public ProductosCollection(bool simulation)
        {
            EstatusCuenta = "Activa";
            IdProducto = "35";
            MotivoBloqueoCuenta = "";
            NumeroTarjeta = "7589465636987850";
            NumeroCuenta = "6549824";
            MotivoBloqueoLineaCredito = "";
            FechaBloqueoTarjeta = "10/11/2019";
            MotivoBloqueoTarjeta = "Extravio";
            IdCliente = "2423423";
            NumeroLineaCredito = "4353462362";
            FechaBloqueoLineaCredito = "";
            EstatusTarjeta = "Bloqueada";
            DescripcionProducto = "Cuenta Basica Entidad Demo";
            FechaBloqueoCuenta = "";
            EstatusLineaCredito = "";
        }

        /// <summary>
        /// C# drops the implicit parameterless constructor once another is declared, so this one
        /// restores it; an entry created through it starts with every field null instead of the
        /// sample values.
        /// </summary>
        public ProductosCollection()
        {

        }
    }

    public class Productos
    {
        public List<ProductosCollection> ProductosCollection { get; set; }
    }

    public class RespuestaWsCCObtieneInformacionProductosCliente
    {
        public string MensajeResultado { get; set; }
        public Productos Productos { get; set; }
        public string Resultado { get; set; }
    }

}
