/*
 * Shows one notification text and destroys itself after a fixed delay or when its index passes the
 * slot limit.
 */
using UnityEngine;
using System.Collections;

public class UIInGameNotificationSlot : MonoBehaviour {

	const int SHOW_SECONDS = 4;

	[SerializeField] UILabel _textLabel;

	int _index;
	public int index {
		get { return _index; }
		set {
			_index = value;
			// Equal to maxSlots already counts as out of range.
			if (_index >= UIInGameNotification.maxSlots)
				DestroySelf();
		}
	}

	void Start() {
		StartCoroutine(SelfDespawnCoroutine());
	}

	public void SetText(string s) {
		_textLabel.text = s;
	}

	public void DestroySelf() {
		StopAllCoroutines();
		Destroy(gameObject);
	}

	public IEnumerator SelfDespawnCoroutine() {
		yield return new WaitForSeconds(SHOW_SECONDS);
		DestroySelf();
	}
}
