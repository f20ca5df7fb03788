/*
 * Plain data classes with no methods or validation, so every value is whatever the setter
 * receives. UserLocation_IpGeoLocation holds country names, codes, phone-numbering rules,
 * languages and currency, plus a Geo block. Geo holds a center point, min/max extents and an
 * optional Bounds built from Northeast and Southwest corner objects.
 */
using System.Collections.Generic;

namespace LorraRo.Models;
/// <summary>
/// Northeast and Southwest have the same lat/lng shape but are distinct types, so one cannot be
/// assigned where the other is expected.
/// </summary>
public class Northeast
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Bounds
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }
    public class Geo
    {
        /// <summary>
        /// These doubles are non-nullable and read 0 when never set, which cannot be told apart
        /// from a real zero coordinate.
        /// </summary>
        public double latitude { get; set; }
        public string ?latitude_dec { get; set; }
        public double longitude { get; set; }
        public string ?longitude_dec { get; set; }
        public double max_latitude { get; set; }
        public double max_longitude { get; set; }
        public double min_latitude { get; set; }
        public double min_longitude { get; set; }
        public Bounds ?bounds { get; set; }
}
public class UserLocation_IpGeoLocation
    {
        public string? continent { get; set; }
        public string? address_format { get; set; }
        public string? alpha2 { get; set; }
        public string? alpha3 { get; set; }
        public string? country_code { get; set; }
        public string? international_prefix { get; set; }
        public string? ioc { get; set; }
        public string? GecCode { get; set; }
        public string? name { get; set; }
        public List<int>? national_destination_code_lengths { get; set; }
        public List<int>? national_number_lengths { get; set; }
        public string? national_prefix { get; set; }
        public string? number { get; set; }
        public string? region { get; set; }
        public string? subregion { get; set; }
        public string? world_region { get; set; }
        public string? un_locode { get; set; }
        public string? nationality { get; set; }
        /// <summary>
        /// postal_code is a bool here, unlike the string postal_code in UserLocation_IpLocate.
        /// </summary>
        public bool postal_code { get; set; }
        public List<string>? unofficial_names { get; set; }
        public List<string>? languages_official { get; set; }
        public List<string>? languages_spoken { get; set; }
        public Geo? geo { get; set; }
        public string? currency_code { get; set; }
        public string? start_of_week { get; set; }
}
