/*
 * Single scene tornado kept as a static instance. SpawnTo reactivates it for twenty seconds and
 * tweens it horizontally to a target x. FixedUpdate hides it once that time passes, and a game
 * start hides it as well.
 */
using UnityEngine;

public class Tornado : MonoBehaviour {

    const float DURATION = 20f;

    static Tornado _instance;

    static float _stopTime;

    void Awake()
    {
        _instance = this;
        transform.localPosition = Vector3.zero;
        Hide();

        OnlineGameController.gameStartedEvent += Hide;
    }

    void FixedUpdate()
    {

        // FixedUpdate only runs while the object is active, so this check only applies after a
        // SpawnTo.
        if(Time.time > _stopTime)
        {
            Hide();
        }
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the static event from calling Hide on a destroyed tornado.
        OnlineGameController.gameStartedEvent -= Hide;
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }

    public static void SpawnTo(Vector3 pos)
    {
        if (_instance == null) return;

        SoundManager.PlaySFX("FLYBY_Missile", false);

        // Calling SpawnTo again while the tornado is shown pushes the stop time out to twenty
        // seconds from the new call.
        _stopTime = Time.time + DURATION;
        _instance.gameObject.SetActive(true);

        LeanTween.moveX(_instance.gameObject, pos.x, 1f).setEase(LeanTweenType.easeInOutCubic);

    }
}
