using UnityEngine;

/// <summary>
/// Shows the team scores.
/// </summary>
public class UIScoreboard : MonoBehaviour
{
    // Where each team's score label is.
    public static Vector3 redScorePos;
    public static Vector3 blueScorePos;

    [SerializeField]
    UILabel _redScoreLabel;
    [SerializeField]
    UILabel _blueScoreLabel;

    void Awake()
    {
        redScorePos = _redScoreLabel.transform.position;
        blueScorePos = _blueScoreLabel.transform.position;
    }

    void Update()
    {
        _redScoreLabel.text = OnlineGameController.redScore.ToString();
        _blueScoreLabel.text = OnlineGameController.blueScore.ToString();
    }
}
