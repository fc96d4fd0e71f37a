/*
 * Groups the three inputs SendFileBase64PostAsync takes: Base64 ZIP content, tax number and file
 * name.
 */
namespace belbeDor.EStorage.Services.Application.Common.Models
{
	public class Base64Request
	{
		public string ZIPFileBase64 { get; set; }
		public string TaxNumber { get; set; }
		public string FileName { get; set; }
	}
}
