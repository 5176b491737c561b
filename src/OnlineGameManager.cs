using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(OnlineGameController))]
public class OnlineGameManager : MonoBehaviour
{
    public static event UnityAction roomEnteredEvent;

    public GameObject robotPrefab;
    public int numRobots = 1;

    /// <summary>
    /// Teams start over with my tank, the room's robots are made, and the game starts.
    /// </summary>
    public void EnterRoom()
    {
        TeamManager.Reset();
        foreach (PlayerTank tank in FindObjectsOfType<PlayerTank>())
        {
            tank.tankRPC.SetTeamSync((int)TeamManager.GetNextTeam());
        }
        for (int i = 0; i < numRobots; i++)
        {
            Instantiate(robotPrefab);
        }
        if (roomEnteredEvent != null)
        {
            roomEnteredEvent();
        }
        GetComponent<OnlineGameController>().StartGame();
    }
}
