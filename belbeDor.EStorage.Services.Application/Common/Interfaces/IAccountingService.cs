using belbeDor.EStorage.Services.Domain.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belbeDor.EStorage.Services.Application.Common.Interfaces
{
	/// <summary>
	/// Operations on accounting firms: listing them, credit lookup by tax number, and zipped
	/// document upload.
	/// </summary>
	public interface IAccountingService
	{

		/// <summary>
		/// Get Accounting Company
		/// </summary>
		Task<GeneralResponse<List<CompanyResponse>>> GetAccountingCompany();

		/// <summary>
		/// Get Accounting Company Credit
		/// </summary>
		Task<GeneralResponse<List<CreditResponse>>> GetAccountingCompanyCreditAsync(string TaxNumber);

		/// <summary>
		/// Sends a file to the service.
		/// </summary>
		/// <param name="Path">The file path.</param>
		/// <param name="TaxNumber">the client Tax Number.</param>
		Task<GeneralResponse<bool>> SendFilePostAsync(string Path, string TaxNumber);

		/// <summary>
		/// Sends a file to the service.
		/// </summary>
		/// <param name="Base64String">The ZIP file Base64Code.</param>
		/// <param name="TaxNumber">the client Tax Number.</param>
		/// <param name="FileName">The name of zip file.</param>
		Task<GeneralResponse<bool>> SendFileBase64PostAsync(string Base64String, string TaxNumber, string FileName);

	}
}
