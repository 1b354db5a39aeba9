using System.Collections.Generic;
using System.Linq;

namespace MqCenCore
{
    public class Organization
    {
        public string LocationName { get; set; }
    }

    /// <summary>
    /// An import rule's group mappings: an ExternalGroup starting with "/" is a Google OU path, any
    /// other is a Google group name. Each list gives the mapped Census group names, each followed
    /// by ";".
    /// </summary>
    public class MappedGroups
    {
        private readonly List<KeyValuePair<string, string>> _groups = new List<KeyValuePair<string, string>>();

        internal void Add(string externalGroup, string groupName)
        {
            _groups.Add(new KeyValuePair<string, string>(externalGroup, groupName));
        }

        private static bool IsOU(string externalGroup)
        {
            return externalGroup.StartsWith("/");
        }

        public bool AllExternalGroupsAreOUs()
        {
            return _groups.All(g => IsOU(g.Key));
        }

        /// <summary>
        /// The groups mapped from these Google group names; null means none.
        /// </summary>
        public string GetGroupsListFromExtGroups(List<string> externalGroups)
        {
            return string.Concat(_groups.Where(g => !IsOU(g.Key) && externalGroups != null && externalGroups.Contains(g.Key))
                .Select(g => g.Value + ";"));
        }

        /// <summary>
        /// The groups mapped from this OU or any OU above it.
        /// </summary>
        public string GetGroupsListFromOU(string ou)
        {
            return string.Concat(_groups.Where(g => IsOU(g.Key) && (ou == g.Key || ou.StartsWith(g.Key.TrimEnd('/') + "/")))
                .Select(g => g.Value + ";"));
        }
    }
}
