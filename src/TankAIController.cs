/*
 * Makes a robot's choices from its TankAI settings. It picks a rating near the player's, which
 * sets how many cards the robot uses and its level, then hands out weapons in turn, targets the
 * nearest living enemy, moves into cannon range and works out the power of a 45-degree lob.
 * SetTankAI must come first, since SetCards and the aiming, moving and spawn methods read _tankAI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class TankAIController
{
    const int RATING_SPREAD = 100;
    const int RATING_PER_CARD = 500;
    const int RATING_PER_LEVEL = 500;
    const float GRAVITY = 9.81f;
    const float MAX_SPEED = 25f;

    public int rating;
    TankAI _tankAI;
    List<CardItem> _cards = new List<CardItem>();
    int _nextCardIndex;

    public void SetTankAI(TankAI tankAI)
    {
        _tankAI = tankAI;
    }

    /// <summary>
    /// Near the player's rating.
    /// </summary>
    public void SetRating(int playerRating)
    {
        // Random.Range on ints excludes the upper bound, so the spread is -100 to 100; a player
        // rating of 50 gives at most 150 and never less than 0.
        rating = Mathf.Max(0, playerRating + Random.Range(-RATING_SPREAD, RATING_SPREAD + 1));
    }

    /// <summary>
    /// One card, and one more of the AI's cards for each RATING_PER_CARD.
    /// </summary>
    public void SetCards(int rating)
    {
        // Example: rating 1200 gives 1 + 2 = 3 cards, cut to the number of cards the TankAI has.
        int count = Mathf.Min(_tankAI.cards.Length, 1 + rating / RATING_PER_CARD);
        _cards = new List<CardItem>(_tankAI.cards).GetRange(0, count);
        _nextCardIndex = 0;
    }

    /// <summary>
    /// The next card in turn, and null once after the last one.
    /// </summary>
    public CardItem GetNextWeapon()
    {
        // With two cards the calls return A, B, null, then A again, so a null marks each full
        // round.
        if (_nextCardIndex >= _cards.Count)
        {
            _nextCardIndex = 0;
            return null;
        }
        return _cards[_nextCardIndex++];
    }

    public bool ShootShotGun(CardItem card)
    {
        Tank enemy = GetNearestEnemy();
        if (enemy == null || Vector2.Distance(enemy.GetPosition(), _tankAI.tank.GetPosition()) > _tankAI.gunRange)
        {
            return false;
        }
        Vector2 dir = enemy.GetPosition() - _tankAI.tank.GetPosition();
        _tankAI.tank.gunController.SetWeapon(card);
        // Aims straight at the enemy with full power; a return of false tells the caller nothing
        // was fired.
        _tankAI.tank.gunController.Shoot(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg, 1f);
        return true;
    }

    /// <summary>
    /// Lobs the set weapon at 45 degrees with the power that lands it on the nearest enemy.
    /// </summary>
    public void ShootCannon(bool isAccurate)
    {
        Tank enemy = GetNearestEnemy();
        if (enemy == null)
        {
            return;
        }
        float dx = enemy.GetPosition().x - _tankAI.tank.GetPosition().x;
        float angle = dx < 0 ? 135f : 45f;
        if (!isAccurate)
        {
            angle += Random.Range(-_tankAI.aimError, _tankAI.aimError);
        }
        // On level ground a 45-degree shot reaches v squared over g, so v = sqrt(g * |dx|). For dx
        // = 10 that is about 9.9, or 0.4 of MAX_SPEED; beyond about 63.7 units the ratio stays at
        // 1.
        float speed = Mathf.Sqrt(GRAVITY * Mathf.Abs(dx));
        _tankAI.tank.gunController.Shoot(angle, Mathf.Min(1f, speed / MAX_SPEED));
    }

    /// <summary>
    /// Drives toward the nearest enemy until it is within cannon range.
    /// </summary>
    public void Move()
    {
        Tank enemy = GetNearestEnemy();
        if (enemy == null)
        {
            return;
        }
        float dx = enemy.GetPosition().x - _tankAI.tank.GetPosition().x;
        // Mathf.Sign gives 1 or -1, a full axis step toward the enemy.
        if (Mathf.Abs(dx) > _tankAI.cannonRange)
        {
            _tankAI.tank.movementController.Move(Mathf.Sign(dx));
        }
    }

    public Vector3 GetRevivePosition()
    {
        return MapManager.GetSafeSpawnPosition(_tankAI.tank.stateController.team);
    }

    public int GetLevel(int rating)
    {
        // Example: rating 1200 gives level 3, while 2500 would give 6 and is cut to 5, the length
        // of the bonus table.
        return Mathf.Clamp(1 + rating / RATING_PER_LEVEL, 1, Constants.LEVEL_BONUS_HP.Length);
    }

    public bool ShouldShowEmotion()
    {
        return Random.value < _tankAI.emotionChance;
    }

    Tank GetNearestEnemy()
    {
        Tank nearest = null;
        foreach (Tank tank in UnityEngine.Object.FindObjectsOfType<Tank>())
        {
            // Ties keep the first tank found, and the robot's own team is never chosen.
            if (tank.stateController.team != _tankAI.tank.stateController.team && tank.stateController.isAlive
                && (nearest == null || Vector2.Distance(tank.GetPosition(), _tankAI.tank.GetPosition()) < Vector2.Distance(nearest.GetPosition(), _tankAI.tank.GetPosition())))
            {
                nearest = tank;
            }
        }
        return nearest;
    }
}
