namespace Stories.Framework.Api
{
    /// <summary>
    /// The error body of the Stories API; the code reads its "message".
    /// </summary>
    public class ApiErrorResponse
    {
        public string Message { get; set; }
    }
}
