/*
 * Describes one error as a numeric code with description and detail text.
 */
namespace belbeDor.EStorage.Services.Application.Common.Models
{
	public class Error
	{
		public int Code { get; set; }
		public string Description { get; set; }
		public string Detail { get; set; }
	}
}
