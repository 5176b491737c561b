// Stand-in for the NGUI kit: UILabel, UISprite and NGUITools.DestroyChildren.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    /// <summary>
    /// Stored only; NGUI's label redraws.
    /// </summary>
    public string text = "";
    public Color color = new Color(1, 1, 1);
    public float alpha { get => color.a; set => color.a = value; }
}

public class UISprite : MonoBehaviour
{
    public int width;
    public float fillAmount { get; set => field = Mathf.Clamp01(value); } = 1f;
}

public static class NGUITools
{
    public static void DestroyChildren(Transform t)
    {
        foreach (Transform child in t) { child.parent = null; Object.Destroy(child.gameObject); }
    }
}
