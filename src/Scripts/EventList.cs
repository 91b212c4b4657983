/*
 * A generic list that raises a parameterless UnityEvent after each item added through its own Add.
 */
using UnityEngine.Events;
using System.Collections.Generic;

[System.Serializable]
public class EventList<T> : List<T>
{
    [System.NonSerialized]
    public UnityEvent valueAddedEvent = new UnityEvent();

    public void Add(T val)
    {
        base.Add(val);
        valueAddedEvent.Invoke();
    }
}
