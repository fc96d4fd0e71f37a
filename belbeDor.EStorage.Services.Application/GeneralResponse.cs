/*
 * Carries an outcome: IsSuccess flags it, Content holds the value, and ErrorMessage with Errors
 * describe a failure.
 */
using belbeDor.EStorage.Services.Application.Common.Models;
using System.Collections.Generic;

namespace belbeDor.EStorage.Services.Application
{
	public class GeneralResponse<T>
	{
		public bool IsSuccess { get; set; }
		public T Content { get; set; }
		public string ErrorMessage { get; set; }
		public List<Error> Errors { get; set; }
	}
}
