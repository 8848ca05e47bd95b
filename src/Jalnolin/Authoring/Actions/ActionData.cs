/*
 * Generic pair holding a value before and after an edit.
 */
namespace Jalnolin.Authoring.Actions
{
	public struct ActionData<T>
	{
		#region Public Members

		public T OldData;
		public T NewData;

		#endregion
	}
}
