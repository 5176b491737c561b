/*
 * Spawns floating UI texts and particles in response to static tank events, converting world
 * positions to positions in front of the UI camera. Handlers are subscribed in Awake and removed
 * in OnDestroy, so a destroyed instance stops receiving these static events. Every text goes
 * through Show, which spawns a prefab clone, flattens its z, sets its text and plays a sound keyed
 * by that text.
 */
using Abstractions;
using UnityEngine;

public class UIHUDTexts : MonoBehaviour {
    [SerializeField]
    Transform _damageTextTF;
    [SerializeField]
    Transform _healTextTF;
    [SerializeField]
    Transform _goodShootTextTF;
    [SerializeField]
    Transform _shotBonusTF;
    [SerializeField]
    Transform _negativeTF;
    [SerializeField]
    Transform _killStreakTF;
    [SerializeField]
    Transform _emoteTF;
    [SerializeField]
    Camera _uiCam;
    float _lastEmoteTime;
    static float _lastHitTime = 0;

    private void Awake() {
        // Falls back to a camera on this object or a parent when none is assigned.
        if (_uiCam == null) {
            _uiCam = GetComponentInParent<Camera>();
        }
        Tank.damagedEvent += ShowDamage;
        Tank.diedEvent += ShowParticles;
        PlayerTank.damagedByMyTankEvent += ShowDamageScore;
        TankEmotion.emotionTextShownEvent += ShowEmotionText;
    }

    private void OnDestroy() {
        Tank.damagedEvent -= ShowDamage;
        Tank.diedEvent -= ShowParticles;
        PlayerTank.damagedByMyTankEvent -= ShowDamageScore;
        TankEmotion.emotionTextShownEvent -= ShowEmotionText;
    }

    void ShowDamage(Vector2 worldPos, int dmg) {

        // Positive damage shows as a negative number, so 30 gives "-30". Zero or negative damage
        // counts as healing, so -20 gives "+20" and 0 gives "+0".
        if (dmg > 0) {
            Show(worldPos + Vector2.up * 15, (-dmg).ToString(), _damageTextTF);
        } else
            Show(worldPos + Vector2.up * 15, "+" + -dmg, _healTextTF);
    }

    void ShowEmotionText(Vector3 pos, string txt) {
        // Throttles emotes for this instance to at most one per 2.5 seconds.
        if (Time.time - _lastEmoteTime > 2.5f) {
            Show(pos, txt, _emoteTF);
            _lastEmoteTime = Time.time;
        }
    }

    /// <summary>
    /// Shows a text at the given world position on the UI cam.
    /// </summary>
    void Show(Vector2 worldPos, string txt, Transform textPrefabTF) {
        if (!string.IsNullOrEmpty(txt)) {
            var uiPos = (Vector2)WorldToUIPosition(worldPos);
            var clone = ObjectsGenerator.SpawnObject(textPrefabTF, uiPos, "UI");
            clone.localPosition = new Vector3(clone.localPosition.x, clone.localPosition.y, 0);
            clone.GetComponent<UIHUDText>().Show(txt);
            SoundManager.PlaySFX(txt);
        }
    }

    void ShowDamageScore(DamageScore ds, Vector2 pos) {
        Transform textTF = (ds.text.Contains("-")) ? _negativeTF : _shotBonusTF;
        Show(pos + Vector2.up * 20, ds.ToString(), textTF);
    }

    void ShowParticles(Tank tank) {
        try {
            // Particles from a red tank fly toward the blue score position, and those from any
            // other team fly toward the red one.
            var endPos = tank.stateController.team == Team.Red ? UIScoreboard.blueScorePos : UIScoreboard.redScorePos;
            Color color = tank.stateController.team == Team.Red ? new Color(0.4f, 0.7f, 1f) : new Color(1, 0.4f, 0.7f);
            var uiPos = (Vector2)WorldToUIPosition(tank.transform.position);
            var particleTF = ObjectsGenerator.SpawnObject(_killStreakTF, uiPos, "UI");
            particleTF.GetComponent<ParticleSystem>().startColor = color;
            LeanTween.move(particleTF.gameObject, endPos, 1).setEase(LeanTweenType.easeInBack);
        } catch {
            Debug.LogError("Particles not shown");
        }
    }

    public Vector3 WorldToUIPosition(Vector3 targetPos) {
        // Maps through viewport space, from main-camera world coordinates to viewport coordinates
        // to UI-camera world coordinates. Without a UI camera, the viewport coordinates are
        // returned.
        var uiPos = Camera.main.WorldToViewportPoint(targetPos);
        if (_uiCam != null) {
            uiPos = _uiCam.ViewportToWorldPoint(uiPos);
        }
        uiPos.z = 0;
        
        return uiPos;
    }
}
