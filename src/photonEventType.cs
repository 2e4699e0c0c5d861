/// <summary>
/// Holds a single event kind, kill, with the value 0.
/// </summary>
public enum photonEventType : int
{
    photonEventType_kill = 0,
}
