/*
 * Static message hub: receivers register per integer message type in one process-wide table, and
 * Post calls onMessageReceived with the type on each registered receiver.
 */
using System.Collections.Generic;
using Prime31.MessageKitLite;

namespace Prime31.MessageKitLite
{
	public static class MessageKitLite
	{
		static Dictionary<int, List<IMessageReceiver>> _messageTable = new Dictionary<int, List<IMessageReceiver>>();
		
		
		#region Add Observer
		public static void AddObserver( int messageType, IMessageReceiver handler )
		{
			List<IMessageReceiver> list = null;
			if( !_messageTable.TryGetValue( messageType, out list ) )
			{
				list = new List<IMessageReceiver>();
				_messageTable.Add( messageType,  list);
			}
			
			// The same receiver is stored at most once per message type.
			if( !list.Contains( handler ) )
				_messageTable[messageType].Add( handler );
		}
		#endregion
		
		
		#region Remove Observer
		public static void RemoveObserver( int messageType, IMessageReceiver handler )
		{
			List<IMessageReceiver> list = null;
			// The type's list stays in the table even when it becomes empty.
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
		// 0 param passer
		public static void Post( int messageType )
		{
			List<IMessageReceiver> list = null;
			if( _messageTable.TryGetValue( messageType, out list ) )
			{
				// Walks from the end, so a receiver can remove itself while being called without
				// another being skipped; the most recently added receiver hears the message first.
				for( var i = list.Count - 1; i >= 0; i-- )
					list[i].onMessageReceived( messageType );
			}
		}
		#endregion
		
		
		#region Clearing
		public static void ClearMessageTable( int messageType )
		{
			// Drops every receiver for this one type.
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
