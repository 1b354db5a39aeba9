/*
 * Request Entity naming a client id and a card number, both unvalidated strings.
 */
using ProxyElbetix.Entities;
using System;

namespace ProxyElbetix.Entities
{
    public class CheckPINShipmentRequest : Entity
    {
        public String idCliente { get; set; }
        public String numeroDeTarjeta { get; set; }
    }

}
