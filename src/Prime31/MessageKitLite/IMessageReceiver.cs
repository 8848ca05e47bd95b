/*
 * Receiver contracts for messages identified by an integer type, with zero, one or two payloads.
 */
namespace Prime31.MessageKitLite
{
	public interface IMessageReceiver
	{
		void onMessageReceived( int messageType );
	}
	
	
	public interface IMessageReceiver<T>
	{
		void onMessageReceived( int messageType, T payload );
	}
	
	
	/// <summary>
	/// Payload types T and U may differ.
	/// </summary>
	public interface IMessageReceiver<T,U>
	{
		void onMessageReceived( int messageType, T payload1, U payload2 );
	}
}
