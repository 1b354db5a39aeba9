/*
 * Models the transaction-query reply: a result object carries the code, message and a
 * Transacciones holder whose list has one string-only entry per movement. Transacciones rewrites
 * its entries in place for display, turning each amount into current-culture currency text and
 * each date into day-first text with time; PrepareResponseMockUp does the same to one fixed sample
 * entry.
 */
using MqUtilsNET;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ProxyElbetix.Entities
{
    public class TransactionsResponse : Entity
    {
        public RespuestaWsCCConsultaTransacciones RespuestaWsCCConsultaTransacciones { get; set; }
    }

    public class TransaccionesCollection
    {
        public string EstatusMovimiento { get; set; }
        public string Fecha { get; set; }
        public string TipoCuenta { get; set; }
        public string Monto { get; set; }
        public string Descripcion { get; set; }
        public string TipoMovimiento { get; set; }
    }

    public class Transacciones
    {
        public List<TransaccionesCollection> TransaccionesCollection { get; set; }

        /// <summary>
        /// Needs a non-null list, since foreach on null throws. A null amount becomes 0 and a null
        /// date DateTime.MinValue; for example "1500.5" becomes "$1,500.50" under en-US. Run it
        /// once, as Convert.ToDecimal cannot read that currency text back.
        /// </summary>
        public void PrepareResponse()
        {
            foreach (var transacction in this.TransaccionesCollection)
            {
                transacction.Monto = Convert.ToDecimal(transacction.Monto).ToString("C2", CultureInfo.CurrentCulture);
                transacction.Fecha = Convert.ToDateTime(transacction.Fecha).ToString("dd/MM/yyyy HH:mm:ss");

            }
        }

        /// <summary>
        /// Replaces any current list with a single sample entry, then formats it: amount
        /// 100000025000 becomes "$100,000,025,000.00" under en-US, and DateTime.MinValue gains a
        /// midnight time part.
        /// </summary>
        public void PrepareResponseMockUp()
        {
            this.TransaccionesCollection = new List<TransaccionesCollection>();
            this.TransaccionesCollection.Add(new TransaccionesCollection
            {
                Descripcion = "test",

                EstatusMovimiento = "Cobro",
                Fecha = DateTime.MinValue.ToShortDateString(),
                Monto = "100000025000",
                TipoCuenta = "XX",
                TipoMovimiento = "XX"
            });
            foreach (var transacction in this.TransaccionesCollection)
            {
                transacction.Monto = Convert.ToDecimal(transacction.Monto).ToString("C2", CultureInfo.CurrentCulture);
                transacction.Fecha = Convert.ToDateTime(transacction.Fecha).ToString("dd/MM/yyyy HH:mm:ss");

            }
        }


    }

    public class RespuestaWsCCConsultaTransacciones
    {
        public string MensajeResultado { get; set; }
        public Transacciones Transacciones { get; set; }
        public string Resultado { get; set; }
    }
}
