using System.Linq;

namespace MqCenCore
{
    /// <summary>
    /// A Census location path: Country/Area/Building/Floor/Section/Desk.
    /// </summary>
    public static class VNLocation
    {
        public enum LevelEnum
        {
            Country, Area, Building, Floor, Section, Desk
        }

        /// <summary>
        /// Joins the non-empty parts with "/".
        /// </summary>
        public static string Combine(params string[] parts)
        {
            return string.Join("/", parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        /// <summary>
        /// The part of the path at that level, "" when the path is shorter.
        /// </summary>
        public static string ParseShortName(string name, LevelEnum level)
        {
            var parts = (name ?? "").Split('/');
            return (int)level < parts.Length ? parts[(int)level] : "";
        }
    }
}
