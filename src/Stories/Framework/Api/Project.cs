using System.Collections.Generic;

namespace Stories.Framework.Api
{
    /// <summary>
    /// A project of the Stories API (api/v2/projects, api/v2/project/{id}). Its episodes carry Id,
    /// Title and State; their Book and Assets come with api/v2/episode/{id}.
    /// </summary>
    public class Project
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public ProjectCover Cover { get; set; }
        public List<Episode> Episodes { get; set; }
    }

    /// <summary>
    /// The cover image of a project: Id is the asset id as a string.
    /// </summary>
    public class ProjectCover
    {
        public string Id { get; set; }
    }
}
