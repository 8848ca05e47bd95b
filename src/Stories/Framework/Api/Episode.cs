using System.Collections.Generic;

namespace Stories.Framework.Api
{
    /// <summary>
    /// An episode of a project (api/v2/episode/{id}). Book is the book JSON as a string. Assets
    /// starts empty, so an episode made in code (the merged one) has an empty list.
    /// </summary>
    public class Episode
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Book { get; set; }
        public EpisodeState State { get; set; }
        public List<Asset> Assets { get; set; } = new List<Asset>();
    }

    /// <summary>
    /// Description is "cover" for a cover episode, else the name of its 3D environment.
    /// </summary>
    public class EpisodeState
    {
        public string Description { get; set; }
    }
}
