/*
 * Card-block request Entity: four strings give client id, card number, block or unblock reason id
 * and free-text comments, none validated here.
 */
using ProxyElbetix.Entities;
using System;

namespace ProxyElbetix.Entities
{
    public class BlockCardRequest : Entity
    {
        public String idCliente { get; set; }
        public String numeroDeTarjeta { get; set; }
        public String idMotivoBloqueoDesbloqueoTarjeta { get; set; }
        public String comentarios { get; set; }
    }
}
