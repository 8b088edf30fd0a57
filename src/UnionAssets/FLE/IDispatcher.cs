/*
 * Event dispatcher contract. Listeners register by string name or integer id, with either a
 * no-argument handler or a handler that receives a CEvent. Events are dispatched by name or id,
 * with optional data.
 */
namespace UnionAssets.FLE
{
	public delegate void DataEventHandlerFunction(CEvent e);

	public delegate void EventHandlerFunction();

	public interface IDispatcher
	{
		void addEventListener(string eventName, EventHandlerFunction handler);
		void addEventListener(int eventID, EventHandlerFunction handler);
		void addEventListener(string eventName, DataEventHandlerFunction handler);
		void addEventListener(int eventID, DataEventHandlerFunction handler);

		/// <summary>
		/// Each removal overload matches one add overload by key type and handler type.
		/// </summary>
		void removeEventListener(string eventName, EventHandlerFunction handler);
		void removeEventListener(int eventID, EventHandlerFunction handler);
		void removeEventListener(string eventName, DataEventHandlerFunction handler);
		void removeEventListener(int eventID, DataEventHandlerFunction handler);

		/// <summary>
		/// dispatchEvent and dispatch take the same argument lists.
		/// </summary>
		void dispatchEvent(int eventID);
		void dispatchEvent(int eventID, object data);
		void dispatchEvent(string eventName);
		void dispatchEvent(string eventName, object data);

		void dispatch(int eventID);
		void dispatch(int eventID, object data);
		void dispatch(string eventName);
		void dispatch(string eventName, object data);

		void clearEvents();
	}
}
