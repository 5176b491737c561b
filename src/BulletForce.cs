using UnityEngine;

/// <summary>
/// Pushes the tank its trigger touches along forceDirection.
/// </summary>
public class BulletForce : MonoBehaviour
{
    const float SPEED_PER_FORCE = 0.05f;

    public Vector2 forceDirection;
    public float forceAmount;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.attachedRigidbody != null && other.attachedRigidbody.GetComponent<Tank>() != null)
        {
            other.attachedRigidbody.velocity = forceDirection.normalized * forceAmount * SPEED_PER_FORCE;
        }
    }
}
