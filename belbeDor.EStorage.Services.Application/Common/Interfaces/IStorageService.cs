using belbeDor.EStorage.Services.Domain.Models;
using System.Threading.Tasks;

namespace belbeDor.EStorage.Services.Application.Common.Interfaces
{
	/// <summary>
	/// Base64 upload only; same signature as the matching IAccountingService method.
	/// </summary>
	public interface IStorageService
	{
		/// <summary>
		/// Sends a file to the service.
		/// </summary>
		/// <param name="Base64String">The ZIP file Base64Code.</param>
		/// <param name="TaxNumber">the client Tax Number.</param>
		/// <param name="FileName">The name of zip file.</param>
		Task<GeneralResponse<bool>> SendFileBase64PostAsync(string Base64String, string TaxNumber, string FileName);
	}
}
