/*
 * Keeps the latest MapManager as a static instance so that static calls can read its spawn arrays;
 * Awake sets it, and isInDojo reads false until then. GetSafeSpawnPosition scores each of the
 * team's spawn points by the distance to its nearest living enemy and keeps the highest score.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{
    static MapManager _instance;

    public bool isDojo;
    // One per team, by the team's number.
    public Vector3[] dojoSpawnPositions;
    public Vector3[] redSpawnPositions;
    public Vector3[] blueSpawnPositions;

    public static bool isInDojo
    {
        get { return _instance != null && _instance.isDojo; }
    }

    void Awake()
    {
        _instance = this;
    }

    public static Vector3 GetDojoSpawnPosition(Team team)
    {
        return _instance.dojoSpawnPositions[(int)team];
    }

    /// <summary>
    /// The team's spawn point farthest from the nearest living enemy tank.
    /// </summary>
    public static Vector3 GetSafeSpawnPosition(Team team)
    {
        Vector3[] positions = team == Team.Red ? _instance.redSpawnPositions : _instance.blueSpawnPositions;
        // The array needs at least one point. With no living enemy every score is infinity, and
        // since only a strictly greater score replaces the best, the first point wins.
        Vector3 safest = positions[0];
        float safestDist = Mathf.NegativeInfinity;
        foreach (Vector3 pos in positions)
        {
            float nearestDist = Mathf.Infinity;
            foreach (Tank tank in FindObjectsOfType<Tank>())
            {
                if (tank.stateController.team != team && tank.stateController.isAlive)
                {
                    nearestDist = Mathf.Min(nearestDist, Vector3.Distance(pos, tank.myTF.position));
                }
            }
            if (nearestDist > safestDist)
            {
                safest = pos;
                safestDist = nearestDist;
            }
        }
        return safest;
    }
}
