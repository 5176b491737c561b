/*
 * Small static holders shared across the game: per-level bonus HP, online status from Unity's
 * legacy Network flags, the player's rating, the current wind, and an enum counter.
 */
using UnityEngine;

public static class Constants
{
    /// <summary>
    /// Indexed by level - 1, so levels 1 to 5 get 0 to 400 extra HP.
    /// </summary>
    public static readonly int[] LEVEL_BONUS_HP = { 0, 100, 200, 300, 400 };
}

public static class MasterServerManager
{
    public static bool isOnline
    {
        get { return Network.isClient || Network.isServer; }
    }

    public static bool isOffline
    {
        get { return !isOnline; }
    }
}

public static class RankManager
{
    public static int rating = 1000;

    public static void AddRating(int added)
    {
        rating += added;
    }
}

public static class RobotManager
{
    public static string GetName(int characterId)
    {
        return CharacterDatabase.GetData(characterId).name;
    }
}

public static class OnlineGameRoundController
{
    public static Vector2 wind;

    public static Vector2 ChangeWind()
    {
        // Each component is drawn from -1 to 1, and the result is stored before it is returned.
        wind = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        return wind;
    }
}

public static class EnumUtils
{
    public static int GetCount<T>()
    {
        return System.Enum.GetValues(typeof(T)).Length;
    }
}
