/*
 * Holds a list of error message strings, which stays null until something assigns it.
 */
using System.Collections.Generic;

namespace belbeDor.EStorage.Services.Application.Common.Models
{
	public class BadRequestResponse
	{
		public List<string> Errors { get; set; }
	}
}
