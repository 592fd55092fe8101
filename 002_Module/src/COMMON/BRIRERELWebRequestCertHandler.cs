/*
 * Accepts a server certificate only if it parses and X509Chain.Build succeeds with the default
 * policy; empty data, or any exception while parsing or building, gives false.
 */
namespace COMMON
{
    using System;
    using System.Security.Cryptography.X509Certificates;
    using UnityEngine.Networking;

    public class BRIRERELWebRequestCertHandler : CertificateHandler
    {
        protected override bool ValidateCertificate(byte[] certificateData)
        {
            if (certificateData == null || certificateData.Length == 0)
            {
                return false;
            }
            try
            {
                X509Certificate2 certificate = new X509Certificate2(certificateData);
                X509Chain chain = new X509Chain();
                return chain.Build(certificate);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
