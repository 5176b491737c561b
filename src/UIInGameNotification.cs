/*
 * Adds a slot from the prefab for each text, including one for each tank death, and pushes the
 * older slots down.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lines of news, the newest on top.
/// </summary>
public class UIInGameNotification : MonoBehaviour
{
    public static int maxSlots = 3;

    [SerializeField]
    GameObject _slotPrefab;
    List<UIInGameNotificationSlot> _slots = new List<UIInGameNotificationSlot>();

    void Awake()
    {
        Tank.diedEvent += OnTankDied;
    }

    void OnDestroy()
    {
        Tank.diedEvent -= OnTankDied;
    }

    void OnTankDied(Tank tank)
    {
        Show(tank.stateController.name + " is destroyed");
    }

    public void Show(string text)
    {
        // Slots destroyed elsewhere compare equal to null and are dropped before renumbering.
        _slots.RemoveAll(slot => slot == null);
        foreach (UIInGameNotificationSlot slot in _slots.ToArray())
        {
            // Older slots move one index further from the top; the new slot goes first in the
            // list.
            slot.index++;
        }
        UIInGameNotificationSlot newSlot = Instantiate(_slotPrefab, transform).GetComponent<UIInGameNotificationSlot>();
        newSlot.SetText(text);
        _slots.Insert(0, newSlot);
    }
}
