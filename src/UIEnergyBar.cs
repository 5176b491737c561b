/*
 * Shows the player's energy as a bar and a number, and regenerates energy while the player's tank
 * is alive. Awake subscribes to game and UI events: some show the bar and others hide it. Tank
 * death zeroes energy and stops regeneration. Tank reset restores the default energy and restarts
 * a coroutine that adds one energy every 1.8 seconds. Each energy change from EnergyController
 * redraws the bar. OnDestroy removes exactly the handlers Awake added.
 */
using System.Collections;
using UnityEngine;

public class UIEnergyBar : UIBase
{
    /// <summary>
    /// Bar width in pixels at 10 energy.
    /// </summary>
    private const int BAR_WIDTH = 285;

    [SerializeField]
    private UISprite _energyBarSprite;

    [SerializeField]
    private UILabel _energyLabel;

    private Animation _myAnim;

    private IEnumerator _autoGenerationCoroutine;

    // Unity functions

    private void Awake()
    {
        _myAnim = GetComponent<Animation>();

        OnlineGameManager.roomEnteredEvent += Show;
        OnlineGameController.gameStartedEvent += Show;
        UIEnding.readyClickedEvent += Show;
        SkillManager.skillDeselectedEvent += Show;
        UIPowerBar.hidEvent += Show;
        UITester.enableUIEvent += Show;

        OnlineGameController.gameCompletedEvent += Hide;
        OnlineGameController.preGameCompletedEvent += Hide;
        SkillManager.skillSelectedEvent += Hide;
        UIEnding.showedEvent += Hide;

        PlayerTank.myTankDiedEvent += StopGeneration;
        PlayerTank.myTankResetEvent += StartGeneration;

        EnergyController.energyChangedEvent += OnEnergyChange;
    }

    private void Start()
    {
        // The bar starts hidden until one of the show events fires.
        Hide();
    }

    private void OnDestroy()
    {
        OnlineGameManager.roomEnteredEvent -= Show;
        OnlineGameController.gameStartedEvent -= Show;
        UIEnding.readyClickedEvent -= Show;
        SkillManager.skillDeselectedEvent -= Show;
        UIPowerBar.hidEvent -= Show;
        UITester.enableUIEvent -= Show;

        OnlineGameController.gameCompletedEvent -= Hide;
        OnlineGameController.preGameCompletedEvent -= Hide;
        SkillManager.skillSelectedEvent -= Hide;
        UIEnding.showedEvent -= Hide;

        PlayerTank.myTankDiedEvent -= StopGeneration;
        PlayerTank.myTankResetEvent -= StartGeneration;

        EnergyController.energyChangedEvent -= OnEnergyChange;
    }

    // Events

    private void Show(float dump)
    {
        // Adapter so events carrying a float can call Show; the argument is ignored.
        Show();
    }

    public override void Show()
    {
        base.Show();
    }

    private void Hide(CardItem dump)
    {
        // Adapter for events carrying a CardItem; the argument is ignored.
        Hide();
    }

    // Methods

    private void StartGeneration()
    {
        // Stopping before starting means a reset during regeneration leaves only one coroutine
        // running.
        EnergyController.SetToDefault();
        StopAutoGenerationCoroutine();
        StartAutoGenerationCoroutine();
    }

    private void StopGeneration()
    {
        EnergyController.SetToZero();
        StopAutoGenerationCoroutine();
    }

    private void StartAutoGenerationCoroutine()
    {
        _autoGenerationCoroutine = DoAutoGenerationCoroutine();
        StartCoroutine(_autoGenerationCoroutine);
    }

    private void StopAutoGenerationCoroutine()
    {
        // The field is null until the first start, so a death before any reset skips
        // StopCoroutine.
        if (_autoGenerationCoroutine != null)
        {
            StopCoroutine(_autoGenerationCoroutine);
        }
    }

    /// <summary>
    /// Runs until stopped; the first increment comes 1.8 seconds after the start.
    /// </summary>
    public IEnumerator DoAutoGenerationCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.8f);
            EnergyController.Increment();
        }
    }

    public void OnEnergyChange(int energy)
    {
        // Float division keeps fractions: 4 energy gives 4 / 10 * 285 = 114 pixels, where integer
        // division would give 0.
        int width = (int)(energy / 10f * BAR_WIDTH);

        // When the width truncates to 0, the sprite is disabled rather than drawn at zero width.
        _energyBarSprite.enabled = width > 0;
        _energyBarSprite.width = width;
        _energyLabel.text = energy.ToString();
        // On each change the label snaps to half size, then springs back to full size over 0.5
        // seconds.
        _energyLabel.transform.localScale = Vector3.one * .5f;
        LeanTween.scale(_energyLabel.gameObject, Vector3.one, .5f).setEase(LeanTweenType.easeOutElastic);
    }
}
