namespace Stories.Framework.Api
{
    /// <summary>
    /// A saved book of an episode (api/v2/episode/{id}/statuses). Status is the book JSON, Created
    /// the save time as "MM/dd/yyyy HH:mm:ss".
    /// </summary>
    public class StatusResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public string Created { get; set; }
    }
}
