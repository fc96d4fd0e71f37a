/*
 * Holds the storage credit count for one tax number.
 */
namespace belbeDor.EStorage.Services.Domain.Models
{
	public class CreditResponse
	{
		public string TaxNumber { get; set; }
		public int Credit { get; set; }
	}
}
