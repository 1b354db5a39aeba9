// Stand-in for Google's Directory service, a server that commands other machines: DirectoryService
// answers in process from the JSON file that the GoogleDirectoryStubFile setting names (relative to
// the application's base directory), loaded once per process; what changes stays in memory.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Google.Apis.Admin.Directory.directory_v1.Data;
using Google.Apis.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Google.Apis.Admin.Directory.directory_v1
{
    public class DirectoryService
    {
        public static class Scope
        {
            public const string AdminDirectoryDeviceChromeos = "https://www.googleapis.com/auth/admin.directory.device.chromeos";
            public const string AdminDirectoryDeviceMobileReadonly = "https://www.googleapis.com/auth/admin.directory.device.mobile.readonly";
            public const string AdminDirectoryDomainReadonly = "https://www.googleapis.com/auth/admin.directory.domain.readonly";
            public const string AdminDirectoryGroupReadonly = "https://www.googleapis.com/auth/admin.directory.group.readonly";
            public const string AdminDirectoryOrgunitReadonly = "https://www.googleapis.com/auth/admin.directory.orgunit.readonly";
            public const string AdminDirectoryUserReadonly = "https://www.googleapis.com/auth/admin.directory.user.readonly";
        }

        private static readonly Lazy<DirectoryData> Directory = new Lazy<DirectoryData>(DirectoryData.Load);

        /// <summary>
        /// The initializer is ignored, unlike Google's service, which uses it for credentials and
        /// HTTP. No request leaves the process, and every instance shares one in-memory data set. A
        /// change made through one instance therefore shows in all the others.
        /// </summary>
        public DirectoryService(BaseClientService.Initializer initializer)
        {
            var data = Directory.Value;
            Groups = new GroupsResource(data);
            Domains = new DomainsResource(data);
            Orgunits = new OrgunitsResource(data);
            Chromeosdevices = new ChromeosdevicesResource(data);
            Users = new UsersResource(data);
            Mobiledevices = new MobiledevicesResource(data);
        }

        public GroupsResource Groups { get; private set; }
        public DomainsResource Domains { get; private set; }
        public OrgunitsResource Orgunits { get; private set; }
        public ChromeosdevicesResource Chromeosdevices { get; private set; }
        public UsersResource Users { get; private set; }
        public MobiledevicesResource Mobiledevices { get; private set; }
    }

    internal class DirectoryData
    {
        public List<Domains> Domains { get; set; }
        public List<Group> Groups { get; set; }
        /// <summary>Group e-mail to its members' e-mails.</summary>
        public Dictionary<string, List<string>> Members { get; set; }
        public List<OrgUnit> OrgUnits { get; set; }
        public List<ChromeOsDevice> ChromeOsDevices { get; set; }
        public List<User> Users { get; set; }
        public List<MobileDevice> MobileDevices { get; set; }

        public static DirectoryData Load()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["GoogleDirectoryStubFile"]);
            var data = JsonConvert.DeserializeObject<DirectoryData>(File.ReadAllText(file));
            foreach (var user in data.Users)
            {
                // Google's library leaves an object-typed property such as Locations as the JArray
                // that Newtonsoft produced. This stub replaces it with a List of UserLocation, so
                // a cast to JArray that works with Google fails here.
                user.Locations = ((JArray)user.Locations)?.ToObject<List<UserLocation>>();
            }
            return data;
        }

        public ChromeOsDevice Device(string deviceId)
        {
            var device = ChromeOsDevices.FirstOrDefault(d => d.DeviceId == deviceId);
            if (device == null)
            {
                throw new GoogleApiException("admin", "Resource Not Found: " + deviceId);
            }
            return device;
        }
    }

    public abstract class DirectoryResource
    {
        internal readonly DirectoryData _data;

        internal DirectoryResource(DirectoryData data)
        {
            _data = data;
        }
    }

    public class DirectoryRequest<T>
    {
        private readonly Func<T> _execute;

        public DirectoryRequest(Func<T> execute)
        {
            _execute = execute;
        }

        public T Execute()
        {
            return _execute();
        }
    }

    public class GroupsResource : DirectoryResource
    {
        internal GroupsResource(DirectoryData data) : base(data)
        {
        }

        public ListRequest List()
        {
            return new ListRequest(_data);
        }

        /// <summary>
        /// The groups of the domain of which UserKey, a user's id or e-mail, is a member.
        /// </summary>
        public class ListRequest
        {
            private readonly DirectoryData _data;

            internal ListRequest(DirectoryData data)
            {
                _data = data;
            }

            public string Domain { get; set; }
            public string UserKey { get; set; }

            public Data.Groups Execute()
            {
                var user = _data.Users.FirstOrDefault(u => u.Id == UserKey || u.PrimaryEmail == UserKey);
                string email = user == null ? UserKey : user.PrimaryEmail;
                var groups = _data.Groups.Where(g => (Domain == null || g.Email.EndsWith("@" + Domain))
                    && _data.Members.ContainsKey(g.Email) && _data.Members[g.Email].Contains(email)).ToList();
                return new Data.Groups { GroupsValue = groups.Count == 0 ? null : groups };
            }
        }
    }

    public class DomainsResource : DirectoryResource
    {
        internal DomainsResource(DirectoryData data) : base(data)
        {
        }

        public DirectoryRequest<Domains2> List(string customer)
        {
            // The customer argument is ignored, and all domains from the file are returned.
            return new DirectoryRequest<Domains2>(() => new Domains2 { Domains = _data.Domains });
        }
    }

    public class OrgunitsResource : DirectoryResource
    {
        internal OrgunitsResource(DirectoryData data) : base(data)
        {
        }

        public DirectoryRequest<OrgUnits> List(string customerId)
        {
            return new DirectoryRequest<OrgUnits>(() => new OrgUnits { OrganizationUnits = _data.OrgUnits });
        }
    }

    public class ChromeosdevicesResource : DirectoryResource
    {
        internal ChromeosdevicesResource(DirectoryData data) : base(data)
        {
        }

        public DirectoryRequest<ChromeOsDevices> List(string customerId)
        {
            return new DirectoryRequest<ChromeOsDevices>(() => new ChromeOsDevices { Chromeosdevices = _data.ChromeOsDevices });
        }

        /// <summary>
        /// Moves the devices into an existing OU.
        /// </summary>
        public DirectoryRequest<string> MoveDevicesToOu(ChromeOsMoveDevicesToOu body, string customerId, string orgUnitPath)
        {
            return new DirectoryRequest<string>(() =>
            {
                if (!_data.OrgUnits.Any(o => o.OrgUnitPath == orgUnitPath))
                {
                    throw new GoogleApiException("admin", "Invalid Ou Id: " + orgUnitPath);
                }
                foreach (var device in body.DeviceIds.Select(_data.Device).ToList())
                {
                    device.OrgUnitPath = orgUnitPath;
                }
                return "";
            });
        }

        /// <summary>
        /// Only the "disable" action is known.
        /// </summary>
        public DirectoryRequest<string> Action(ChromeOsDeviceAction body, string customerId, string resourceId)
        {
            return new DirectoryRequest<string>(() =>
            {
                if (body.Action != "disable")
                {
                    throw new GoogleApiException("admin", "Invalid action: " + body.Action);
                }
                _data.Device(resourceId).Status = "DISABLED";
                return "";
            });
        }

        /// <summary>
        /// Copies the body's non-null annotated fields and notes onto the device.
        /// </summary>
        public DirectoryRequest<ChromeOsDevice> Patch(ChromeOsDevice body, string customerId, string deviceId)
        {
            return new DirectoryRequest<ChromeOsDevice>(() =>
            {
                var device = _data.Device(deviceId);
                device.AnnotatedAssetId = body.AnnotatedAssetId ?? device.AnnotatedAssetId;
                device.AnnotatedLocation = body.AnnotatedLocation ?? device.AnnotatedLocation;
                device.AnnotatedUser = body.AnnotatedUser ?? device.AnnotatedUser;
                device.Notes = body.Notes ?? device.Notes;
                return device;
            });
        }
    }

    public class UsersResource : DirectoryResource
    {
        internal UsersResource(DirectoryData data) : base(data)
        {
        }

        public ListRequest List()
        {
            return new ListRequest(_data);
        }

        public class ListRequest : DirectoryRequest<Data.Users>
        {
            /// <summary>
            /// Customer is never read, and every user comes back in one reply. Google's list
            /// returns pages with a NextPageToken instead.
            /// </summary>
            internal ListRequest(DirectoryData data) : base(() => new Data.Users { UsersValue = data.Users })
            {
            }

            public string Customer { get; set; }
        }
    }

    public class MobiledevicesResource : DirectoryResource
    {
        internal MobiledevicesResource(DirectoryData data) : base(data)
        {
        }

        public ListRequest List(string customerId)
        {
            return new ListRequest(_data);
        }

        /// <summary>
        /// Query "email:x" keeps the devices of the user whose e-mail is x.
        /// </summary>
        public class ListRequest
        {
            private readonly DirectoryData _data;

            internal ListRequest(DirectoryData data)
            {
                _data = data;
            }

            public string Query { get; set; }

            public MobileDevices Execute()
            {
                string email = Query != null && Query.StartsWith("email:") ? Query.Substring(6) : null;
                return new MobileDevices { Mobiledevices = _data.MobileDevices.Where(d => email == null || d.Email.Contains(email)).ToList() };
            }
        }
    }
}
