/*
 * Holds one set of location details for a network address as a plain mutable record. Each property
 * is a string that reads and writes its own private field with no checks. The parameterless
 * constructor sets nothing, so every member starts as null until assigned.
 */
namespace LorraRo.Models
{
    public class UserLocation
    {
        /// <summary>
        /// The public names are all lower case, and each backing field is the same word with a
        /// leading underscore; ipaddress is the one whose field, _ipAddress, differs in case.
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
        /// lat and lon are kept as strings, so no number format or range is checked here; code that
        /// needs numbers has to parse them itself and handle null or non-numeric text.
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
        /// The property is spelled ipaddress, all lower case, while its field is _ipAddress;
        /// anything that matches members by name must use the property's lower-case spelling.
        /// </summary>
        private string _ipAddress;
        public string ipaddress
        {
            get
            {
                return this._ipAddress;
            }
            set
            {
                this._ipAddress = value;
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
        private string _timezone;
        public string timezone
        {
            get
            {
                return this._timezone;
            }
            set
            {
                this._timezone = value;
            }
        }
        /// <summary>
        /// result is free text like the other members; nothing in this class limits it to fixed
        /// values or reads it.
        /// </summary>
        private string _result;
        public string result
        {
            get
            {
                return this._result;
            }
            set
            {
                this._result = value;
            }
        }
        /// <summary>
        /// The constructor is empty, so no field gets a default and a fresh object has null in
        /// every property, unlike NewsItem, whose constructor fills in empty strings.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerStepThrough]
        public UserLocation()
        {
        }
    }
}
