/*
 * Accepts a sync server's certificate only when the reported problem code is zero.
 */
namespace DORRELIO.Enterprise.Sync
{
	using System.Net;
	using System.Security.Cryptography.X509Certificates;

	public class SyncUpdateCertPolicy : ICertificatePolicy
	{
		public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certProblem)
		{
			return (certProblem == 0x0);
		}
	}
}
