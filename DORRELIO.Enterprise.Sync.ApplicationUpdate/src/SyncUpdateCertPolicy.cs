/*
 * Accepts a server certificate for update service calls only when the reported problem code is
 * zero, and rejects it otherwise.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace DORRELIO.Enterprise.Sync.ApplicationUpdate
{
    public class SyncUpdateCertPolicy : ICertificatePolicy
    {
        public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certProblem)
        {
            if (certProblem == 0x0) // No problem.
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
