/*
 * Checks how the Parse extension turns a failed RestSharp response into a result: it uses the JSON
 * error body when there is one and the raw text otherwise.
 */
using System.Net;
using belbeDor.EStorage.Services.Infrastructure.Utils;
using RestSharp;

namespace belbeDor.EStorage.Services.Tests;

public class RestRequestUtilTests
{
    /// <summary>
    /// This is a completed call with status 401, so Parse takes its failure path, and only the
    /// content varies between tests.
    /// </summary>
    private static RestResponse<bool> Failed(string content) => new()
    {
        StatusCode = HttpStatusCode.Unauthorized,
        ResponseStatus = ResponseStatus.Completed,
        Content = content
    };

    [Fact]
    public void FailedPlainTextBodyFallsBackToRawContent()
    {
        var result = Failed("Unauthorized").Parse();
        Assert.False(result.IsSuccess);
        Assert.Equal("Hata : Unauthorized", result.ErrorMessage);
    }

    [Fact]
    public void FailedExceptionResponseBodyGivesMessageAndErrors()
    {
        // The body has the same shape the stub's error responses use: Message becomes ErrorMessage
        // and each Errors item becomes an Error.
        var result = Failed("""{"Message":"Denied","Errors":[{"Code":401,"Description":"Bad key","Detail":"x"}]}""").Parse();
        Assert.False(result.IsSuccess);
        Assert.Equal("Denied", result.ErrorMessage);
        Assert.Equal("Bad key", Assert.Single(result.Errors).Description);
    }
}
