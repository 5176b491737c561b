using UnityEngine;

public class TankGunController
{
    const float MAX_SPEED = 25f;
    const float RANGE = 20f;

    public bool isEnabled;
    public CardItem weapon;
    Tank _tank;

    public TankGunController(Tank tank)
    {
        _tank = tank;
    }

    public void SetWeapon(CardItem card)
    {
        weapon = card;
    }

    /// <summary>
    /// Fires the set card the way its type says, toward angle (degrees from the right) with
    /// powerRatio (0..1) of the full power.
    /// </summary>
    public void Shoot(float angle, float powerRatio)
    {
        if (!isEnabled || weapon == null)
        {
            return;
        }

        Vector3 dir = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        // Shots leave just outside the tank's body, the way it aims.
        Vector3 from = _tank.myTF.position + Vector3.up * 0.5f + dir * 1.6f;
        // Traps are set down where the tank stands.
        Vector3 spawnPos = weapon.cardType == CardType.Trap ? _tank.myTF.position : from;
        TankShot shot = ObjectsGenerator.SpawnObject(weapon.prefab, spawnPos, "Bullets").GetComponent<TankShot>();
        shot.SetShooterTank(_tank);

        switch (weapon.cardType)
        {
            case CardType.Cannon:
                Vector2 velocity = dir * powerRatio * MAX_SPEED;
                shot.GetComponent<Rigidbody2D>().velocity = velocity;
                ((TankBullet)shot).Init(velocity.x, powerRatio, angle);
                break;
            case CardType.Gun:
                ((TankGunBullet)shot).bulletDestPos = from + dir * RANGE;
                break;
            case CardType.Hook:
                ((HookChain)shot).Init(_tank, (TankBullet)shot, from, from + dir * RANGE);
                break;
        }
    }
}
