/*
 * Fills one slot of the end-of-game screen with a player's name, score, rating and rating change,
 * plus a copy of their tank's view. SetInfo shows the slot and rebuilds the tank icon.
 * UpdateRatingLabel marks the slot occupied first, so the name and score become visible along with
 * the rating. Rating widgets appear only once the core tutorials are completed.
 */
using UnityEngine;

public class UIEndingSlot : MonoBehaviour
{
    [SerializeField]
    private UILabel _nameLabel;

    [SerializeField]
    private UILabel _scoreLabel;

    [SerializeField]
    private UILabel _ratingLabel;
    [SerializeField]
    private UILabel _ratingChangeLabel;

    [SerializeField]
    private GameObject _iconHolderGO;

    [SerializeField]
    private GameObject _trophyGO;

    [SerializeField]
    private bool _isFacingRight = true;

    public void UpdateRatingLabel(int newRating, int addedRating)
    {
        ToggleOccupied();

        // A change of zero counts as positive, so 0 displays as a green "+0" and -3 as a red "-3".
        bool isPositive = addedRating >= 0;

        _ratingLabel.text = newRating.ToString();
        _ratingChangeLabel.color = isPositive ? Color.green : Color.red;
        _ratingChangeLabel.text = isPositive ? "+" + addedRating : addedRating.ToString();
    }

    public void ToggleOccupied(bool isOccupied = true)
    {
        _nameLabel.gameObject.SetActive(isOccupied);
        _scoreLabel.gameObject.SetActive(isOccupied);
        // Rating, change and trophy show only when the slot is occupied and the core tutorials are
        // completed.
        ToggleRatingGO(TutorialManager.areCoreTutorialsCompleted && isOccupied);
    }

    private void ToggleRatingGO(bool isShown = true)
    {
        _ratingLabel.gameObject.SetActive(isShown);
        _ratingChangeLabel.gameObject.SetActive(isShown);
        _trophyGO.SetActive(isShown);
    }

    public void DestroyAttachedTank()
    {
        NGUITools.DestroyChildren(_iconHolderGO.transform);
    }

    public void SetInfo(Tank tank)
    {
        gameObject.SetActive(true);
        _nameLabel.text = tank.stateController.name;
        _scoreLabel.text = tank.stateController.gameScore.ToString();
        // Clearing first keeps repeated SetInfo calls from stacking several tank copies in the
        // holder.
        NGUITools.DestroyChildren(_iconHolderGO.transform);
        tank.DuplicateViewToUI(_iconHolderGO, 20f, _isFacingRight);
    }
}
