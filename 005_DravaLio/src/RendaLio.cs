using System;
using System.Globalization;
using System.Net;
using System.Xml;
using System.IO;
using MqUtilsNET;


namespace DravaLio
{
    public class RendaLio
    {
        /// <summary>
        /// Never throws: any failure in building, sending or reading is logged and the method
        /// returns NaN, which no answered rate is.
        /// </summary>
        public double GetUDIsConvRate(string sServiceBaseURL)
        {
            double result = double.NaN;

            // Sent as an empty SOAPAction header; the service is expected to route by the body
            // element alone.
            string sMethodName = "";
            try
            {
                #region invokeWebservice

                XmlDocument soapEnvelopeXml = CreateSoapEnvelope();
                // The envelope is built and parsed before any request is opened, so malformed XML
                // fails without network traffic.
                HttpWebRequest webRequest = CreateWebRequest(sServiceBaseURL, sMethodName);
                InsertSoapEnvelopeIntoWebRequest(soapEnvelopeXml, webRequest);

                using (WebResponse webResponse = webRequest.GetResponse())
                {
                    MqEventLog.LogInformation("Response Headers:" + webResponse.Headers, MqEventLog.EventLogLevel.Verbose); 

                    Stream objResponse = webResponse.GetResponseStream();

                    result = GetRateFromResponse(objResponse);
                }

                #endregion

            }
            catch (Exception exception)
            {
                MqEventLog.LogError(MqException.Wrap(exception));
            }


            return result;
        }


        /// <summary>
        /// Maneja todo lo referente con trabajar con el servicio web
        /// </summary>
        /// <param name="url"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private static HttpWebRequest CreateWebRequest(string url, string action)
        {

            var webRequest = (HttpWebRequest)WebRequest.Create(url);

            webRequest.Headers.Add("SOAPAction", action);
            webRequest.ContentType = "text/xml;charset=\"utf-8\"";
            webRequest.Accept = "text/xml";
            webRequest.Method = "POST";

            return webRequest;

        }

        private static XmlDocument CreateSoapEnvelope()
        {
            string sEnvelopeBase = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";

            sEnvelopeBase += "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:aion=\"http://aiontech.com.mx/\">";
            sEnvelopeBase += "<soapenv:Header/>";
            sEnvelopeBase += "<soapenv:Body>";


            #region Datos
            // The request carries no parameters; the operation element is left empty.
            sEnvelopeBase += "<aion:obtValorMoneda>";
            #endregion
            sEnvelopeBase += "</aion:obtValorMoneda>";


            sEnvelopeBase += "</soapenv:Body>";
            sEnvelopeBase += "</soapenv:Envelope>";


            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(sEnvelopeBase);

           

            return xmlDocument;
        }

        private static void InsertSoapEnvelopeIntoWebRequest(XmlDocument soapEnvelopeXml, HttpWebRequest webRequest)
        {
            // Disposing the stream completes the request body before GetResponse is called.
            using (Stream stream = webRequest.GetRequestStream())
            {
                soapEnvelopeXml.Save(stream);
            }
        }

        private static double GetRateFromResponse(Stream sXMLResponse)
        {
           
            #region sXMLResponse

            // The reader is not disposed; the caller disposes the response, which releases the
            // connection.
            StreamReader mStreamReader = new StreamReader(sXMLResponse);
            string sXMLReaderResult = mStreamReader.ReadToEnd();

            MqEventLog.LogInformation("Response Reader Result:" + sXMLReaderResult, MqEventLog.EventLogLevel.Verbose);
            

            XmlDocument xmlResultResponse = new XmlDocument();            
            xmlResultResponse.LoadXml(sXMLReaderResult);

            MqEventLog.LogInformation("XML Response:" + xmlResultResponse.InnerXml, MqEventLog.EventLogLevel.Verbose);

            #region Procesamiento del XML

            // Create a namespace manager    
            var namespaceManager = new XmlNamespaceManager(xmlResultResponse.NameTable);

            // This must be the same URL as specified in the xml namespace.  
            namespaceManager.AddNamespace("ns2", "http://aiontech.com.mx/");
            #region SalidaResultado
      
            // Selection of nodes is done as you used to do and it will support namespacing.
            XmlNode tasaValor = xmlResultResponse.SelectSingleNode("//ns2:obtValorMonedaResponse/return/tasaValor", namespaceManager);
          

            // Throws if the path matched nothing; "return" and "tasaValor" carry no prefix, so
            // they must be unqualified in the reply while only the response element sits in the
            // namespace.
            MqEventLog.LogInformation("Tasa Valor:" + tasaValor.InnerText);

            #endregion
            #endregion

            // The reply writes the rate with a dot whatever the culture; any parse error ends in
            // the catch and a NaN result.
            var rate = double.Parse(tasaValor.InnerText, CultureInfo.InvariantCulture);

            return rate;
            #endregion

        }

    }

}
