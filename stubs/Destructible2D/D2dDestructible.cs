// Stand-in for Destructible2D's D2dDestructible: records the slices it is given; nothing is cut.
using UnityEngine;

namespace Destructible2D;

public class D2dDestructible : MonoBehaviour
{
    public int sliceCount;
    public Vector2 lastSliceStart, lastSliceEnd;

    public static void SliceAll(Vector2 start, Vector2 end, float thickness, Texture2D stampTex, float hardness)
    {
        foreach (var d in FindObjectsOfType<D2dDestructible>()) { d.sliceCount++; d.lastSliceStart = start; d.lastSliceEnd = end; }
    }
}
