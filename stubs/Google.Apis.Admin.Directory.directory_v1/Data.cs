// Stand-in for Google's Directory service data classes: only the members that the importer and
// the web service use.
using System;
using System.Collections.Generic;

namespace Google.Apis.Admin.Directory.directory_v1.Data
{
    public class UserName
    {
        public string FamilyName { get; set; }
        public string GivenName { get; set; }
    }

    public class UserAddress
    {
        public bool? Primary { get; set; }
        public string Country { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string Locality { get; set; }
        public string StreetAddress { get; set; }
    }

    public class UserOrganization
    {
        public bool? Primary { get; set; }
        public string Department { get; set; }
        public string Title { get; set; }
    }

    public class UserExternalId
    {
        public string Value { get; set; }
    }

    public class UserPhone
    {
        public string Value { get; set; }
    }

    public class UserLocation
    {
        public string Area { get; set; }
        public string BuildingId { get; set; }
        public string FloorName { get; set; }
        public string FloorSection { get; set; }
        public string DeskCode { get; set; }
    }

    /// <summary>
    /// Google's User carries an ETag and many more properties, each with a JSON name attribute.
    /// This stub has none of those, so JSON is matched to these property names as they stand.
    /// </summary>
    public class User
    {
        public string Id { get; set; }
        public string PrimaryEmail { get; set; }
        public UserName Name { get; set; }
        public IList<UserAddress> Addresses { get; set; }
        public IList<UserOrganization> Organizations { get; set; }
        public IList<UserExternalId> ExternalIds { get; set; }
        public IList<UserPhone> Phones { get; set; }
        /// <summary>
        /// Typed object, as in Google's library; holds a List of UserLocation.
        /// </summary>
        public object Locations { get; set; }
        public DateTime? LastLoginTime { get; set; }
        public string OrgUnitPath { get; set; }
        public string Notes { get; set; }
        public string ThumbnailPhotoUrl { get; set; }
    }

    /// <summary>
    /// In Google's library, UsersValue has the JSON name users. Here it has no attribute, so it is
    /// read under its own name. The same holds for GroupsValue.
    /// </summary>
    public class Users
    {
        public IList<User> UsersValue { get; set; }
    }

    public class Group
    {
        public string Email { get; set; }
        public string Name { get; set; }
    }

    public class Groups
    {
        public IList<Group> GroupsValue { get; set; }
    }

    public class Domains
    {
        public string DomainName { get; set; }
        public bool? IsPrimary { get; set; }
    }

    public class Domains2
    {
        public IList<Domains> Domains { get; set; }
    }

    public class OrgUnit
    {
        public string OrgUnitPath { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class OrgUnits
    {
        public IList<OrgUnit> OrganizationUnits { get; set; }
    }

    public class ChromeOsDevice
    {
        public string DeviceId { get; set; }
        public string SerialNumber { get; set; }
        public string Model { get; set; }
        public string Status { get; set; }
        public string OrgUnitPath { get; set; }
        public string AnnotatedUser { get; set; }
        public string AnnotatedLocation { get; set; }
        public string AnnotatedAssetId { get; set; }
        public string Notes { get; set; }
    }

    public class ChromeOsDevices
    {
        public IList<ChromeOsDevice> Chromeosdevices { get; set; }
    }

    public class ChromeOsMoveDevicesToOu
    {
        public IList<string> DeviceIds { get; set; }
    }

    public class ChromeOsDeviceAction
    {
        public string Action { get; set; }
    }

    public class MobileDevice
    {
        public string ResourceId { get; set; }
        public string Model { get; set; }
        public string Os { get; set; }
        public string Status { get; set; }
        public IList<string> Email { get; set; }
    }

    public class MobileDevices
    {
        public IList<MobileDevice> Mobiledevices { get; set; }
    }
}
