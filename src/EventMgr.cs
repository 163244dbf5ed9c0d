/*
 * Keeps one shared registry of callbacks keyed by integer ID, in two forms. Plain events are lists
 * of GalvelioEvent handlers, and ThrowEvent gives all of them the same parameters. Link events
 * pass a bool through a chain: each GalvelioLinkEvent receives the state returned by the one
 * before it, and the GalvelioTrailEvent handlers then receive the final state. This lets an early
 * handler turn the state off for everything after it. Handlers run in registration order, and the
 * same delegate is not added twice under one ID.
 */
using System.Collections.Generic;

public class EventMgr
{
    private EventMgr() { }

    private static EventMgr _instance;
    /// <summary>
    /// Created on first access.
    /// </summary>
    public static EventMgr Instance { get { if (_instance == null) { _instance = new EventMgr(); } return _instance; } }

    private Dictionary<int, List<GalvelioEvent>> _events = new Dictionary<int, List<GalvelioEvent>>();
    private Dictionary<int, LinkEvent> _linkEvents = new Dictionary<int, LinkEvent>();

    public void RegisterEvent(int id, GalvelioEvent even)
    {
        if (_events.ContainsKey(id))
        {
            if (!_events[id].Contains(even))
                _events[id].Add(even);
        }
        else
        {
            List<GalvelioEvent> events = new List<GalvelioEvent>();
            events.Add(even);
            _events[id] = events;
        }
    }

    public void RemoveEvent(int id, GalvelioEvent even)
    {
        if (_events.ContainsKey(id))
        {
            if (_events[id].Contains(even))
                _events[id].Remove(even);
        }
    }

    /// <summary>
    /// Any id of zero or below, including the default -1, clears every ID's list; a positive id
    /// empties only that ID's list.
    /// </summary>
    public void ClearEvents(int id = -1)
    {
        if (id > 0)
        {
            if (_events.ContainsKey(id))
                _events[id].Clear();
        }
        else
            _events.Clear();
    }

    /// <summary>
    /// Nothing happens for an ID with no registered handlers; the params array is handed unchanged
    /// to each handler.
    /// </summary>
    public void ThrowEvent(int id, params object[] param)
    {
        if (_events.ContainsKey(id))
        {
            List<GalvelioEvent> events = _events[id];
            for (int i = 0; i < events.Count; i++)
            {
                events[i](param);
            }
        }
    }

    /// <summary>
    /// Creates the LinkEvent for an ID on first use, so registering a link or trail handler works
    /// for a new ID.
    /// </summary>
    private LinkEvent GetLinkEvent(int id)
    {
        if (!_linkEvents.ContainsKey(id))
        {
            _linkEvents[id] = new LinkEvent(id);
        }
        return _linkEvents[id];
    }

    public void RegisterLinkEvent(int id, GalvelioLinkEvent e)
    {
        LinkEvent linkEvent = GetLinkEvent(id);
        linkEvent.AddLinkEvent(e);
    }

    public void RegisterTrailEvent(int id, GalvelioTrailEvent e)
    {
        LinkEvent linkEvent = GetLinkEvent(id);
        linkEvent.AddTrailEvent(e);
    }

    /// <summary>
    /// Drops the whole LinkEvent. RemoveAllLinkEvent and RemoveAllTrailEvent differ: they empty one
    /// list and keep the entry.
    /// </summary>
    public void ClearLinkEvent(int id)
    {
        if (_linkEvents.ContainsKey(id))
            _linkEvents.Remove(id);
    }

    public void RemoveAllLinkEvent(int id)
    {
        if (_linkEvents.ContainsKey(id))
        {
            _linkEvents[id].RemoveAllLinkEvent();
        }
    }

    public void RemoveLinkEvent(int id, GalvelioLinkEvent e)
    {
        if (_linkEvents.ContainsKey(id))
            _linkEvents[id].RemoveLinkEvent(e);
    }

    public void RemoveAllTrailEvent(int id)
    {
        if (_linkEvents.ContainsKey(id))
            _linkEvents[id].RemoveAllTrailEvent();
    }

    public void RemoveTrailEvent(int id, GalvelioTrailEvent e)
    {
        if (_linkEvents.ContainsKey(id))
            _linkEvents[id].RemoveTrailEvent(e);
    }

    /// <summary>
    /// state defaults to true; an unknown ID is ignored.
    /// </summary>
    public void ThrowLinkEvent(int id, bool state = true)
    {
        if (_linkEvents.ContainsKey(id))
            _linkEvents[id].ThrowEvent(state);
    }
}

class LinkEvent
{
    private int _id;
    public int ID { get { return _id; } }

    List<GalvelioLinkEvent> _linkEvents;
    List<GalvelioTrailEvent> _trailEvents;

    public LinkEvent(int id)
    {
        _id = id;
        _linkEvents = new List<GalvelioLinkEvent>();
        _trailEvents = new List<GalvelioTrailEvent>();
    }

    public void AddLinkEvent(GalvelioLinkEvent e)
    {
        if (!_linkEvents.Contains(e))
            _linkEvents.Add(e);
    }

    public void RemoveLinkEvent(GalvelioLinkEvent e)
    {
        if (_linkEvents.Contains(e))
            _linkEvents.Remove(e);
    }

    public void RemoveAllLinkEvent()
    {
        _linkEvents.Clear();
    }

    public void AddTrailEvent(GalvelioTrailEvent e)
    {
        if (!_trailEvents.Contains(e))
            _trailEvents.Add(e);
    }

    public void RemoveTrailEvent(GalvelioTrailEvent e)
    {
        if (_trailEvents.Contains(e))
            _trailEvents.Remove(e);
    }

    public void RemoveAllTrailEvent()
    {
        _trailEvents.Clear();
    }

    /// <summary>
    /// Each handler's return value becomes the next handler's input. For example, with two handlers
    /// where the first returns false, the second receives false, and its result is returned.
    /// </summary>
    public bool ThrowLinkEvent(bool state)
    {
        for (int i = 0; i < _linkEvents.Count; i++)
        {
            state = _linkEvents[i](state);
        }

        return state;
    }

    public void ThrowTrailEvent(bool state)
    {
        for (int i = 0; i < _trailEvents.Count; i++)
        {
            _trailEvents[i](state);
        }
    }

    /// <summary>
    /// Trail handlers run after all link handlers and see only the chain's final state.
    /// </summary>
    public void ThrowEvent(bool state)
    {
        state = ThrowLinkEvent(state);
        ThrowTrailEvent(state);
    }
}
