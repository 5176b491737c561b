/*
 * Runs the rounds of a match through static events. StartGame zeroes the scores, clears ready
 * flags and revives every tank at a safe spawn point. Each death then scores for the other team,
 * and reaching winningScore calls CompleteGame, which stops damage, asks robots to get ready and
 * locks the camera. After the ready click, Update restarts the game once every robot is ready.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A game runs until a team has winningScore kills; the next starts after the ending's ready once
/// every robot is ready too, or at once on restart.
/// </summary>
public class OnlineGameController : MonoBehaviour
{
    public static event UnityAction gameStartedEvent;
    public static event UnityAction preGameCompletedEvent;
    public static event UnityAction gameCompletedEvent;

    public static int redScore;
    public static int blueScore;
    public static Team winner;

    public int winningScore = 3;
    bool _isGaming;
    bool _isWaitingForReady;

    void Awake()
    {
        // These subscriptions are to static events, so OnDestroy must remove them or a destroyed
        // controller would still be called.
        Tank.diedEvent += OnTankDied;
        UIEnding.readyClickedEvent += OnReadyClicked;
        UIEnding.restartedEvent += StartGame;
    }

    void OnDestroy()
    {
        Tank.diedEvent -= OnTankDied;
        UIEnding.readyClickedEvent -= OnReadyClicked;
        UIEnding.restartedEvent -= StartGame;
    }

    void Update()
    {
        // TrueForAll is true for an empty list, so with no robots the game restarts on the frame
        // after the click.
        if (_isWaitingForReady && RobotTank.allRobotTanks.TrueForAll(robot => robot.stateController.isReadyInEnding))
        {
            StartGame();
        }
    }

    public void StartGame()
    {
        _isGaming = true;
        _isWaitingForReady = false;
        redScore = 0;
        blueScore = 0;
        foreach (Tank tank in FindObjectsOfType<Tank>())
        {
            tank.stateController.SetReadyInEnding(false);
            // Tanks revive one by one, so a later tank's safe spawn already counts the earlier
            // ones, which are alive at their new positions.
            tank.ReviveAt(MapManager.GetSafeSpawnPosition(tank.stateController.team));
        }
        ZoomCamera.ToggleLockCamera(false);
        if (gameStartedEvent != null)
        {
            gameStartedEvent();
        }
    }

    void OnTankDied(Tank tank)
    {
        if (!_isGaming)
        {
            return;
        }
        // A kill scores for the other team.
        if (tank.stateController.team == Team.Red)
        {
            blueScore++;
        }
        else
        {
            redScore++;
        }
        // Example with winningScore 3: a third Red death makes blueScore 3, and Blue wins.
        if (redScore >= winningScore || blueScore >= winningScore)
        {
            CompleteGame(redScore >= winningScore ? Team.Red : Team.Blue);
        }
    }

    public void CompleteGame(Team winnerTeam)
    {
        // This fires before _isGaming and winner change, so its handlers still see the previous
        // winner.
        if (preGameCompletedEvent != null)
        {
            preGameCompletedEvent();
        }
        _isGaming = false;
        winner = winnerTeam;
        foreach (Tank tank in FindObjectsOfType<Tank>())
        {
            // Tank.Damage ignores hits while this flag is false.
            tank.stateController.isGamingStateGaming = false;
        }
        foreach (RobotTank robot in RobotTank.allRobotTanks)
        {
            robot.WaitAndSetReadyInEnding();
        }
        ZoomCamera.ToggleLockCamera(true);
        if (gameCompletedEvent != null)
        {
            gameCompletedEvent();
        }
    }

    void OnReadyClicked()
    {
        _isWaitingForReady = true;
    }
}
