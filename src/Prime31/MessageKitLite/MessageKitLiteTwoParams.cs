/*
 * Two-argument hub: receivers register per message type for one pair of argument types, and Post
 * hands both values to each of them. MessageKitLite<int,string> and MessageKitLite<string,int>
 * keep separate tables.
 */
using System.Collections.Generic;

namespace Prime31.MessageKitLite
{
	public static class MessageKitLite<U,V>
	{
		static Dictionary<int, List<IMessageReceiver<U,V>>> _messageTable = new Dictionary<int, List<IMessageReceiver<U,V>>>();
		
		
		#region Add Observer
		public static void AddObserver( int messageType, IMessageReceiver<U,V> handler )
		{
			List<IMessageReceiver<U,V>> list = null;
			if( !_messageTable.TryGetValue( messageType, out list ) )
			{
				list = new List<IMessageReceiver<U,V>>();
				_messageTable.Add( messageType,  list);
			}
			
			// Duplicates are ignored, so registering twice still yields one call per post.
			if( !list.Contains( handler ) )
				_messageTable[messageType].Add( handler );
		}
		#endregion
		
		
		#region Remove Observer
		public static void RemoveObserver( int messageType, IMessageReceiver<U,V> handler )
		{
			List<IMessageReceiver<U,V>> list = null;
			// Unknown types and receivers that were never added are ignored.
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
		public static void Post( int messageType, U firstParam, V secondParam )
		{
			List<IMessageReceiver<U,V>> list = null;
			if( _messageTable.TryGetValue( messageType, out list ) )
			{
				// Runs newest first, which keeps the remaining indices valid if the receiver being
				// called removes itself.
				for( var i = list.Count - 1; i >= 0; i-- )
					list[i].onMessageReceived( messageType, firstParam, secondParam );
			}
		}
		#endregion
		
		
		#region Clearing
		public static void ClearMessageTable( int messageType )
		{
			if( _messageTable.ContainsKey( messageType ) )
				_messageTable.Remove( messageType );
		}
		
		public static void ClearMessageTable()
		{
			// Removes every message type for this pair of argument types.
			_messageTable.Clear();
		}
		#endregion
	}
}
