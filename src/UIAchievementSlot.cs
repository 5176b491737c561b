/*
 * Labels a slot with the name of the Achievement numbered index.
 */
using UnityEngine;

public class UIAchievementSlot : MonoBehaviour
{
    [SerializeField]
    UILabel _label;

    public void Set(int index)
    {
        _label.text = ((Achievement)index).ToString();
    }
}
