/*
 * Holds a click count and a clicking flag; ClickCoroutine clears both 1.5 seconds after it starts.
 */
using System.Collections;
using UnityEngine;

public class UIGirl : MonoBehaviour
{
    private int _clickCount;
    private bool _isClicking;

    private void Start()
    {
        _clickCount = 0;
    }

    private IEnumerator ClickCoroutine()
    {
        yield return new WaitForSeconds(1.5f);
        _clickCount = 0;
        _isClicking = false;
    }
}
