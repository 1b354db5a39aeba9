/*
 * Maps a numeric id from 1 to 32 to a state name, or to Ciudad de México, through a switch with
 * one case per id. The class keeps no fields, so a single instance, like the one
 * RespuestaWsCCInformacionCliente creates, can serve any number of calls. Every id in the range
 * has a name, and every id outside it falls through to an empty string.
 */
namespace ProxyElbetix.Entities
{
    public  class StateOrProvidence
    {
        /// <summary>
        /// The result depends only on id, so repeated calls with the same id always give the same
        /// text.
        /// </summary>
        public  string GetNameById(int id) 
        {
            // An empty string is the fallback: any id outside 1 to 32, including 0 and negative
            // values, returns "" rather than null or an exception. Callers must test for empty to
            // spot an unknown id.
            string result = string.Empty;
            // Each case only assigns and breaks, e.g. id 9 gives "Ciudad de México", while id 33
            // matches no case and keeps the empty default. Names come back exactly as written
            // here, accents and letter case included, so any comparison against them must use the
            // same spelling.
            switch (id)
            {
                case 1:
                    result = "Aguascalientes";
                    break;
                case 2:
                    result = "Baja California";
                    break;
                case 3:
                    result = "Baja California sur";
                    break;
                case 4:
                    result = "Campeche";
                    break;
                case 5:
                    result = "Coahuila de Zaragoza";
                    break;
                case 6:
                    result = "Colima";
                    break;
                case 7:
                    result = "Chiapas";
                    break;
                case 8:
                    result = "Chihuahua";
                    break;
                case 9:
                    result = "Ciudad de México";
                    break;
                case 10:
                    result = "Durango";
                    break;
                case 11:
                    result = "Guanajuato";
                    break;
                case 12:
                    result = "Guerrero";
                    break;
                case 13:
                    result = "Hidalgo";
                    break;
                case 14:
                    result = "Jalisco";
                    break;
                case 15:
                    result = "México";
                    break;
                case 16:
                    result = "Michoacán de Ocampo";
                    break;
                case 17:
                    result = "Morelos";
                    break;
                case 18:
                    result = "Nayarit";
                    break;
                case 19:
                    result = "Nuevo leon";
                    break;
                case 20:
                    result = "Oaxaca";
                    break;
                case 21:
                    result = "Puebla";
                    break;
                case 22:
                    result = "Querétaro";
                    break;
                case 23:
                    result = "Quintana roo";
                    break;
                case 24:
                    result = "San luis Potosí";
                    break;
                case 25:
                    result = "Sinaloa";
                    break;
                case 26:
                    result = "Sonora";
                    break;
                case 27:
                    result = "Tabasco";
                    break;
                case 28:
                    result = "Tamaulipas";
                    break;
                case 29:
                    result = "Tlaxcala";
                    break;
                case 30:
                    result = "Veracruz de Ignacio de la Llave";
                    break;
                case 31:
                    result = "Yucatán";
                    break;
                case 32:
                    result = "Zacatecas";
                    break;
            }

            return result;
        }
    }
}
