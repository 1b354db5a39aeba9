using System;
using DravaLio;

namespace DravaLioExample
{
    /// <summary>
    /// Prints the UDI conversion rate that the SOAP service at the URL given as argument answers.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine("UDI rate: " + new RendaLio().GetUDIsConvRate(args[0]));
        }
    }
}
