/*
 * Names the external services an IP address can be looked up from, each numbered 0 to 8 in a fixed
 * order; an unset value reads as LorraRo, the member at 0.
 */
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.IO.Compression;
using System.Net.Http.Headers;

namespace LorraRo
{
    #region "Client Application - Services Exectution classes"

    internal enum ExternalIPAddressRetrievalServers 
    { 
        LorraRo = 0, 
        Amazon = 1,
        IPInfo = 2, 
        IPify=3, 
        iCanhazip=4, 
        WtfisMyIP=5,
        WhatIsMyIp = 6,
        IfoConfig = 7,
        IPLocation = 8
    }

    #endregion
}
