/*
 * Plays one scripted session against the scene that Scene.Build makes, moving time forward by
 * single frames or timed runs on the host, and prints what each part shows. Main seeds the random
 * generator, builds the scene, and then runs the tutorials, the UI and the game in that order. The
 * game part chains cards, kills and traps on the same round, so each part starts from the
 * positions, HP and score the previous part left. Through using static, names such as me, ui,
 * joystick and cards here are Scene's fields.
 */
using System;
using UnityEngine;
using static Scene;
using Random = UnityEngine.Random;

// The start: builds the scene, runs the loop, plays the player's part and prints what each part did.
public static class Program
{
    /// <summary>
    /// Set in PlayGame once the robot has joined the room. AngleToRobot, HP(robot) and the emote
    /// handler read it, so they need PlayGame to have set it first.
    /// </summary>
    static RobotTank robot;

    static void Say(string text) => Console.WriteLine(text);

    /// <summary>
    /// HP as "current/max" text. It is compared as a string to tell whether a hit changed anything.
    /// </summary>
    static string HP(Tank tank) => tank.hpController.hp + "/" + tank.hpController.maxHP;

    /// <summary>
    /// Mirrors an angle across the vertical when the robot is on my left. With the robot on my
    /// right, 150 stays 150. With it on my left, 150 becomes 30 and 0 becomes 180.
    /// </summary>
    static float AngleToRobot(float angle) => robot.GetPosition().x > me.GetPosition().x ? angle : 180 - angle;

    public static void Main()
    {
        // A fixed seed, so the same calls give the same random character and clothing picks on
        // each run.
        Random.InitState(3);
        // Reading rows here loads both CSV tables before the scene is built.
        Say($"character ids {string.Join(",", CharacterDatabase.rows.ConvertAll(row => row.id))}, clothing ids {string.Join(",", ClothingDatabase.rows.ConvertAll(row => row.id))}");
        // Build must run first, because every Play method reads the objects and statics it sets.
        Build();
        PlayTutorials();
        PlayUI();
        PlayGame();
    }

    static void PlayTutorials()
    {
        // Until stops quietly when its budget runs out, so only the printed frame count shows that
        // the start really happened.
        Until(() => TutorialManager.IsTutorialRunning(1), 1);
        Say($"tutorial 1 started by its TutorialCall 3 frames after its Start, at frame {Time.frameCount}");
        Host.Frame();
        // Read before the click, while the Animation component is still on the button.
        bool hint = fireButton.GetComponent<Animation>().IsPlaying("HandTap");
        fireButton.SendMessage("OnClick");
        // The printout then tests the Animation for null. Unity's == reports a destroyed component
        // as null.
        Host.Run(0.04f);
        Say($"click on UI/Fire completed the click step; its hint clip played {hint}, what it added is gone {fireButton.GetComponent<Animation>() == null}");
        // A press and a release, one frame apart.
        fireButton.SendMessage("OnPress", true);
        Host.Frame();
        fireButton.SendMessage("OnPress", false);
        Say($"press on UI/Fire completed the hold step: drag step running {tutorials[0].GetComponentInChildren<TutorialOnDrag>().enabled}");
        // Each Drag presses at the first point and releases at the second one frame later. The
        // first drag is 200 px right, the second √(100²+100²) ≈ 141 px up-left.
        Drag(new Vector3(300, 300), new Vector3(500, 300));
        Say($"a 200 px drag to the right completes it {tutorials[0].isCompleted}");
        Drag(new Vector3(300, 300), new Vector3(200, 400));
        Say($"a 141 px drag up-left completes it {tutorials[0].isCompleted}");
        // A 2 s budget for tutorial 2, whose TutorialCall waits 1 s.
        Until(() => TutorialManager.IsTutorialRunning(2), 2);
        Say($"tutorial 2 started by its TutorialCall 1 s after its Start, at {Time.time:F2} s");
        Host.Frame();
        tester.SendMessage("OnClick");
        Host.Frame();
        Say($"a click on UI/Tester completed it: core tutorials completed {TutorialManager.areCoreTutorialsCompleted}");
        // Tutorial 3 is started twice, first with the dojo flag off and then with it on, so the
        // two printouts compare the two settings.
        map.isDojo = false;
        TutorialManager.CallMethod(tutorials[2].gameObject, TutorialCall.Method.Start);
        Say($"tutorial 3 outside the dojo started {TutorialManager.IsTutorialRunning(3) || tutorials[2].isCompleted}; in the dojo its step targets Floor:");
        map.isDojo = true;
        TutorialManager.CallMethod(tutorials[2].gameObject, TutorialCall.Method.Start);
        Say($"started, its one step refused, so completed {tutorials[2].isCompleted}");
    }

    static void PlayUI()
    {
        // Found before Show, so the same label can be read after the float text has run.
        UILabel label = ui.transform.Find("FloatText/Label").GetComponent<UILabel>();
        new FloatText("Tutorials done!").Show();
        // 2 s and then 1.1 s more. The label's alpha is read at 2 s, and whether it is still
        // active after 3.1 s in total.
        Host.Run(2f);
        Say($"'{label.text}' after 2 s alpha {label.alpha:F2}");
        Host.Run(1.1f);
        Say($"after 3 s shown {label.gameObject.activeSelf}");
        // Raising the toggle event once shows the grid, and the second call below hides it.
        AchievementManager.ToggleUI();
        Transform grid = ui.transform.Find("Achievements/Grid");
        string labels = "";
        foreach (Transform slot in grid)
        {
            labels += " " + slot.GetComponent<UILabel>().text;
        }
        Say($"achievements shown {grid.gameObject.activeSelf}, {grid.childCount} slots:{labels}");
        AchievementManager.ToggleUI();
        Say($"toggled again: shown {grid.gameObject.activeSelf}");
    }

    static void PlayGame()
    {
        map.isDojo = false;
        // Tells who emoted by comparing the emote's x with the robot's x. Any other x is reported
        // as my tank.
        TankEmotion.emotionTextShownEvent += (pos, text) => Say((pos.x == robot.GetPosition().x ? "robot" : "my tank") + $" emotes '{text}'");
        game.EnterRoom();
        Host.Frame();
        // Taken one frame after entering the room, as the first entry of allRobotTanks.
        robot = RobotTank.allRobotTanks[0];
        TankViewController view = robot.viewController;
        Say($"robot joined team {robot.stateController.team} at {robot.GetPosition()} as {robot.stateController.name} (character {view.characterId}, outfit {view.headId}/{view.mouthId}/{view.wheelId}/{view.backId}), rating {robot.stateController.rating}, level {robot.stateController.level}; I am {me.stateController.team} at {me.GetPosition()}");
        Say($"energy bar shown {ui.transform.Find("EnergyBar/Bar").gameObject.activeSelf}: width {ui.transform.Find("EnergyBar/Bar").GetComponent<UISprite>().width}, label {Text("EnergyBar/Energy")}");
        // My starting x is kept so the printout shows the net move. Right is held alone for 2 s,
        // then left is added and both are held for 1 s, then both are released.
        float myX = me.GetPosition().x;
        joystick.OnRightPressed();
        Host.Run(2f);
        joystick.OnLeftPressed();
        Host.Run(1f);
        joystick.OnRightReleased();
        joystick.OnLeftReleased();
        Say($"right held 2 s, then both 1 s: my x {myX:F1} -> {me.GetPosition().x:F1}");
        Say($"3 s later: width {ui.transform.Find("EnergyBar/Bar").GetComponent<UISprite>().width}, label {Text("EnergyBar/Energy")}");
        float robotX = robot.GetPosition().x;
        // Up to 25 s for the robot to fire. A shot counts only if its shooterTank is the robot.
        Until(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<TankShot>(), shot => shot.shooterTank == robot), 25);
        Say($"robot moved x {robotX:F1} -> {robot.GetPosition().x:F1} and fired at {Time.time:F1} s");
        Host.Run(3f);
        Say($"camera frames both tanks at {Camera.main.transform.position}");
        // The three parts share this game, each starting from what the last one left.
        PlayCards();
        PlayKills();
        PlayTraps();
    }

    static void PlayCards()
    {
        // Each card below records the HP text first and prints it against the value after the
        // shot.
        string hp = HP(robot);
        Lob("Shell", robot);
        // Returns as soon as the HP text changes. The HUD text prefabs despawn after 1 s in the
        // built scene, so they are read before the 2 s wait.
        Until(() => HP(robot) != hp, 5);
        Say("HUD texts:" + string.Join(",", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<UIHUDText>(), text => " " + text.GetComponentInChildren<UILabel>().text)));
        Host.Run(2f);
        Say($"cannon shell: robot HP {hp} -> {HP(robot)}");
        Say($"my HP {HP(me)}, HP bar fill {ui.transform.Find("HPView/Panel").GetComponent<UISprite>().fillAmount:F2}");

        // Aimed at 150 degrees, mirrored toward the robot, with power 0.1, which Fire turns into a
        // 0.2 s hold.
        TankGunBullet gun = (TankGunBullet)Fire("Gun", AngleToRobot(150), 0.1f);
        Host.Run(1f);
        Say($"gun bullet sent to {gun.bulletDestPos}: at {gun.transform.position}, gone {!gun.gameObject.activeSelf}");

        hp = HP(robot);
        Lob("Laser", robot);
        Host.Run(4f);
        Say($"laser passing through: robot HP {hp} -> {HP(robot)}");

        Lob("Slice", robot);
        Host.Run(2f);
        Destructible2D.D2dDestructible floor = GameObject.Find("Floor").GetComponent<Destructible2D.D2dDestructible>();
        Say($"slice beam cut the floor {floor.sliceCount} time from {floor.lastSliceStart} to {floor.lastSliceEnd}");

        TankShot shot = Fire("Teleport", AngleToRobot(45), 0.5f);
        Until(() => me.GetPosition().y > 5, 4);
        Say($"teleport bullet landed at {shot.transform.position}: I am at {me.GetPosition()}");
        Host.Run(3f);

        // Both positions are captured before the swap so they can be printed against the new ones.
        string before = $"I was at {me.GetPosition()}, the robot at {robot.GetPosition()}";
        Lob("Swap", robot);
        Until(() => me.GetPosition().y > 5, 5);
        Say($"swap bullet: {before}; now I am at {me.GetPosition()}, the robot at {robot.GetPosition()}");
        Host.Run(3f);

        // Waits until the tornado bullet is inactive, then 1.1 s more, before reading the gust's
        // x.
        shot = Fire("Tornado", AngleToRobot(45), 0.4f);
        Until(() => !shot.gameObject.activeSelf, 4);
        Host.Run(1.1f);
        Say($"tornado bullet landed at x {shot.transform.position.x:F1}: gust at x {GameObject.Find("Weather/Tornado").transform.position.x:F1}");

        TankBullet tunnel = (TankBullet)Fire("Tunnel", AngleToRobot(60), 0.5f);
        // Two waits of up to 3 s each: first until the bullet's bInfo is marked as through a
        // tunnel, then until the bullet goes inactive.
        Until(() => tunnel.bInfo.isThroughTunnel, 3);
        Until(() => !tunnel.gameObject.activeSelf, 3);
        Say($"tunnel bullet dug into the floor and exploded where it came out, at {tunnel.transform.position}");

        hp = HP(robot);
        // Angle 0, mirrored toward the robot, fires the hook flat at 0 or 180 degrees.
        Fire("ShadowHook", AngleToRobot(0), 0.1f);
        Host.Run(3f);
        Say($"shadow hook pulled the robot to {Vector2.Distance(robot.GetPosition(), me.GetPosition()):F1} units from me, HP {hp} -> {HP(robot)}");

        hp = HP(robot);
        float x = robot.GetPosition().x;
        Fire("Fist", AngleToRobot(0), 0.1f);
        Host.Run(2f);
        Say($"stretching fist: robot HP {hp} -> {HP(robot)}, pushed x {x:F1} -> {robot.GetPosition().x:F1}");

        // The Arrow child is read straight after firing, with no wait.
        Transform arrow = Fire("WindChanger", 90, 0.1f).transform.Find("Arrow");
        Say($"wind changer: wind {OnlineGameRoundController.wind}, indicator at {arrow.localEulerAngles.z:F1} degrees");
    }

    static void KillRobot()
    {
        // At most 15 shells, 2.5 s apart. The loop stops once the robot is no longer alive, and
        // returns anyway if it survives all 15.
        for (int i = 0; i < 15 && robot.stateController.isAlive; i++)
        {
            Lob("Shell", robot);
            Host.Run(2.5f);
        }
    }

    static void PlayKills()
    {
        // winningScore is 2 in the built scene, so this first kill leaves the game running and the
        // second one ends it.
        KillRobot();
        Say($"robot destroyed: alive {robot.stateController.isAlive}, red score {OnlineGameController.redScore}");
        // The first notification slot found is kept. Unity's == on it becomes true once its object
        // is destroyed, which is what the later check relies on.
        UIInGameNotificationSlot line = UnityEngine.Object.FindObjectsOfType<UIInGameNotificationSlot>()[0];
        Say("notification line: " + line.GetComponentInChildren<UILabel>().text);
        float diedAt = Time.time;
        // Up to 9 s for the revive, timed from just after the kill.
        Until(() => robot.stateController.isAlive, 9);
        Say($"robot revived {Time.time - diedAt:F1} s later at {robot.GetPosition()}");
        Host.Run(2f);
        Say($"4 s after it came the line is gone {line == null}");
        KillRobot();
        Say("game over, ending slots:" + Slot(0) + Slot(1));
        // The joystick's first child shows whether its controls are visible. It is read at the end
        // and again after the ready click.
        Say($"joystick shown at the end {joystick.transform.GetChild(0).gameObject.activeSelf}");
        Host.Run(6f);
        Say($"camera locked at {Camera.main.transform.position}");
        ui.GetComponentInChildren<UIEnding>().OnReadyClick();
        Say($"ready clicked: joystick shown {joystick.transform.GetChild(0).gameObject.activeSelf}");
        // Up to 11 s for the robot to report the gaming state, which marks the next game.
        Until(() => robot.stateController.isGamingStateGaming, 11);
        Say($"robot got ready in the ending; the next game started at {Time.time:F1} s");
        Say($"the gust is shown after the game start {GameObject.Find("Weather/Tornado") != null}");
    }

    static string Slot(int index)
    {
        // Paths look like "Ending/Slot0/Name". Only slots 0 and 1 are read, although Build makes
        // three.
        string slot = "Ending/Slot" + index + "/";
        UILabel change = ui.transform.Find(slot + "RatingChange").GetComponent<UILabel>();
        // The picture count is the number of children under the Icon holder. Any colour other than
        // exact green is printed as red.
        return $" {Text(slot + "Name")} score {Text(slot + "Score")}, picture {ui.transform.Find(slot + "Icon").childCount}, rating {Text(slot + "Rating")} {change.text} {(change.color == Color.green ? "green" : "red")};";
    }

    /// <summary>
    /// Releases both directions, whichever one was pressed, so the joystick is left idle.
    /// </summary>
    static void Drive(Action press, float seconds)
    {
        press();
        Host.Run(seconds);
        joystick.OnLeftReleased();
        joystick.OnRightReleased();
    }

    static void PlayTraps()
    {
        // Chosen once from the positions at the start of this part, so all the drives below go the
        // same way even after the tanks move.
        Action away = robot.GetPosition().x > me.GetPosition().x ? joystick.OnLeftPressed : joystick.OnRightPressed;
        Trap trap = (Trap)Fire("Trap", 0, 0.1f);
        Drive(away, 1f);
        // Captured now, 1 s after the drive began, because the same collider is read again 1.1 s
        // later.
        string armed = $"its model shown to me {trap.transform.Find("Model").gameObject.activeSelf}, armed at 1 s {trap.GetComponent<Collider2D>().enabled}";
        Host.Run(1.1f);
        // A shell lobbed at the trap's own x.
        LobAt("Shell", trap.transform.position.x);
        Until(() => !trap.gameObject.activeSelf, 4);
        Say($"trap: {armed}, at 2.1 s {trap.GetComponent<Collider2D>().enabled}; my shell's blast set it off: gone {!trap.gameObject.activeSelf}");

        TankShot stunTrap = Fire("StunTrap", 0, 0.1f);
        string hp = HP(robot);
        // 6 s of driving away, then up to 15 s for the robot's HP to change.
        Drive(away, 6f);
        Until(() => HP(robot) != hp, 15);
        Say($"robot drove onto my stun trap at x {stunTrap.transform.position.x:F1}: pinned at x {robot.GetPosition().x:F1}, HP {hp} -> {HP(robot)}");

        Fire("TeleportTrap", 0, 0.1f);
        // Up to 30 s, the longest budget here, for the robot's shot and my y rising above 5.
        Until(() => me.GetPosition().y > 5, 30);
        Say($"the robot's shot set off my teleport trap: robot at {robot.GetPosition()}, I am at {me.GetPosition()}");
    }
}
