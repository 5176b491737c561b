/*
 * Helper parts that each Tank builds for itself: state flags and identity, HP that scales with
 * level, the Rigidbody2D, ground checks and sideways driving, view ids, and emotion texts. The HP
 * part reads the state part's level, and the movement parts read the tank's cached transform, so
 * they rely on Tank.Awake having set both.
 */
using UnityEngine;
using UnityEngine.Events;

public class TankStateController
{
    public Team team;
    public int level = 1;
    public string name;
    public int gameScore;
    public int rating;
    public bool isAlive;
    public bool isGamingStateGaming;
    public Vector3 dojoSpawnPosition;
    bool _isReadyToRevive;
    bool _isReadyInEnding;

    public bool canRevive
    {
        // True only after the ready flag is set and while the tank is dead.
        get { return _isReadyToRevive && !isAlive; }
    }

    public bool isReadyInEnding
    {
        get { return _isReadyInEnding; }
    }

    public void SetDojoSpawnPosition(Vector3 pos)
    {
        dojoSpawnPosition = pos;
    }

    public void SetReadyToRevive(bool isReady)
    {
        _isReadyToRevive = isReady;
    }

    public void SetReadyInEnding(bool isReady)
    {
        _isReadyInEnding = isReady;
    }
}

public class TankHPController
{
    const int BASE_HP = 500;

    public event UnityAction<float> hpChangeEvent;
    public int hp;
    Tank _tank;

    public TankHPController(Tank tank)
    {
        _tank = tank;
    }

    public int maxHP
    {
        // The level must be 1 to 5 to index the bonus table; level 2 gives 600.
        get { return BASE_HP + Constants.LEVEL_BONUS_HP[_tank.stateController.level - 1]; }
    }

    public void SetToFull()
    {
        // A damage of hp - maxHP lands hp on maxHP: with hp 120 at level 1 the call is
        // Damage(-380), giving 500.
        Damage(hp - maxHP);
    }

    /// <summary>
    /// A negative damage heals, up to the full HP.
    /// </summary>
    public void Damage(int dmg)
    {
        hp = Mathf.Clamp(hp - dmg, 0, maxHP);
        if (hpChangeEvent != null)
        {
            // The ratio is HP over max, from 0 to 1: 250 of 500 sends 0.5.
            hpChangeEvent((float)hp / maxHP);
        }
    }
}

public class TankMovement
{
    public Rigidbody2D rb;

    public TankMovement(Tank tank)
    {
        rb = tank.GetComponent<Rigidbody2D>();
    }

    public void SetKinematic(bool isKinematic)
    {
        rb.bodyType = isKinematic ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
    }
}

public class TankMovementController
{
    const float SPEED = 5f;
    const float GROUND_CHECK_RADIUS = 0.5f;

    public bool isEnabled;
    Tank _tank;

    public TankMovementController(Tank tank)
    {
        _tank = tank;
    }

    public bool isGrounded
    {
        // Anything on the Floor layer within half a unit of the tank's pivot counts as ground.
        get { return Physics2D.OverlapCircle(_tank.myTF.position, GROUND_CHECK_RADIUS, 1 << LayerMask.NameToLayer("Floor")) != null; }
    }

    /// <summary>
    /// Drives the tank along x: -1 left, 1 right, 0 stands.
    /// </summary>
    public void Move(float axis)
    {
        if (!isEnabled)
        {
            return;
        }
        // Moves the transform directly, 5 units per second at a full axis, not through the
        // rigidbody.
        _tank.myTF.position += Vector3.right * axis * SPEED * Time.deltaTime;
    }
}

public class TankViewController
{
    public int characterId;
    public int skinId;
    public int headId;
    public int mouthId;
    public int wheelId;
    public int backId;
    public GameObject viewGO;

    public TankViewController(Tank tank)
    {
        // The tank needs a child named View; its object is what DuplicateViewToUI copies.
        viewGO = tank.myTF.Find("View").gameObject;
    }

    public void SetTankId(int characterId, int skinId, int headId, int mouthId, int wheelId, int backId)
    {
        this.characterId = characterId;
        this.skinId = skinId;
        this.headId = headId;
        this.mouthId = mouthId;
        this.wheelId = wheelId;
        this.backId = backId;
    }
}

public class TankEmotion
{
    static readonly string[] EMOTION_TEXTS = { "Haha!", "Oops!", "Yes!", "Ouch!", "No way!", "Grr!", "Hi!", "Hey!", "Ow!", "Stop it!" };

    public static event UnityAction<Vector3, string> emotionTextShownEvent;
    Tank _tank;

    public TankEmotion(Tank tank)
    {
        _tank = tank;
    }

    public void ShowEmotion(int index)
    {
        if (emotionTextShownEvent != null)
        {
            // The index must be 0 to 9 to pick one of the ten texts.
            emotionTextShownEvent(_tank.myTF.position, EMOTION_TEXTS[index]);
        }
    }
}
