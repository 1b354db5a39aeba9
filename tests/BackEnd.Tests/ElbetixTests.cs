/*
 * Checks the token callers, session validation, the UDI rate reader and the request and response
 * entities. The service tests start StubServer on loopback port 18093 and close it when their
 * using block ends. They share the xUnit collection Stub, so they do not run in parallel with each
 * other and compete for the port. Several of them also set the static SessionResources.Token
 * before asserting on it. The entity tests need no server and pin down validation messages,
 * request preparation and culture-dependent formatting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading;
using CallerElbetixService;
using DravaLio;
using Newtonsoft.Json;
using ProxyElbetix.Entities;
using ProxyElbetix.Entities.Helpers;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Starts StubServer on the loopback port that the tests' App.config names.
    /// </summary>
    internal static class Stub
    {
        /// <summary>
        /// This Url must agree with the port passed in Start. BaseUrlComesFromItsSetting checks
        /// that ServiceResource.BaseURL equals it.
        /// </summary>
        public const string Url = "http://127.0.0.1:18093";
        /// <summary>
        /// Each entry has the name:password form that --user expects, split by StubServer at the
        /// first colon. Starting the stub with no users makes every login fail.
        /// </summary>
        public static readonly string[] ExampleUsers = { "exampleuser:<password>", "sampleuser:<password>", "census-backend:census-backend-secret" };

        public static StubServer.StubServer Start(params string[] users)
        {
            // The rate 7.25 is the value UdiRateIsReadFromTheSoapReply expects back.
            var args = new List<string> { "--port", "18093", "--udi-rate", "7.25", "--google-user", "ana@example.com" };
            foreach (var user in users)
            {
                args.Add("--user");
                args.Add(user);
            }
            return StubServer.StubServer.Start(args.ToArray());
        }
    }

    [Collection("Stub")]
    public class ElbetixServiceTests
    {
        private static ResponseToken Parse(string reply)
        {
            return JsonConvert.DeserializeObject<ResponseToken>(reply);
        }

        [Fact]
        public void EachOfTheFourCallsGetsAToken()
        {
            using (Stub.Start(Stub.ExampleUsers))
            {
                var caller = new CallerJson();
                string post = "";
                // Only GetPOSTResponse returns its reply through a ref argument. The other three
                // return the body directly, or, for RestSharp, a response whose Content holds it.
                caller.GetPOSTResponse(ref post, "X-Test", "1");
                foreach (var reply in new[] { post, caller.GetResponseByWebClient(), caller.GetResponseByFactory(), caller.GetResponseRESTSharp().Content })
                {
                    Assert.Equal(0, Parse(reply).status);
                    // The stub issues tokens as a Guid formatted with N, which is 32 hex digits
                    // without dashes.
                    Assert.Equal(32, Parse(reply).token.Length);
                }
            }
        }

        [Fact]
        public void UnknownCredentialsGetNoTokenAndKeepTheOldOne()
        {
            using (Stub.Start())
            {
                // With no users registered, the stub replies with status 1 and an error but no
                // token.
                Assert.Equal(1, Parse(new CallerJson().GetResponseByFactory()).status);
                SessionResources.Token = "old";
                // Expired forces a new request, yet a refused login returns false and leaves the
                // stored token as it was.
                Assert.False(new RESTServiceCaller().ValidateSession(SessionStatus.Expired));
                Assert.Equal("old", SessionResources.Token);
            }
        }

        [Fact]
        public void ValidateSessionAsksForATokenWhenExpiredOrMissing()
        {
            using (Stub.Start(Stub.ExampleUsers))
            {
                var caller = new RESTServiceCaller();
                // Stored with no token behaves like Expired, and a token is fetched. A second
                // Stored call keeps that token, while Expired replaces it with a different one.
                SessionResources.Token = null;
                Assert.True(caller.ValidateSession(SessionStatus.Stored));
                string first = SessionResources.Token;
                Assert.NotNull(first);
                Assert.True(caller.ValidateSession(SessionStatus.Stored));
                Assert.Equal(first, SessionResources.Token);
                Assert.True(caller.ValidateSession(SessionStatus.Expired));
                Assert.NotEqual(first, SessionResources.Token);
            }
        }

        [Fact]
        public void GetPostResponseDeserializesOnlyAnOkReply()
        {
            using (Stub.Start(Stub.ExampleUsers))
            {
                var caller = new RESTServiceCaller();
                // The token path gives an OK reply, which is deserialized. The stub has no route
                // for wsCCConsultaTransacciones and answers 404, so the generic overload gives
                // null and the string overload an empty string.
                var response = caller.GetPostResponse<TokenCredentials, ResponseToken>(ServiceResource.BaseURL, ServiceResource.getToken, SessionResources.Credentials, true);
                Assert.Equal(0, response.status);
                Assert.Null(caller.GetPostResponse<TokenCredentials, ResponseToken>(ServiceResource.BaseURL, ServiceResource.wsCCConsultaTransacciones, SessionResources.Credentials, true));
                Assert.Equal("", caller.GetPostResponse(ServiceResource.BaseURL, ServiceResource.wsCCConsultaTransacciones, SessionResources.Credentials, true));
            }
        }

        [Fact]
        public void WithoutAServerOnlyGetPostResponseThrows()
        {
            // No stub is started here, so the port is closed. GetPOSTResponse throws WebException
            // before it writes post. The other callers give an empty string or a response with
            // status code 0, and ValidateSession reports false.
            var caller = new CallerJson();
            string post = "unchanged";
            try
            {
                caller.GetPOSTResponse(ref post, null, null);
                Assert.Fail("no WebException");
            }
            catch (WebException)
            {
            }
            Assert.Equal("unchanged", post);
            Assert.Equal("", caller.GetResponseByWebClient());
            Assert.Equal("", caller.GetResponseByFactory());
            Assert.Equal(0, (int)caller.GetResponseRESTSharp().StatusCode);
            SessionResources.Token = null;
            Assert.False(new RESTServiceCaller().ValidateSession(SessionStatus.Stored));
        }

        [Fact]
        public void UdiRateIsReadFromTheSoapReply()
        {
            using (Stub.Start())
            {
                // An unknown path gets a 404 text reply, and the reader returns NaN instead of
                // throwing.
                Assert.Equal(7.25, new RendaLio().GetUDIsConvRate(Stub.Url + "/UDIs"));
                Assert.True(double.IsNaN(new RendaLio().GetUDIsConvRate(Stub.Url + "/missing")));
                var culture = Thread.CurrentThread.CurrentCulture;
                // German culture writes 7.25 as 7,25. The rate must still read as 7.25, so the
                // reply is parsed independently of the thread's culture. The finally restores the
                // culture for the tests that follow.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    Assert.Equal(7.25, new RendaLio().GetUDIsConvRate(Stub.Url + "/UDIs"));
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            }
        }
    }

    public class ElbetixEntityTests
    {
        private static TransacctionsRequest Valid()
        {
            // Every field is set so that ValidateRequest passes. The tests below change one or two
            // fields at a time.
            return new TransacctionsRequest
            {
                idCliente = "1", numeroCuenta = "2", tipoMovimiento = "1", estatusTransaccion = "3", transaccion = "2",
                montoMinimo = "0", montoMaximo = "10", fechaMinima = "2019-11-01", fechaMaxima = "2019-11-30"
            };
        }

        [Fact]
        public void BaseUrlComesFromItsSetting()
        {
            Assert.Equal(Stub.Url, ServiceResource.BaseURL);
        }

        [Fact]
        public void TransactionRequestCollectsEveryError()
        {
            Assert.True(Valid().ValidateRequest().IsOk);
            // All fields except the amounts are missing, giving 7 messages. Each message starts
            // with a newline, so the number of pieces after Split minus one is the message count.
            var empty = new TransacctionsRequest { montoMinimo = "0", montoMaximo = "0" }.ValidateRequest();
            Assert.False(empty.IsOk);
            Assert.Equal(7, empty.Messages.Split('\n').Length - 1);
            var outOfRange = Valid();
            outOfRange.montoMinimo = "-1";
            // A minimum below zero and a maximum above 9999999999999.99 each add their own
            // message.
            outOfRange.montoMaximo = "10000000000000";
            var messages = outOfRange.ValidateRequest().Messages;
            Assert.Contains("mayores a 9999999999999.99", messages);
            Assert.Contains("menores a cero", messages);
            Assert.Contains("deben ser numéricos", new TransacctionsRequest().ValidateRequest().Messages);
            var notNumbers = Valid();
            notNumbers.montoMinimo = "";
            notNumbers.montoMaximo = "diez";
            // The other fields are valid, so the whole text is the one numeric message. No range
            // message is added for amounts that do not parse.
            Assert.Equal(Environment.NewLine + "Favor de revisar los montos, estos deben ser numéricos", notNumbers.ValidateRequest().Messages);
        }

        [Fact]
        public void OtherRequestsCheckTheirOwnFields()
        {
            // A day.month.year date with single digits passes, while the ISO form fails.
            Assert.True(new AuthPhaseOneRequest { fechaNacimiento = "5.3.1987" }.ValidateRequest().IsOk);
            Assert.False(new AuthPhaseOneRequest { fechaNacimiento = "1987-03-05" }.ValidateRequest().IsOk);
            Assert.Equal(3, new CancellRepositionCardRequest().ValidateRequest().Messages.Split('\n').Length - 1);
            var lost = new ReportLostCardRequest { numeroDeCuenta = "2" };
            Assert.Equal(1, lost.ValidateRequest().Messages.Split('\n').Length - 1);
            // Built from the lost-card request, CancellationCardRequest reports two messages where
            // that request reported one.
            Assert.Equal(2, new CancellationCardRequest(lost).ValidateRequest().Messages.Split('\n').Length - 1);
            // An empty string is rejected with ArgumentNullException, not ArgumentException.
            Assert.Throws<ArgumentNullException>(() => new ValidationResult().WithErrors(""));
        }

        [Fact]
        public void PrepareRequestMapsCodesAndDates()
        {
            var request = Valid();
            request.PrepareRequest();
            // Codes 1, 3 and 2 become T, P and N, and the dashes in the dates become slashes. The
            // account number stays because no debit card is set.
            Assert.Equal(new[] { "T", "P", "N", "2019/11/01", "2019/11/30", "2" },
                new[] { request.tipoMovimiento, request.estatusTransaccion, request.transaccion, request.fechaMinima, request.fechaMaxima, request.numeroCuenta });
            request = Valid();
            request.numeroTarjetaDebito = "7589";
            request.tipoMovimiento = "X";
            request.PrepareRequest();
            // A debit card number clears the account number, and the unknown movement code X is
            // left as it is.
            Assert.Equal("", request.numeroCuenta);
            Assert.Equal("X", request.tipoMovimiento);
        }

        [Fact]
        public void AccountAndTransactionsAreFormatted()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // Invariant culture fixes the culture-dependent output: 2019-11-30 becomes 11/30/2019,
            // and 1234.5 becomes ¤1,234.50 with the generic currency sign. Fecha comes out day
            // first, so its format does not follow the culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var account = new RespuestaWsCCConsultaInformacionCuentaEje { FechaPagoIntereses = "2019-11-30", FechaNacimientoBeneficiario = "" };
                account.PrepareResponse();
                Assert.Equal("11/30/2019", account.FechaPagoIntereses);
                // An empty date stays empty rather than failing to parse.
                Assert.Equal("", account.FechaNacimientoBeneficiario);
                var transactions = new Transacciones { TransaccionesCollection = new List<TransaccionesCollection> { new TransaccionesCollection { Monto = "1234.5", Fecha = "2019-11-30 13:05" } } };
                transactions.PrepareResponse();
                Assert.Equal("¤1,234.50", transactions.TransaccionesCollection[0].Monto);
                Assert.Equal("30/11/2019 13:05:00", transactions.TransaccionesCollection[0].Fecha);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CustomerNameAndAddressWithStateName()
        {
            var states = new StateOrProvidence();
            var customer = new RespuestaWsCCInformacionCliente
            {
                Nombre = "Ana", ApellidoPaterno = "Lopez", ApellidoMaterno = "Ruiz", CalleDomicilio = "Juarez",
                NumeroExteriorDomicilio = "10", EstadoDomicilio = states.GetNameById(9)
            };
            Assert.Equal("Ana Lopez Ruiz", customer.GetFullName());
            // Unset parts keep their place. The missing interior number and the empty field after
            // it still show with their separators before the state name.
            Assert.Equal("Juarez, No. Ext: 10, No. Int: , , Ciudad de México", customer.DomicilioCompleto);
            Assert.Equal("Chihuahua", states.GetNameById(8));
            // Id 33 has no state and gives an empty string, not an exception.
            Assert.Equal("", states.GetNameById(33));
        }
    }
}
