/*
 * Listens to FloatTextManager and plays each FloatText it raises on the label, cutting short the
 * one already showing.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows each FloatText for its duration, the last fadeOutDuration of it fading out.
/// </summary>
public class UIFloatText : MonoBehaviour
{
    [SerializeField]
    UILabel _label;

    void Awake()
    {
        FloatTextManager.shownEvent += Show;
    }

    void OnDestroy()
    {
        FloatTextManager.shownEvent -= Show;
    }

    void Show(FloatText floatText)
    {
        StopAllCoroutines();
        StartCoroutine(ShowCoroutine(floatText));
    }

    IEnumerator ShowCoroutine(FloatText floatText)
    {
        _label.text = floatText.text;
        _label.alpha = 1f;
        _label.gameObject.SetActive(true);
        // Without fade-out the wait is the whole duration and the fade loop is skipped.
        float fadeOutDuration = floatText.doFadeOut ? floatText.fadeOutDuration : 0f;
        // For example, duration 3 with a fade of 1 holds full alpha for 2 seconds, then falls to 0
        // over the last second.
        yield return new WaitForSeconds(floatText.duration - fadeOutDuration);
        for (float time = 0; time < fadeOutDuration; time += Time.deltaTime)
        {
            _label.alpha = 1f - time / fadeOutDuration;
            yield return null;
        }
        _label.gameObject.SetActive(false);
    }
}
