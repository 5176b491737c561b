/*
 * A floating label that caches its transform on Awake and sets its shown text through Show.
 */
using UnityEngine;

public class UIHUDText : MonoBehaviour {
    [SerializeField]
    UILabel _label;
    Transform _myTF;

    void Awake() {
        _myTF = transform;
    }

    /// <summary>
    /// Changing text.
    /// </summary>
    public void Show(string txt) {
        _label.text = txt;
    }
}
