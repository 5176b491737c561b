using UnityEngine;

/// <summary>
/// Sync calls of a tank. There are no other peers here, so each applies the change to this tank.
/// </summary>
public class TankRPC
{
    Tank _tank;

    public TankRPC(Tank tank)
    {
        _tank = tank;
    }

    public void SetTeamSync(int team)
    {
        _tank.stateController.team = (Team)team;
    }

    public void SyncSetDojoPosition(Vector3 pos)
    {
        _tank.stateController.SetDojoSpawnPosition(pos);
    }

    public void SyncSpawnAt(Vector3 pos)
    {
        _tank.ReviveAt(pos);
    }

    public void SyncSetRating(int rating)
    {
        _tank.stateController.rating = rating;
    }

    public void SyncSetBasicInfo(string name, int level)
    {
        _tank.stateController.name = name;
        _tank.stateController.level = level;
        _tank.hpController.SetToFull();
    }

    public void SetTankIdSync(int characterId, int skinId, int headId, int mouthId, int wheelId, int backId)
    {
        _tank.viewController.SetTankId(characterId, skinId, headId, mouthId, wheelId, backId);
    }

    public void ShowEmotionSync(int index)
    {
        _tank.tankEmotion.ShowEmotion(index);
    }

    /// <summary>
    /// Moves at the given speed, but takes no longer than time.
    /// </summary>
    public void SyncTweenMoveTo(Vector2 pos, float time, float speed)
    {
        float duration = Mathf.Min(time, Vector2.Distance(_tank.GetPosition(), pos) / speed);
        LeanTween.move(_tank.gameObject, pos, duration);
    }

    public void SyncTeleportTo(Vector3 pos)
    {
        _tank.TeleportTo(pos);
    }

    public void SyncSetWindChangerAngle(Vector2 wind)
    {
        OnlineGameRoundController.wind = wind;
        foreach (WindChanger windChanger in Object.FindObjectsOfType<WindChanger>())
        {
            windChanger.SetDirection(wind);
        }
    }
}
