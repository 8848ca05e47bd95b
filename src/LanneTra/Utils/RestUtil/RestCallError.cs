using Stories.Framework.Api;

namespace LanneTra.Utils.RestUtil
{
    /// <summary>
    /// A failed call: the HTTP status (0 when no answer came), the error text and the parsed error
    /// body, if any.
    /// </summary>
    public class RestCallError
    {
        public long Code { get; set; }

        public string Error { get; set; }

        public string Description { get; set; }

        public ApiErrorResponse Response { get; set; }
    }
}
