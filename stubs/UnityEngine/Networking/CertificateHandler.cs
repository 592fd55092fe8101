// Stand-in for Unity's UnityEngine.Networking.CertificateHandler (decides whether a server certificate of an HTTPS request is accepted).
using System;

namespace UnityEngine.Networking
{
    public class CertificateHandler : IDisposable
    {
        // Called with the server's certificate in DER form; without an override nothing is accepted, as in Unity.
        protected virtual bool ValidateCertificate(byte[] certificateData)
        {
            return false;
        }

        internal bool ValidateCertificateNative(byte[] certificateData)
        {
            return ValidateCertificate(certificateData);
        }

        public void Dispose()
        {
        }
    }
}
