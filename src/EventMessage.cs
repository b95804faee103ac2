/*
 * Serializable message that pairs a game event name with optional account info and an untyped
 * payload. The shorter constructors leave userAccountInfo and data null.
 */
using PlayFab.ClientModels;

[System.Serializable]
public class EventMessage
{
    public GameEventName eventName;

    public UserAccountInfo userAccountInfo;

    /// <summary>
    /// Plain object, so a receiver has to cast it to whatever type the sender stored.
    /// </summary>
    public object data;

    // Use this for initialization
    public EventMessage(GameEventName eventName, UserAccountInfo info, object data)
    {
        this.eventName = eventName;
        this.userAccountInfo = info;
        this.data = data;
    }

    public EventMessage(GameEventName eventName, object data)
    {
        this.eventName = eventName;
        this.data = data;
    }

    public EventMessage(GameEventName eventName)
    {
        this.eventName = eventName;
    }
}
