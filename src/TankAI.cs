using UnityEngine;

/// <summary>
/// A robot's settings: the cards it may use, in order, and how it fights.
/// </summary>
public class TankAI : MonoBehaviour
{
    public CardItem[] cards;
    public float gunRange = 12f;
    public float cannonRange = 25f;
    public float emotionChance = 0.5f;
    // Degrees the aim may be off when the robot does not aim accurately.
    public float aimError = 5f;

    public Tank tank
    {
        get { return GetComponent<Tank>(); }
    }
}
