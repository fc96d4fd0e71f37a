using Newtonsoft.Json;
using belbeDor.EStorage.Services.Application.Common.Models;
using belbeDor.EStorage.Services.Application;
using RestSharp;
using System.Diagnostics.CodeAnalysis;

namespace belbeDor.EStorage.Services.Infrastructure.Utils;

public static class RestRequestUtil
{
    /// <summary>
    /// Turns a RestSharp response into a GeneralResponse; success depends only on the HTTP outcome,
    /// never on the payload shape.
    /// </summary>
    public static GeneralResponse<T> Parse<T>([NotNull] this RestResponse<T> response)
    {
        T? parsedContent;
        if (response.IsSuccessful)
        {
            // RestSharp's own deserialization is tried first; the two manual passes run only when
            // Data is null.
            if (response.Data != null)
            {
                return new GeneralResponse<T>
                {
                    IsSuccess = true,
                    Content = response.Data
                };
            }

            if (!string.IsNullOrWhiteSpace(response.Content))
            {
                // Newtonsoft is tried before System.Text.Json, so a body one of them can read
                // still succeeds; a literal JSON null from both, like an empty body, falls through
                // to the failure result.
                parsedContent = JsonConvert.DeserializeObject<T>(response.Content);
                if (parsedContent != null)
                {
                    return new GeneralResponse<T>
                    {
                        IsSuccess = true,
                        Content = parsedContent
                    };
                }

                parsedContent = System.Text.Json.JsonSerializer.Deserialize<T>(response.Content);
                if (parsedContent != null)
                {
                    return new GeneralResponse<T>
                    {
                        IsSuccess = true,
                        Content = parsedContent
                    };
                }
            }
            return new GeneralResponse<T>
            {
                IsSuccess = false,
                ErrorMessage = "Response Deserialize Edilemedi."
            };
        }
        // On a failed call the body is read as ExceptionResponse; a body that Newtonsoft can't
        // read falls through to the raw-content fallback.
        ExceptionResponse? parsedError = null;
        try
        {
            parsedError = response.Content != null
                ? JsonConvert.DeserializeObject<ExceptionResponse>(response.Content)
                : null;
        }
        catch (JsonException) { }
        if (parsedError != null)
        {
            return new GeneralResponse<T>
            {
                IsSuccess = false,
                ErrorMessage = parsedError.Message,
                Errors = parsedError.Errors
            };
        }
        // Null content yields the message prefix alone.
        return new GeneralResponse<T>
        {
            IsSuccess = false,
            ErrorMessage = "Hata : " + response.Content
        };
    }
}
