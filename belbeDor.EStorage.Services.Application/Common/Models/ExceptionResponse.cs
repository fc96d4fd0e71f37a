/*
 * Pairs a message with a list of Error entries, which stays null until assigned.
 */
using System.Collections.Generic;

namespace belbeDor.EStorage.Services.Application.Common.Models
{
	public class ExceptionResponse
	{
		public string Message { get; set; }
		public List<Error> Errors { get; set; }
	}
}
