using System;
using System.Collections.Generic;

/// <summary>
/// Holds a script's event listeners so that they can be registered together and removed with one call.
/// </summary>
public class ZEventBank
{
	/// <summary>
	/// One listener for one event type, able to add itself to ZEventSystem and remove itself again.
	/// </summary>
	public class ListenerSet
	{
		readonly Action m_Add;
		readonly Action m_Remove;

		public ListenerSet(Action add, Action remove)
		{
			m_Add = add;
			m_Remove = remove;
		}

		public void Add()
		{
			m_Add();
		}

		public void Remove()
		{
			m_Remove();
		}
	}

	List<ListenerSet> m_Listeners = new List<ListenerSet>();

	public ZEventBank(params ListenerSet[] listeners)
	{
		foreach (ListenerSet listener in listeners)
			Add(listener);
	}

	public static ListenerSet Listener<T>(Action<T> listener) where T : ZGameEvent
	{
		return new ListenerSet(() => ZEventSystem.AddListener(listener), () => ZEventSystem.RemoveListener(listener));
	}

	public void Add(ListenerSet listener)
	{
		listener.Add();
		m_Listeners.Add(listener);
	}

	public void RemoveAll()
	{
		foreach (ListenerSet listener in m_Listeners)
			listener.Remove();
		m_Listeners.Clear();
	}
}
