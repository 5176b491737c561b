/*
 * xUnit tests that each build the game scene through Scene's Build, either directly, through Room
 * or through ToDragStep (only the data test skips it), then drive it with Host.Frame and Host.Run
 * and check the state of tanks, shots, tutorials, UI and data tables. Room, Blast, Log and
 * ToDragStep are the shared setups and helpers. The tests rely on static state: the Scene fields,
 * the seeded UnityEngine.Random, static events and Console.Out, which Log swaps. Parallel test
 * runs are turned off for the assembly, so no two tests touch that state at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static Scene;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One short test for each thing the game does, on the scene the start builds.
public class Jobs
{
    // The core tutorials done and a room entered; then, if place, me at myX and the robot held still at robotX.
    public static RobotTank Room(float myX = -10, float robotX = 10, bool place = true)
    {
        // The seed is set before Build, so whatever Build and the later frames draw from
        // UnityEngine.Random repeats from run to run.
        Random.InitState(1);
        Build();
        tutorials[0].isCompleted = tutorials[1].isCompleted = true;
        // DojoValidatorStartsATutorialInTheDojoOnly shows that tutorial 2 does not start while
        // this is false.
        map.isDojo = false;
        game.EnterRoom();
        // The robot is read only after one frame. RobotJoinsWithTeamSpawnRatingLevelAndCharacter
        // shows that, left unplaced, it then stands at (30, 0.3).
        Host.Frame();
        RobotTank robot = RobotTank.allRobotTanks[0];
        if (place)
        {
            // With the gun off the robot fires no shots of its own;
            // RobotMovesTowardMeAndFiresOnItsTimer turns it back on. The default places are 20
            // apart, at the 0.3 height the robot spawns at.
            robot.gunController.isEnabled = false;
            me.TeleportTo(new Vector2(myX, 0.3f));
            robot.TeleportTo(new Vector2(robotX, 0.3f));
        }
        return robot;
    }

    // A blast of the shooter's at pos, as a shell's explosion leaves.
    static void Blast(Vector3 pos, Tank shooter)
    {
        // The Shell card's explosion prefab is reused for the blast, and the blast is credited to
        // shooter. The frame that follows lets it act before the caller checks anything.
        Object.Instantiate(cards["Shell"].prefab.GetComponent<TankBullet>().explosionDamagePrefab, pos, Quaternion.identity)
            .GetComponent<BulletDamage>().SetShooterTank(shooter);
        Host.Frame();
    }

    /// <summary>
    /// Runs action with Console.Out pointed at a StringWriter and returns all it wrote. The finally
    /// puts the old writer back even when action throws; the exception then propagates and no text
    /// is returned.
    /// </summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>
    /// place is false, so the robot keeps its own spawn point. Assert.Equal on these vectors goes
    /// through the stub's exact Equals, not its tolerant ==.
    /// </summary>
    [Fact]
    public void RobotJoinsWithTeamSpawnRatingLevelAndCharacter()
    {
        RobotTank robot = Room(place: false);
        Assert.Equal(Team.Blue, robot.stateController.team);
        Assert.Equal(new Vector2(30, 0.3f), robot.GetPosition());
        Assert.Equal(CharacterDatabase.GetData(robot.viewController.characterId).name, robot.stateController.name);
        Assert.Equal(robot.aiController.GetLevel(robot.stateController.rating), robot.stateController.level);
    }

    [Fact]
    public void RobotMovesTowardMeAndFiresOnItsTimer()
    {
        RobotTank robot = Room(-30, 30);
        robot.gunController.isEnabled = true;
        Until(() => Array.Exists(Object.FindObjectsOfType<TankShot>(), shot => shot.shooterTank == robot), 25);
        Assert.Contains(Object.FindObjectsOfType<TankShot>(), shot => shot.shooterTank == robot);
        Assert.InRange(robot.GetPosition().x, -5.1f, 29f);
    }

    /// <summary>
    /// A hit of 10000 kills the robot. It must be alive again at a Time.time between 4 and 8.1,
    /// back at the (30, 0.3) spawn rather than at 10, where it died.
    /// </summary>
    [Fact]
    public void RobotRevivesAtASafePointFourToEightSecondsAfterDying()
    {
        RobotTank robot = Room();
        robot.Damage(10000, me);
        Until(() => robot.stateController.isAlive, 9);
        Assert.InRange(Time.time, 4f, 8.1f);
        Assert.Equal(new Vector2(30, 0.3f), robot.GetPosition());
    }

    /// <summary>
    /// With emotionChance at 1, exactly one emotion text must be shown within 5.1 of the kill.
    /// </summary>
    [Fact]
    public void RobotEmotesAfterBeingKilled()
    {
        RobotTank robot = Room();
        robot.tankAI.emotionChance = 1f;
        List<string> texts = new List<string>();
        TankEmotion.emotionTextShownEvent += (pos, text) => texts.Add(text);
        robot.Damage(10000, me);
        Host.Run(5.1f);
        Assert.Single(texts);
    }

    /// <summary>
    /// A Shell lobbed at the robot must take exactly 100 HP, and the shell's object must be
    /// inactive after 4.
    /// </summary>
    [Fact]
    public void CannonShellDamagesTheTankItHitsAndGoesBackToThePool()
    {
        RobotTank robot = Room();
        TankShot shell = Lob("Shell", robot);
        Host.Run(4f);
        Assert.Equal(robot.hpController.maxHP - 100, robot.hpController.hp);
        Assert.False(shell.gameObject.activeSelf);
    }

    /// <summary>
    /// After 1, the bullet must sit exactly on bulletDestPos and be inactive.
    /// </summary>
    [Fact]
    public void GunBulletFliesToItsDestinationAndDespawns()
    {
        Room();
        TankGunBullet bullet = (TankGunBullet)Fire("Gun", 90, 0.1f);
        Host.Run(1f);
        Assert.Equal(bullet.bulletDestPos, bullet.transform.position);
        Assert.False(bullet.gameObject.activeSelf);
    }

    /// <summary>
    /// Only the tank damage is checked here: 120 HP off the robot within 4.
    /// </summary>
    [Fact]
    public void LaserExplodesOnTheTankAndOnTheFloor()
    {
        RobotTank robot = Room();
        Lob("Laser", robot);
        Host.Run(4f);
        Assert.Equal(robot.hpController.maxHP - 120, robot.hpController.hp);
    }

    /// <summary>
    /// start is read right after the lob. After 2, the floor must have recorded exactly one slice,
    /// running from start to the beam's last position; the cast drops z for the comparison.
    /// </summary>
    [Fact]
    public void SliceBeamCutsFromWhereItWasEnabledToWhereItDespawned()
    {
        TankShot slice = Lob("Slice", Room());
        Vector2 start = slice.transform.position;
        Host.Run(2f);
        Destructible2D.D2dDestructible floor = GameObject.Find("Floor").GetComponent<Destructible2D.D2dDestructible>();
        Assert.Equal(1, floor.sliceCount);
        Assert.Equal(start, floor.lastSliceStart);
        Assert.Equal((Vector2)slice.transform.position, floor.lastSliceEnd);
    }

    [Fact]
    public void TeleportBulletMovesItsShooterTenUnitsAboveWhereItLands()
    {
        TankShot bullet = Lob("Teleport", Room());
        Until(() => me.GetPosition().y > 5, 4);
        Assert.Equal((Vector2)bullet.transform.position + Vector2.up * 10, me.GetPosition());
    }

    [Fact]
    public void SwapBulletSwapsShooterAndTheTankItHits()
    {
        RobotTank robot = Room();
        TankShot bullet = Lob("Swap", robot);
        Until(() => robot.GetPosition().y > 5, 4);
        Assert.Equal(new Vector2(-10, 10.3f), robot.GetPosition());
        Assert.Equal((Vector2)bullet.transform.position + Vector2.up * 10, me.GetPosition());
    }

    /// <summary>
    /// The gust is checked 1.1 after the bullet goes inactive and must share its x to one decimal
    /// place. After 19 more, 20.1 after landing in all, it must be off.
    /// </summary>
    [Fact]
    public void TornadoBulletSetsAGustAtItsLandingXForTwentySeconds()
    {
        TankShot bullet = Lob("Tornado", Room());
        Until(() => !bullet.gameObject.activeSelf, 4);
        Host.Run(1.1f);
        GameObject gust = GameObject.Find("Weather/Tornado");
        Assert.Equal(bullet.transform.position.x, gust.transform.position.x, 1);
        Host.Run(19f);
        Assert.False(gust.activeSelf);
    }

    /// <summary>
    /// Both waits must pass in turn: first through the tunnel, then gone. It must end with y
    /// between -1 and 0.5, near the 0.3 that tanks stand at, with a BulletDamage whose bullet is
    /// this tunnel.
    /// </summary>
    [Fact]
    public void TunnelBulletDigsThroughTheFloorAndExplodesWhereItComesOut()
    {
        Room();
        TankBullet tunnel = (TankBullet)Fire("Tunnel", 60, 0.5f);
        Until(() => tunnel.bInfo.isThroughTunnel, 3);
        Until(() => !tunnel.gameObject.activeSelf, 3);
        Assert.InRange(tunnel.transform.position.y, -1f, 0.5f);
        Assert.Contains(Object.FindObjectsOfType<BulletDamage>(), damage => damage.bullet == tunnel);
    }

    [Fact]
    public void TrapSeenByItsOwnerGoesOffOnlyAfterItArms()
    {
        RobotTank robot = Room();
        Trap trap = (Trap)Fire("Trap", 0, 0.1f);
        me.TeleportTo(new Vector2(-30, 0.3f));
        Assert.True(trap.transform.Find("Model").gameObject.activeSelf);
        Blast(trap.transform.position, robot);
        Assert.True(trap.gameObject.activeSelf);
        Host.Run(2f);
        Blast(trap.transform.position, robot);
        Assert.False(trap.gameObject.activeSelf);
    }

    /// <summary>
    /// After 2.1 the trap is armed. The robot is put 1.5 to the right of my old spot at -10, and
    /// after one 0.1 step it must be pinned exactly on the trap. Moved to -20 and then back onto
    /// the trap, it must have lost exactly 80 HP.
    /// </summary>
    [Fact]
    public void StunTrapPinsTheTankThatDrivesOntoItAndExplodes()
    {
        RobotTank robot = Room();
        TankShot trap = Fire("StunTrap", 0, 0.1f);
        me.TeleportTo(new Vector2(-30, 0.3f));
        Host.Run(2.1f);
        robot.TeleportTo(new Vector2(-8.5f, 0.3f));
        Host.Run(0.1f);
        Assert.Equal((Vector2)trap.transform.position, robot.GetPosition());
        robot.TeleportTo(new Vector2(-20, 0.3f));
        Host.Run(0.1f);
        robot.TeleportTo(trap.transform.position);
        Host.Run(0.1f);
        Assert.Equal(robot.hpController.maxHP - 80, robot.hpController.hp);
    }

    [Fact]
    public void TeleportTrapMovesItsOwnerAboveTheTankThatSetItOff()
    {
        RobotTank robot = Room();
        TankShot trap = Fire("TeleportTrap", 0, 0.1f);
        me.TeleportTo(new Vector2(-30, 0.3f));
        Host.Run(2.1f);
        Blast(trap.transform.position, robot);
        Assert.Equal(robot.GetPosition() + Vector2.up * 10, me.GetPosition());
    }

    /// <summary>
    /// The robot starts 15 from me and must end 4 away, to one decimal place, after 3.
    /// </summary>
    [Fact]
    public void ShadowHookPullsTheHookedTankToFourUnitsFromTheShooter()
    {
        RobotTank robot = Room(-10, 5);
        Fire("ShadowHook", 0, 0.1f);
        Host.Run(3f);
        Assert.Equal(4f, Vector2.Distance(robot.GetPosition(), me.GetPosition()), 1);
    }

    /// <summary>
    /// The robot starts at -5, 5 to my right. It must lose 120 HP and end right of -3, pushed more
    /// than 2 further away.
    /// </summary>
    [Fact]
    public void StretchingFistDamagesAndPushesTheFirstEnemyTank()
    {
        RobotTank robot = Room(-10, -5);
        Fire("Fist", 0, 0.1f);
        Host.Run(2f);
        Assert.Equal(robot.hpController.maxHP - 120, robot.hpController.hp);
        Assert.True(robot.GetPosition().x > -3f);
    }

    /// <summary>
    /// The arrow's z angle is turned from degrees to radians; the unit vector at that angle must
    /// equal the new wind's direction exactly.
    /// </summary>
    [Fact]
    public void WindChangerSetsANewWindAndPointsTheIndicator()
    {
        Room();
        Vector2 oldWind = OnlineGameRoundController.wind;
        float angle = Fire("WindChanger", 90, 0.1f).transform.Find("Arrow").localEulerAngles.z * Mathf.Deg2Rad;
        Assert.NotEqual(oldWind, OnlineGameRoundController.wind);
        Assert.Equal(OnlineGameRoundController.wind.normalized, new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)));
    }

    /// <summary>
    /// Only Build is used, not Room. After 2 the label must be about half faded, alpha 0.4 to 0.6,
    /// and after 1 more it must be hidden.
    /// </summary>
    [Fact]
    public void FloatTextShowsForItsDurationFadingOut()
    {
        Build();
        new FloatText("Hello").Show();
        Host.Frame();
        UILabel label = ui.transform.Find("FloatText/Label").GetComponent<UILabel>();
        Assert.Equal("Hello", label.text);
        Host.Run(2f);
        Assert.InRange(label.alpha, 0.4f, 0.6f);
        Host.Run(1f);
        Assert.False(label.gameObject.activeSelf);
    }

    /// <summary>
    /// tutorials[0] starts tutorial 1. It must still not be running at 0.06 but must run one frame
    /// later, so the start needs both time and a frame. After the skip, tutorial 2 follows in the
    /// same way, missing at 0.92 and running one frame later.
    /// </summary>
    [Fact]
    public void TutorialCallStartsAfterItsFramesAndSeconds()
    {
        Build();
        Host.Run(0.06f);
        Assert.False(TutorialManager.IsTutorialRunning(1));
        Host.Frame();
        Assert.True(TutorialManager.IsTutorialRunning(1));
        TutorialManager.CallMethod(tutorials[0].gameObject, TutorialCall.Method.Skip);
        Host.Run(0.92f);
        Assert.False(TutorialManager.IsTutorialRunning(2));
        Host.Frame();
        Assert.True(TutorialManager.IsTutorialRunning(2));
    }

    /// <summary>
    /// The click step shows its hint as the fire button's HandTap animation. The press then reaches
    /// the drag step on child 2, and the button's Animation component must be gone. Starting
    /// tutorials[2] targets Floor, which is not a UI object, so an error line is logged and
    /// captured through Log.
    /// </summary>
    [Fact]
    public void ClickAndHoldStepsCompleteOnTheirTargetAndARefusedTargetLogsAnError()
    {
        Build();
        Host.Run(0.1f);
        Assert.True(fireButton.GetComponent<Animation>().IsPlaying("HandTap"));
        fireButton.SendMessage("OnClick");
        Host.Run(0.04f);
        fireButton.SendMessage("OnPress", true);
        Host.Frame();
        Assert.True(tutorials[0].transform.GetChild(2).GetComponent<TutorialOnDrag>().enabled);
        Assert.Null(fireButton.GetComponent<Animation>());
        string log = Log(() => TutorialManager.CallMethod(tutorials[2].gameObject, TutorialCall.Method.Start));
        Assert.Contains("Target object is not an UI, targetPath=Floor", log);
    }

    // Tutorial 1 started and moved on to its drag step.
    internal static void ToDragStep()
    {
        Build();
        // After the start, two Completes move tutorial 1 past two steps onto the drag step.
        TutorialManager.CallMethod(tutorials[0].gameObject, TutorialCall.Method.Start);
        TutorialManager.CallMethod(tutorials[0].gameObject, TutorialCall.Method.Complete);
        TutorialManager.CallMethod(tutorials[0].gameObject, TutorialCall.Method.Complete);
    }

    /// <summary>
    /// A drag 150 right must not complete the step. A drag 100 left and 100 up, about 141 long,
    /// must complete it, so direction counts, not only length.
    /// </summary>
    [Fact]
    public void DragStepCompletesOnALongEnoughDragTheSetWayOnly()
    {
        ToDragStep();
        Drag(new Vector3(300, 300), new Vector3(450, 300));
        Assert.False(tutorials[0].isCompleted);
        Drag(new Vector3(300, 300), new Vector3(200, 400));
        Assert.True(tutorials[0].isCompleted);
    }

    [Fact]
    public void DojoValidatorStartsATutorialInTheDojoOnly()
    {
        Build();
        map.isDojo = false;
        TutorialManager.CallMethod(tutorials[1].gameObject, TutorialCall.Method.Start);
        Assert.False(TutorialManager.IsTutorialRunning(2));
        map.isDojo = true;
        TutorialManager.CallMethod(tutorials[1].gameObject, TutorialCall.Method.Start);
        Assert.True(TutorialManager.IsTutorialRunning(2));
    }

    /// <summary>
    /// One frame after Build, the first toggle must show a grid of 4 slots, with FirstKill in slot
    /// 1; the second toggle hides it.
    /// </summary>
    [Fact]
    public void AchievementsPageHasASlotPerAchievementAndToggles()
    {
        Build();
        Host.Frame();
        Transform grid = ui.transform.Find("Achievements/Grid");
        AchievementManager.ToggleUI();
        Assert.True(grid.gameObject.activeSelf);
        Assert.Equal(4, grid.childCount);
        Assert.Equal("FirstKill", grid.GetChild(1).GetComponent<UILabel>().text);
        AchievementManager.ToggleUI();
        Assert.False(grid.gameObject.activeSelf);
    }

    [Fact]
    public void EndingSlotsShowNameScoreTankAndRating()
    {
        RobotTank robot = Room();
        robot.Damage(10000, me);
        game.GetComponent<OnlineGameController>().CompleteGame(Team.Red);
        Assert.Equal("You", Text("Ending/Slot0/Name"));
        Assert.Equal("1", Text("Ending/Slot0/Score"));
        Assert.Equal(RankManager.rating.ToString(), Text("Ending/Slot0/Rating"));
        Assert.Equal("+20", Text("Ending/Slot0/RatingChange"));
        Assert.Equal(1, ui.transform.Find("Ending/Slot0/Icon").childCount);
        Assert.Equal(robot.stateController.name, Text("Ending/Slot1/Name"));
    }

    /// <summary>
    /// The bar is 85 wide right after Room and 114 after 1.8, and shows 4 energy. It is disabled
    /// once my tank dies.
    /// </summary>
    [Fact]
    public void EnergyBarRefillsWhileMyTankLivesAndEmptiesOnDeath()
    {
        RobotTank robot = Room();
        UISprite bar = ui.transform.Find("EnergyBar/Bar").GetComponent<UISprite>();
        Assert.Equal(85, bar.width);
        Host.Run(1.8f);
        Assert.Equal(114, bar.width);
        Assert.Equal("4", Text("EnergyBar/Energy"));
        me.Damage(10000, robot);
        Assert.False(bar.enabled);
    }

    /// <summary>
    /// 100 damage must leave the fill at 800/900, to three decimal places, so my tank's maximum
    /// here is 900 HP.
    /// </summary>
    [Fact]
    public void HPBarFollowsMyTanksHP()
    {
        RobotTank robot = Room();
        me.Damage(100, robot);
        Assert.Equal(800f / 900, ui.transform.Find("HPView/Panel").GetComponent<UISprite>().fillAmount, 3);
    }

    /// <summary>
    /// Once the shell hits, one HUD text must show the robot's -100 and another my damage score.
    /// </summary>
    [Fact]
    public void HUDTextsShowTheDamageAndMyDamageScore()
    {
        RobotTank robot = Room();
        Lob("Shell", robot);
        Until(() => robot.hpController.hp < robot.hpController.maxHP, 4);
        List<string> texts = new List<UIHUDText>(Object.FindObjectsOfType<UIHUDText>()).ConvertAll(text => text.GetComponentInChildren<UILabel>().text);
        Assert.Contains("-100", texts);
        Assert.Contains("Good shot +100", texts);
    }

    /// <summary>
    /// The kill line must still show at 3.9 and be gone by 4.1.
    /// </summary>
    [Fact]
    public void NotificationLinesLastFourSeconds()
    {
        RobotTank robot = Room();
        robot.Damage(10000, me);
        Host.Run(3.9f);
        Assert.Equal(robot.stateController.name + " is destroyed", Object.FindObjectsOfType<UIInGameNotificationSlot>()[0].GetComponentInChildren<UILabel>().text);
        Host.Run(0.2f);
        Assert.Empty(Object.FindObjectsOfType<UIInGameNotificationSlot>());
    }

    /// <summary>
    /// Holding right for 1 moves me from -10 to -5, to one decimal place. Pressing left as well
    /// must give an axis of 0. The stick hides when the game ends and comes back on the ready
    /// click.
    /// </summary>
    [Fact]
    public void JoystickMovesMyTankAndHidesAtGameEnd()
    {
        Room();
        joystick.OnRightPressed();
        Host.Run(1f);
        Assert.Equal(-5f, me.GetPosition().x, 1);
        joystick.OnLeftPressed();
        Assert.Equal(0, UIJoystick.GetAxis());
        joystick.OnLeftReleased();
        joystick.OnRightReleased();
        game.GetComponent<OnlineGameController>().CompleteGame(Team.Red);
        Assert.False(joystick.transform.GetChild(0).gameObject.activeSelf);
        ui.GetComponentInChildren<UIEnding>().OnReadyClick();
        Assert.True(joystick.transform.GetChild(0).gameObject.activeSelf);
    }

    /// <summary>
    /// After 6 the camera must be centred at x 0, midway between the tanks at -10 and 10. While the
    /// fire button is held it must not move, even with the robot moved to 30. After the game ends
    /// it must settle within 0.1 of (0, 9, -45) by 8; Distance is used since the stub's == needs a
    /// much tighter match.
    /// </summary>
    [Fact]
    public void ZoomCameraFramesTheTanksHoldsWhilePoweringAndLocksAtTheEnd()
    {
        RobotTank robot = Room();
        Host.Run(6f);
        Assert.Equal(0f, Camera.main.transform.position.x, 0);
        fireButton.SendMessage("OnPress", true);
        Vector3 held = Camera.main.transform.position;
        robot.TeleportTo(new Vector2(30, 0.3f));
        Host.Run(1f);
        Assert.Equal(held, Camera.main.transform.position);
        game.GetComponent<OnlineGameController>().CompleteGame(Team.Red);
        Host.Run(8f);
        Assert.True(Vector3.Distance(new Vector3(0, 9, -45), Camera.main.transform.position) < 0.1f);
    }

    /// <summary>
    /// No Build is needed: only the data tables are read. Rows with ids 1 to 4 must load; row 6,
    /// whose id field is x, must be skipped with a warning. The clothing table must hold 8 rows.
    /// </summary>
    [Fact]
    public void DataRowsAreReadAndABadRowIsSkipped()
    {
        List<CharacterData> rows = null;
        string log = Log(() => rows = DataReader.Read<CharacterData>("Characters"));
        Assert.Equal(new[] { 1, 2, 3, 4 }, rows.ConvertAll(row => row.id));
        Assert.Contains("Warning: Characters: row 6 skipped: x,2,Broken", log);
        Assert.Equal(8, ClothingDatabase.rows.Count);
    }
}
