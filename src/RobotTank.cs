/*
 * Drives a computer-controlled tank whose logic runs only on the server or offline; other peers
 * only mirror it through tankRPC calls. Each instance joins a static registry on Awake and leaves
 * it on OnDestroy. Start picks a team, spawn point, rating, cards and character, then syncs them.
 * Update revives the tank and fires weapons chosen by aiController on a randomized schedule, while
 * FixedUpdate moves it only after a pause following each shot. Death starts a cancellable revive
 * timer, and kills or deaths can trigger delayed emotions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RobotTank : Tank
{
    /// <summary>
    /// Shared by every robot tank, so numRobotTanks counts the live instances.
    /// </summary>
    public static List<RobotTank> allRobotTanks = new List<RobotTank>();
    public static int numRobotTanks
    {
        get { return allRobotTanks.Count; }
    }

    public TankAI tankAI;
    public TankAIController aiController;

    /// <summary>
    /// Starts at 5 so no shot is attempted before game time passes 5 seconds, even if
    /// SetupAttributes never runs.
    /// </summary>
    private float _nextShootTime = 5f;
    private float _lastShootTime;
    /// <summary>
    /// Keeps the running revive timer so it can be stopped before a restart or on SetToInit.
    /// </summary>
    IEnumerator waitAndSetReadyToReviveCoroutine;

    public override bool isMyTank
    {
        get { return false; }
    }

    public override bool isInMyControl
    {
        get { return Network.isServer || MasterServerManager.isOffline; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Hands the TankAI to the controller before Start or Update use aiController.
        aiController.SetTankAI(tankAI);

        allRobotTanks.Add(this);
    }

    protected override void Start()
    {
        base.Start();

        // When core tutorials are incomplete, team, spawn and attribute setup is skipped entirely.
        if (isInMyControl && TutorialManager.areCoreTutorialsCompleted)
        {
            Team team = TeamManager.GetNextTeam();

            tankRPC.SetTeamSync((int)team);

            stateController.SetDojoSpawnPosition(MapManager.GetDojoSpawnPosition(team));
            tankRPC.SyncSetDojoPosition(stateController.dojoSpawnPosition);

            if (MapManager.isInDojo)
            {
                tankRPC.SyncSpawnAt(stateController.dojoSpawnPosition);
            }
            else
            {
                tankRPC.SyncSpawnAt(MapManager.GetSafeSpawnPosition(team));
            }

            SetupAttributes();
        }

        // Physics is simulated only on the controlling side; elsewhere the body is kinematic.
        tankMovement.SetKinematic(!isInMyControl);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        allRobotTanks.Remove(this);
    }

    protected override void FixedUpdate()
    {
        if (!isInMyControl)
        {
            return;
        }

        base.FixedUpdate();

        if (!stateController.isGamingStateGaming)
        {
            return;
        }

        // Movement resumes 1.85 seconds after the last shot; for a shot at t=20, Move runs again
        // only after t=21.85.
        if (gunController.isEnabled && Time.time > _lastShootTime + 0.85f + 1f)
        {
            aiController.Move();
        }
    }

    void Update()
    {
        if (!isInMyControl)
        {
            return;
        }

        // Checked before the gaming-state test, so revival happens even outside gaming;
        // SetShootTime then postpones the first shot after reviving.
        if (stateController.canRevive)
        {
            ReviveAt(aiController.GetRevivePosition());
            SetShootTime();
        }

        if (!stateController.isGamingStateGaming)
        {
            return;
        }

        if (movementController.isEnabled && movementController.isGrounded && Time.time > _nextShootTime)
        {
            // Retries with another card when ShootShotGun returns false, and exits on a null card
            // or after firing.
            while (true)
            {
                CardItem nextCard = aiController.GetNextWeapon();

                if (nextCard != null)
                {
                    if (nextCard.cardType == CardType.Gun)
                    {
                        if (!aiController.ShootShotGun(nextCard))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Non-gun cards are equipped and then fired as a cannon shot.
                        gunController.SetWeapon(nextCard);
                        aiController.ShootCannon(false);
                    }

                    SetShootTime();
                }

                break;
            }
        }
    }

    public void SetupAttributes()
    {
        // The same RankManager rating sets both the AI rating and its card set before the rating
        // is synced.
        aiController.SetRating(RankManager.rating);
        aiController.SetCards(RankManager.rating);
        tankRPC.SyncSetRating(aiController.rating);

        SetRandomCharacter();
        tankRPC.SyncSetBasicInfo(RobotManager.GetName(viewController.characterId), aiController.GetLevel(aiController.rating));

        SetShootTime();
    }

    public void SetRandomCharacter()
    {
        List<int> exceptArr = new List<int>();
        if (!TutorialManager.areCoreTutorialsCompleted)
        {
            // Character 1 is excluded while core tutorials are incomplete.
            exceptArr.Add(1);
        }
        CharacterData data = CharacterDatabase.GetRandomAIData(exceptArr);

        // Level divided twice by the table length N; for example, level 5 with N=10 gives 0.05.
        // Each clothing slot rolls on its own and gets 0 when the roll fails.
        float probability = (float)stateController.level / Constants.LEVEL_BONUS_HP.Length / Constants.LEVEL_BONUS_HP.Length;

        tankRPC.SetTankIdSync(data.id,
            1,
            Random.value < probability ? ClothingDatabase.GetRandomData(ClothingType.Head, data.type).id : 0,
            Random.value < probability ? ClothingDatabase.GetRandomData(ClothingType.Mouth, data.type).id : 0,
            Random.value < probability ? ClothingDatabase.GetRandomData(ClothingType.Wheel, data.type).id : 0,
            Random.value < probability ? ClothingDatabase.GetRandomData(ClothingType.Back, data.type).id : 0);
    }

    void SetShootTime()
    {
        _lastShootTime = Time.time;
        // Lower ratings widen the delay: rating 0 gives 5–22 s, rating 1500 gives 5–17 s, and 3000
        // or above gives 5–12 s.
        float extraDelayRatio = 1f - Mathf.Min(aiController.rating, 3000) / 3000f;
        _nextShootTime = _lastShootTime + Random.Range(5f, 12f + 10f * extraDelayRatio);
    }

    public override void DoDying()
    {
        base.DoDying();

        // Revival is blocked at once and re-enabled after the random 4–8 second timer.
        stateController.SetReadyToRevive(false);
        WaitAndSetReadyToRevive();
    }

    public override void SetToInit()
    {
        StopWaitAndSetReadyToRevive();
        base.SetToInit();
    }

    public void WaitAndSetReadyToRevive()
    {
        // Stopping first ensures only one revive timer runs at a time.
        StopWaitAndSetReadyToRevive();
        waitAndSetReadyToReviveCoroutine = WaitAndSetReadyToReviveCoroutine();
        StartCoroutine(waitAndSetReadyToReviveCoroutine);
    }

    public void StopWaitAndSetReadyToRevive()
    {
        if (waitAndSetReadyToReviveCoroutine != null)
        {
            StopCoroutine(waitAndSetReadyToReviveCoroutine);
        }
    }

    IEnumerator WaitAndSetReadyToReviveCoroutine()
    {
        yield return new WaitForSeconds(Random.Range(4f, 8f));
        stateController.SetReadyToRevive(true);
    }

    public void WaitAndSetReadyInEnding()
    {
        StartCoroutine(WaitAndSetReadyInEndingCoroutine());
    }

    IEnumerator WaitAndSetReadyInEndingCoroutine()
    {
        // The integer overload excludes the maximum, so the wait is a whole 5 to 10 seconds.
        yield return new WaitForSeconds(Random.Range(5, 11));

        stateController.SetReadyToRevive(true);
        stateController.SetReadyInEnding(true);
    }

    protected override void OnDamage(int dmg)
    {
        base.OnDamage(dmg);

        if (TutorialManager.IsTutorialRunning(1) || TutorialManager.IsTutorialRunning(2))
        {
            // Integer range, so the index is 7, 8 or 9.
            tankEmotion.ShowEmotion(Random.Range(7, 10));
        }
    }

    public override void DoKill()
    {
        base.DoKill();

        if (aiController.ShouldShowEmotion())
        {
            // Rounding a value from 0 to 1 gives 0 or 1, so the emotion index is 0 or 2.
            StartCoroutine(WaitAndShowEmotionCoroutine(Random.Range(2f, 4f), Mathf.RoundToInt(Random.value) * 2));
        }
    }

    public override void DoBeKilled()
    {
        base.DoBeKilled();

        if (aiController.ShouldShowEmotion())
        {
            // The index is first 0–3, then 0 becomes 1 and the others gain 2, so it ends as 1, 3,
            // 4 or 5.
            int emotionIndex = Mathf.Clamp(Mathf.FloorToInt(Random.value * 4f), 0, 3);
            emotionIndex += emotionIndex == 0 ? 1 : 2;

            StartCoroutine(WaitAndShowEmotionCoroutine(Random.Range(3f, 5f), emotionIndex));
        }
    }

    IEnumerator WaitAndShowEmotionCoroutine(float waitSeconds, int emotionIndex)
    {
        yield return new WaitForSeconds(waitSeconds);
        tankRPC.ShowEmotionSync(emotionIndex);
    }
}
