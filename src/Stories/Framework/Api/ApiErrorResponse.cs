using Newtonsoft.Json;

namespace Stories.Framework.Api
{
    /// <summary>
    /// The error body of the Stories API: {"error": code, "error_description": text, "message": text}.
    /// </summary>
    public class ApiErrorResponse
    {
        public string Message { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("error_description")]
        public string Description { get; set; }
    }
}
