using UnityEngine;

namespace Jalnolin.Common
{
    /// <summary>
    /// Plain value type; copies are independent, so edits to a copy leave the original unchanged.
    /// </summary>
    public struct SoundData
    {
        /// <summary>
        /// The identifier.
        /// </summary>
        public int Id;

        /// <summary>
        /// The name.
        /// </summary>
        public string Name;

        /// <summary>
        /// The length.
        /// </summary>
        public float Length;

        /// <summary>
        /// The type.
        /// </summary>
        public AudioType Type;
    }
}
