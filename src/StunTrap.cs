/*
 * Catches a qualifying tank by snapping it onto the trap and disabling the collider so no further
 * trigger fires. It then plays the animation, applies explosion damage at once and despawns after
 * two seconds.
 */
using System.Collections;
using UnityEngine;

public class StunTrap : Trap
{
    [SerializeField]
    private Animation anim;

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (ShouldIgnoreTrigger(other)) return;
        if (other.attachedRigidbody == null) return;

        Tank tank = other.attachedRigidbody.GetComponent<Tank>();
        if (tank == null) return;

        if (!_triggerOwnTrap && tank == shooterTank) return;

        tank.myTF.position = _myTF.position;
        _myCollider.enabled = false;
        StartCoroutine(ExplodeCoroutine());
    }

    private IEnumerator ExplodeCoroutine()
    {
        anim.Play();
        DoExplosionDamage();

        const int ANIM_LENGTH = 2;
        yield return new WaitForSeconds(ANIM_LENGTH);
        DespawnSelf();
    }
}
