public enum Team
{
    Red, Blue
}

public static class TeamManager
{
    static int _numTeamsGiven;

    /// <summary>
    /// Red, Blue, Red, ... counted from the room's entry.
    /// </summary>
    public static Team GetNextTeam()
    {
        return (Team)(_numTeamsGiven++ % 2);
    }

    public static void Reset()
    {
        _numTeamsGiven = 0;
    }
}
