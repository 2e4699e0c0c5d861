/// <summary>
/// What a TimeEvent does to its objects when its time comes (the TimeEvent.mEventType inspector
/// field).
/// </summary>
public enum TimeEvent_type
{
    TimeEvent_type_activeObject = 0,
    TimeEvent_type_disActiveObject,
    TimeEvent_type_destoryObject,
}
