/*
 * Flat data class for an IP-based location, holding country, city, coordinates, time zone,
 * organization and ASN, with no nested types or logic.
 */
namespace LorraRo.Models;
public class UserLocation_IpLocate
{
public string ip { get; set; }
public string country { get; set; }
public string country_code { get; set; }
public string city { get; set; }
public string continent { get; set; }
public double latitude { get; set; }
public double longitude { get; set; }
public string time_zone { get; set; }
public string postal_code { get; set; }
public string org { get; set; }
public string asn { get; set; }
public string subdivision { get; set; }
public string subdivision2 { get; set; }
}
