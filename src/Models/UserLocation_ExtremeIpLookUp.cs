/*
 * Holds another set of location details as a plain mutable record, with string properties that
 * read and write their own private fields without checks and a constructor that sets nothing. Most
 * member names match UserLocation. This type has businessName, businessWebsite, query and status,
 * and it lacks UserLocation's ipaddress, timezone and result.
 */
namespace LorraRo.Models
{
    public class UserLocation_ExtremeIpLookUp
    {
        /// <summary>
        /// businessName and businessWebsite have no counterpart in UserLocation, so a
        /// member-by-member copy into one would drop them.
        /// </summary>
        private string _businessName;
        public string businessName
        {
            get
            {
                return this._businessName;
            }
            set
            {
                this._businessName = value;
            }
        }
        private string _businessWebsite;
        public string businessWebsite
        {
            get
            {
                return this._businessWebsite;
            }
            set
            {
                this._businessWebsite = value;
            }
        }
        /// <summary>
        /// city through org share names and string types with UserLocation's members, so those
        /// values can be assigned across one to one.
        /// </summary>
        private string _city;
        public string city
        {
            get
            {
                return this._city;
            }
            set
            {
                this._city = value;
            }
        }
        private string _continent;
        public string continent
        {
            get
            {
                return this._continent;
            }
            set
            {
                this._continent = value;
            }
        }
        private string _country;
        public string country
        {
            get
            {
                return this._country;
            }
            set
            {
                this._country = value;
            }
        }
        private string _countryCode;
        public string countryCode
        {
            get
            {
                return this._countryCode;
            }
            set
            {
                this._countryCode = value;
            }
        }
        private string _ipName;
        public string ipName
        {
            get
            {
                return this._ipName;
            }
            set
            {
                this._ipName = value;
            }
        }
        private string _ipType;
        public string ipType
        {
            get
            {
                return this._ipType;
            }
            set
            {
                this._ipType = value;
            }
        }
        private string _isp;
        public string isp
        {
            get
            {
                return this._isp;
            }
            set
            {
                this._isp = value;
            }
        }
        /// <summary>
        /// lat and lon are strings here too; parsing and range checks fall to whoever reads them.
        /// </summary>
        private string _lat;
        public string lat
        {
            get
            {
                return this._lat;
            }
            set
            {
                this._lat = value;
            }
        }
        private string _lon;
        public string lon
        {
            get
            {
                return this._lon;
            }
            set
            {
                this._lon = value;
            }
        }
        private string _org;
        public string org
        {
            get
            {
                return this._org;
            }
            set
            {
                this._org = value;
            }
        }
        /// <summary>
        /// query and status are plain strings, and no fixed set of values is enforced here; an
        /// unassigned one is null.
        /// </summary>
        private string _query;
        public string query
        {
            get
            {
                return this._query;
            }
            set
            {
                this._query = value;
            }
        }
        private string _region;
        public string region
        {
            get
            {
                return this._region;
            }
            set
            {
                this._region = value;
            }
        }
        private string _status;
        public string status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }
        /// <summary>
        /// The constructor is parameterless and empty, so every property starts null; a caller must
        /// check for null before using any member, for example before parsing lat.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerStepThrough]
        public UserLocation_ExtremeIpLookUp()
        {
        }
    }
}
