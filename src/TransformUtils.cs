using UnityEngine;

public static class TransformUtils
{
    /// <summary>
    /// The active object at a path of names from a root, e.g. "UI/Fire"; null when there is none.
    /// </summary>
    public static Transform GetTransformByPath(string path, char separator)
    {
        GameObject go = GameObject.Find(path.Replace(separator, '/'));
        return go == null ? null : go.transform;
    }
}
