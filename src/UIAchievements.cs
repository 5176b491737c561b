/*
 * Scroll page with one slot per Achievement enum value, each slot set from its index; it toggles
 * whenever AchievementManager's UI event fires while enabled.
 */
using UnityEngine;

public class UIAchievements : UIScrollPage {
    
	protected override void Awake () {
        base.Awake();
        _numSlots = EnumUtils.GetCount<Achievement>();
    }

    void OnEnable() {
        AchievementManager.uiToggledEvent += Toggle;
    }

    void OnDisable() {
        AchievementManager.uiToggledEvent -= Toggle;
    }
    
    protected override void InitSlot (GameObject go, int index) {
        UIAchievementSlot slot = go.GetComponent<UIAchievementSlot>();
        slot.Set (index);
    }


}
