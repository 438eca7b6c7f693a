using System;
using System.Collections.Generic;

/// <summary>
/// The game's event hub: listeners register for one event type and get each event of exactly that type.
/// </summary>
public static class ZEventSystem
{
	class Entry
	{
		public Delegate listener;
		public Action<ZGameEvent> call;
	}

	static readonly Dictionary<Type, List<Entry>> ms_Listeners = new Dictionary<Type, List<Entry>>();

	public static void AddListener<T>(Action<T> listener) where T : ZGameEvent
	{
		List<Entry> list;
		if (!ms_Listeners.TryGetValue(typeof(T), out list))
			ms_Listeners[typeof(T)] = list = new List<Entry>();
		list.Add(new Entry { listener = listener, call = e => listener((T)e) });
	}

	public static void RemoveListener<T>(Action<T> listener) where T : ZGameEvent
	{
		List<Entry> list;
		if (ms_Listeners.TryGetValue(typeof(T), out list))
			list.Remove(list.Find(entry => entry.listener.Equals(listener)));
	}

	/// <summary>
	/// Each listener registered when the raise starts gets the event once; one removed by another listener
	/// before its turn is skipped, and one added during the raise waits for the next.
	/// </summary>
	public static void Raise(ZGameEvent e)
	{
		List<Entry> list;
		if (e == null || !ms_Listeners.TryGetValue(e.GetType(), out list))
			return;
		foreach (Entry entry in list.ToArray())
			if (list.Contains(entry))
				entry.call(e);
	}
}
