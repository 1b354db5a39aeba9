/*
 * Request Entity holding two plain strings, an account number and a client id, with no checks.
 */
using ProxyElbetix.Entities;
using System;

namespace ProxyElbetix.Entities
{
    public class BalanceShaftAccountRequest: Entity
    {
        public String numeroCuentaCorriente { get; set; }
        public String idCliente { get; set; }
    }

}
