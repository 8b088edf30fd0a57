// Stand-in for the UnionAssets FLE event library (used by Stan's Assets plug-ins): CEvent, the event a
// listener receives, and EventDispatcher, which keeps listeners by event name or id and calls them
// when an event is dispatched. IDispatcher and the handler delegates are the plug-in's own file in src.
using System.Collections.Generic;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public CEvent(string name, object data, IDispatcher dispatcher)
		{
			this.name = name;
			this.data = data;
			this.dispatcher = dispatcher;
		}

		public string name { get; private set; }
		public object data { get; private set; }
		public IDispatcher dispatcher { get; private set; }
	}

	public class EventDispatcher : UnityEngine.MonoBehaviour, IDispatcher
	{
		readonly Dictionary<string, List<EventHandlerFunction>> m_Plain = new Dictionary<string, List<EventHandlerFunction>>();
		readonly Dictionary<string, List<DataEventHandlerFunction>> m_Data = new Dictionary<string, List<DataEventHandlerFunction>>();

		static string Key(int eventID) { return "#" + eventID; }

		static List<T> Listeners<T>(Dictionary<string, List<T>> map, string name)
		{
			if (!map.TryGetValue(name, out List<T> list))
			{
				list = new List<T>();
				map[name] = list;
			}
			return list;
		}

		public void addEventListener(string eventName, EventHandlerFunction handler) { Listeners(m_Plain, eventName).Add(handler); }
		public void addEventListener(int eventID, EventHandlerFunction handler) { addEventListener(Key(eventID), handler); }
		public void addEventListener(string eventName, DataEventHandlerFunction handler) { Listeners(m_Data, eventName).Add(handler); }
		public void addEventListener(int eventID, DataEventHandlerFunction handler) { addEventListener(Key(eventID), handler); }

		public void removeEventListener(string eventName, EventHandlerFunction handler) { Listeners(m_Plain, eventName).Remove(handler); }
		public void removeEventListener(int eventID, EventHandlerFunction handler) { removeEventListener(Key(eventID), handler); }
		public void removeEventListener(string eventName, DataEventHandlerFunction handler) { Listeners(m_Data, eventName).Remove(handler); }
		public void removeEventListener(int eventID, DataEventHandlerFunction handler) { removeEventListener(Key(eventID), handler); }

		public void dispatchEvent(int eventID) { dispatch(Key(eventID), null); }
		public void dispatchEvent(int eventID, object data) { dispatch(Key(eventID), data); }
		public void dispatchEvent(string eventName) { dispatch(eventName, null); }
		public void dispatchEvent(string eventName, object data) { dispatch(eventName, data); }
		public void dispatch(int eventID) { dispatch(Key(eventID), null); }
		public void dispatch(int eventID, object data) { dispatch(Key(eventID), data); }
		public void dispatch(string eventName) { dispatch(eventName, null); }

		public void dispatch(string eventName, object data)
		{
			foreach (EventHandlerFunction handler in Listeners(m_Plain, eventName).ToArray())
			{
				handler();
			}
			CEvent e = new CEvent(eventName, data, this);
			foreach (DataEventHandlerFunction handler in Listeners(m_Data, eventName).ToArray())
			{
				handler(e);
			}
		}

		public void clearEvents()
		{
			m_Plain.Clear();
			m_Data.Clear();
		}
	}
}
