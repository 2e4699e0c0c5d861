using UnityEngine;

/// <summary>
/// A link between two point objects of the LoadMapData editor tool, mDistance apart in world
/// units.
/// </summary>
public class LineData
{
    public GameObject mObj0;
    public GameObject mObj1;
    public float mDistance;
}
