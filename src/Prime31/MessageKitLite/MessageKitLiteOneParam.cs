/*
 * Hub for messages carrying one argument. Each closed type such as MessageKitLite<int> has its own
 * static table, so a post reaches only receivers registered with the same argument type.
 */
using System.Collections.Generic;

namespace Prime31.MessageKitLite
{
	public static class MessageKitLite<U>
	{
		static Dictionary<int, List<IMessageReceiver<U>>> _messageTable = new Dictionary<int, List<IMessageReceiver<U>>>();
		
		
		#region Add Observer
		public static void AddObserver( int messageType, IMessageReceiver<U> handler )
		{
			List<IMessageReceiver<U>> list = null;
			if( !_messageTable.TryGetValue( messageType, out list ) )
			{
				list = new List<IMessageReceiver<U>>();
				_messageTable.Add( messageType,  list);
			}
			
			// A receiver already in the type's list is not added again.
			if( !list.Contains( handler ) )
				_messageTable[messageType].Add( handler );
		}
		#endregion
		
		
		#region Remove Observer
		public static void RemoveObserver( int messageType, IMessageReceiver<U> handler )
		{
			List<IMessageReceiver<U>> list = null;
			if( _messageTable.TryGetValue( messageType, out list ) )
			{
				if( list.Contains( handler ) )
				{
					list.Remove( handler );
				}
			}
		}
		#endregion
		
		
		#region Post
		public static void Post( int messageType, U param )
		{
			List<IMessageReceiver<U>> list = null;
			if( _messageTable.TryGetValue( messageType, out list ) )
			{
				// Reverse order lets a receiver unregister itself during its callback; the newest
				// receiver is called first.
				for( var i = list.Count - 1; i >= 0; i-- )
					list[i].onMessageReceived( messageType, param );
			}
		}
		#endregion
		
		
		#region Clearing
		public static void ClearMessageTable( int messageType )
		{
			// Affects only this argument type's table; other generic versions keep their
			// receivers.
			if( _messageTable.ContainsKey( messageType ) )
				_messageTable.Remove( messageType );
		}
		
		public static void ClearMessageTable()
		{
			_messageTable.Clear();
		}
		#endregion
	}
}
