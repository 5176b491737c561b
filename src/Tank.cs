/*
 * Base tank that builds its helper parts in Awake and routes damage, death and revival through
 * them. Damage applies only while the tank is in play. At zero HP the attacker is credited, then
 * DoDying turns off gun and movement and raises diedEvent, which the game controller uses for
 * scoring. ReviveAt resets state and HP before moving the tank, and gravity is applied by hand in
 * FixedUpdate.
 */
using UnityEngine;
using UnityEngine.Events;

public class Tank : MonoBehaviour
{
    const float GRAVITY = 9.81f;

    public static event UnityAction<Vector2, int> damagedEvent;
    public static event UnityAction<Tank> diedEvent;

    public Transform myTF;
    public TankRPC tankRPC;
    public TankStateController stateController;
    public TankMovement tankMovement;
    public TankGunController gunController;
    public TankMovementController movementController;
    public TankViewController viewController;
    public TankEmotion tankEmotion;
    public TankHPController hpController;

    public virtual bool isMyTank
    {
        get { return false; }
    }

    public virtual bool isInMyControl
    {
        get { return isMyTank; }
    }

    protected virtual void Awake()
    {
        // myTF must be set before the parts are built, since TankViewController looks up its View
        // child through it.
        myTF = transform;
        tankRPC = new TankRPC(this);
        stateController = new TankStateController();
        tankMovement = new TankMovement(this);
        gunController = new TankGunController(this);
        movementController = new TankMovementController(this);
        viewController = new TankViewController(this);
        tankEmotion = new TankEmotion(this);
        // Its maxHP reads stateController.level, which is created above.
        hpController = new TankHPController(this);
    }

    protected virtual void Start()
    {
        ZoomCamera.AddTransform(myTF);
    }

    protected virtual void OnDestroy()
    {
        ZoomCamera.RemoveTransform(myTF);
    }

    protected virtual void FixedUpdate()
    {
        // Tanks keep a gravity scale of 0 and fall here, so the floor can hold them up.
        Vector2 velocity = tankMovement.rb.velocity;
        if (!movementController.isGrounded)
        {
            velocity.y -= GRAVITY * Time.deltaTime;
        }
        else if (velocity.y < 0)
        {
            // Landing while moving down clears the whole velocity, x included.
            velocity = Vector2.zero;
        }
        tankMovement.rb.velocity = velocity;
    }

    public Vector2 GetPosition()
    {
        return myTF.position;
    }

    public void TeleportTo(Vector2 pos)
    {
        myTF.position = pos;
    }

    public void ReviveAt(Vector3 pos)
    {
        SetToInit();
        // The reset comes before the move, so the tank is alive and at full HP when it appears.
        myTF.position = pos;
    }

    public virtual void SetToInit()
    {
        stateController.isAlive = true;
        stateController.isGamingStateGaming = true;
        hpController.SetToFull();
        gunController.isEnabled = true;
        movementController.isEnabled = true;
    }

    public void Damage(int dmg, Tank attacker, BulletInfo bInfo = null)
    {
        // DoDying clears this flag, so a dead tank takes no second lethal hit and cannot be scored
        // twice.
        if (!stateController.isGamingStateGaming)
        {
            return;
        }

        OnDamage(dmg);

        // Only hits from a PlayerTank show a damage score; any other or null attacker skips it.
        PlayerTank myTank = attacker as PlayerTank;
        if (myTank != null)
        {
            myTank.ShowDamageScore(this, dmg, bInfo);
        }

        // HP is clamped at 0, so an overkill still lands here.
        if (hpController.hp <= 0)
        {
            // A null attacker is allowed, so the death still happens with no kill credited.
            if (attacker != null)
            {
                attacker.DoKill();
            }
            DoBeKilled();
            DoDying();
        }
    }

    protected virtual void OnDamage(int dmg)
    {
        hpController.Damage(dmg);
        if (damagedEvent != null)
        {
            damagedEvent(GetPosition(), dmg);
        }
    }

    public virtual void DoDying()
    {
        stateController.isAlive = false;
        stateController.isGamingStateGaming = false;
        gunController.isEnabled = false;
        movementController.isEnabled = false;
        if (diedEvent != null)
        {
            diedEvent(this);
        }
    }

    public virtual void DoKill()
    {
        stateController.gameScore++;
    }

    public virtual void DoBeKilled()
    {
    }

    public void DuplicateViewToUI(GameObject holder, float scale, bool isFacingRight)
    {
        GameObject view = Instantiate(viewController.viewGO, holder.transform);
        view.transform.localPosition = Vector3.zero;
        // A negative x scale mirrors the copy so that it faces left.
        view.transform.localScale = new Vector3(isFacingRight ? scale : -scale, scale, 1f);
    }
}
