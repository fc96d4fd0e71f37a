/*
 * Holds one company as listed: its tax number and title.
 */
namespace belbeDor.EStorage.Services.Domain.Models
{
	public class CompanyResponse
	{
		public string TaxNumber { get; set; }
		public string Title { get; set; }
	}
}
