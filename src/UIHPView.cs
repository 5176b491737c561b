/*
 * Shows a tank's health as a bar fill by subscribing to that tank's HP change event. Awake stores
 * the latest instance in a static field for global access.
 */
using Abstractions;
using UnityEngine;

public class UIHPView : MonoBehaviour {
    public static UIHPView instance;
    public GameObject myPanel;

    public UISprite hpBar;

    Tank _targetTank;

    void Awake() {
        instance = this;
    }

    public void Show() {
        myPanel.SetActive(true);
    }

    public void Hide() {
        myPanel.SetActive(false);
    }

    public void SetTargetTank(Tank tank) {
        // Drops the previous tank's handler first, so only one tank drives the bar.
        UnsetMyHP();
        _targetTank = tank;
        _targetTank.hpController.hpChangeEvent += OnTankHPChange;
    }

    public void UnsetMyHP() {
        if (_targetTank != null) {
            _targetTank.hpController.hpChangeEvent -= OnTankHPChange;
            _targetTank = null;
        }
    }

    public void OnTankHPChange(float percentage) {
        hpBar.fillAmount = percentage;
    }
}
