using UnityEngine;

namespace Jalnolin.Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The boot scene: the objects that live for the whole session.
        /// </summary>
        private static void BuildBoot()
        {
            new GameObject("Managers");
        }
    }
}
