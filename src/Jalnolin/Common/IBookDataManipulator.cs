using Jalnolin.Framework;

namespace Jalnolin.Common
{
    /// <summary>
    /// Manipulate book data before and after serialization.
    /// </summary>
    public interface IBookDataManipulator
    {
        /// <summary>
        /// Performs data manipulation before data is serialized.
        /// </summary>
        /// <param name="bookData">The book data.</param>
        void OnBeforeSerialization(ref Book bookData);

        /// <summary>
        /// Performs data manipulation after data is deserialized.
        /// </summary>
        /// <param name="bookData">The book data.</param>
        void OnAfterDeserialization(ref Book bookData);
    }
}
