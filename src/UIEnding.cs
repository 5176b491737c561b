/*
 * Stays hidden until OnlineGameController reports the game completed. It then fills the slots from
 * the scene's tanks, moves each tank's rating up or down by a fixed amount and raises showedEvent.
 * The Ready and Restart buttons hide it again and raise their own events.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The ending: one slot per tank, with its rating's change for the game.
/// </summary>
public class UIEnding : UIBase
{
    /// <summary>
    /// Added for the winning team's tanks and subtracted for all others.
    /// </summary>
    const int RATING_CHANGE = 20;

    public static event UnityAction showedEvent;
    public static event UnityAction readyClickedEvent;
    public static event UnityAction restartedEvent;

    [SerializeField]
    UIEndingSlot[] _slots;

    void Awake()
    {
        OnlineGameController.gameCompletedEvent += ShowResult;
    }

    void Start()
    {
        Hide();
    }

    void OnDestroy()
    {
        OnlineGameController.gameCompletedEvent -= ShowResult;
    }

    void ShowResult()
    {
        Show();
        Tank[] tanks = FindObjectsOfType<Tank>();
        // Slots beyond the number of tanks are marked unoccupied, and tanks beyond the number of
        // slots get no slot and no rating change.
        for (int i = 0; i < _slots.Length; i++)
        {
            if (i >= tanks.Length)
            {
                _slots[i].ToggleOccupied(false);
                continue;
            }
            _slots[i].SetInfo(tanks[i]);
            int change = tanks[i].stateController.team == OnlineGameController.winner ? RATING_CHANGE : -RATING_CHANGE;
            // The local player's change goes through RankManager and the tank shows its rating;
            // another tank just adds the change, e.g. 1000 becomes 980 after a loss.
            if (tanks[i].isMyTank)
            {
                RankManager.AddRating(change);
                tanks[i].stateController.rating = RankManager.rating;
            }
            else
            {
                tanks[i].stateController.rating += change;
            }
            _slots[i].UpdateRatingLabel(tanks[i].stateController.rating, change);
        }
        if (showedEvent != null)
        {
            showedEvent();
        }
    }

    public void OnReadyClick()
    {
        Hide();
        if (readyClickedEvent != null)
        {
            readyClickedEvent();
        }
    }

    public void OnRestartClick()
    {
        Hide();
        if (restartedEvent != null)
        {
            restartedEvent();
        }
    }
}
