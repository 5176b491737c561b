using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The start: builds the scene, runs the loop, plays the player's part and prints what each job
/// did.
/// </summary>
public static class Program
{
    static RobotTank robot;

    static void Say(int job, string text)
    {
        Console.WriteLine("[job " + job + "] " + text);
    }

    static void RunUntil(Func<bool> condition, float maxSeconds)
    {
        for (int i = 0; i < maxSeconds / 0.02f && !condition(); i++)
        {
            Host.Frame();
        }
    }

    static float AngleToRobot(float upAngle)
    {
        return robot.GetPosition().x > Scene.me.GetPosition().x ? upAngle : 180f - upAngle;
    }

    public static void Main()
    {
        Random.InitState(3);
        Console.WriteLine("Loading the data files:");
        Say(32, "character ids " + string.Join(",", CharacterDatabase.rows.ConvertAll(row => row.id)) + ", clothing ids " + string.Join(",", ClothingDatabase.rows.ConvertAll(row => row.id)));
        Scene.Build();
        PlayTutorials();
        PlayFloatTextAndAchievements();
        PlayGame();
        Console.WriteLine("The end.");
    }

    static void PlayTutorials()
    {
        RunUntil(() => TutorialManager.IsTutorialRunning(1), 1f);
        Say(20, "tutorial 1 started by its TutorialCall 3 frames after its Start: running at frame " + Time.frameCount);
        Host.Frame();
        Animation hint = Scene.fireButton.GetComponent<Animation>();
        bool hintPlayed = hint != null && hint.IsPlaying("HandTap");
        Scene.fireButton.SendMessage("OnClick");
        Host.Frame();
        Say(21, "click on UI/Fire: click step completed, hint clip HandTap played " + hintPlayed + ", added parts removed " + (Scene.fireButton.GetComponent<Animation>() == null));
        Host.Frame();
        Scene.fireButton.SendMessage("OnPress", true);
        Host.Frame();
        Scene.fireButton.SendMessage("OnPress", false);
        Say(21, "hold on UI/Fire: hold step completed, drag step shown: " + Scene.tutorials[0].transform.GetChild(2).GetComponent<TutorialOnDrag>().enabled);
        Drag(new Vector3(300, 300), new Vector3(500, 300));
        Say(22, "drag 200 px to the right: completed " + Scene.tutorials[0].isCompleted);
        Drag(new Vector3(300, 300), new Vector3(200, 400));
        Say(22, "drag 141 px up-left: completed " + Scene.tutorials[0].isCompleted);
        RunUntil(() => TutorialManager.IsTutorialRunning(2), 2f);
        Say(20, "tutorial 2 started by its TutorialCall 1 s after its Start: running at " + Time.time.ToString("F2") + " s");
        Host.Frame();
        Scene.tester.SendMessage("OnClick");
        Host.Frame();
        Say(20, "click on UI/Tester completed the step: core tutorials completed " + TutorialManager.areCoreTutorialsCompleted);
        Scene.map.isDojo = false;
        TutorialManager.CallMethod(Scene.tutorials[2].gameObject, TutorialCall.Method.Start);
        Say(23, "tutorial 3 outside the dojo: started " + (TutorialManager.IsTutorialRunning(3) || Scene.tutorials[2].isCompleted));
        Scene.map.isDojo = true;
        Console.WriteLine("Tutorial 3's step targets Floor, which is not UI:");
        TutorialManager.CallMethod(Scene.tutorials[2].gameObject, TutorialCall.Method.Start);
        Say(23, "tutorial 3 in the dojo: started, and with its one step refused it is completed " + Scene.tutorials[2].isCompleted);
    }

    static void Drag(Vector3 from, Vector3 to)
    {
        Input.mousePosition = from;
        Input.mouseDown = true;
        Host.Frame();
        Input.mousePosition = to;
        Input.mouseUp = true;
        Host.Frame();
    }

    static void PlayFloatTextAndAchievements()
    {
        UILabel label = Scene.ui.transform.Find("FloatText/Label").GetComponent<UILabel>();
        new FloatText("Tutorials done!").Show();
        Host.Frame();
        string shown = "'" + label.text + "' alpha " + label.alpha.ToString("F2");
        Host.Run(2f);
        shown += ", after 2 s alpha " + label.alpha.ToString("F2");
        Host.Run(1.1f);
        Say(19, shown + ", after 3 s shown " + label.gameObject.activeSelf);

        AchievementManager.ToggleUI();
        Transform grid = Scene.ui.transform.Find("Achievements/Grid");
        string labels = "";
        foreach (Transform slot in grid)
        {
            labels += " " + slot.GetComponent<UILabel>().text;
        }
        Say(24, "achievements page shown " + grid.gameObject.activeSelf + " with " + grid.childCount + " slots:" + labels);
        AchievementManager.ToggleUI();
        Say(24, "toggled again: shown " + grid.gameObject.activeSelf);
    }

    static void PlayGame()
    {
        Scene.map.isDojo = false;
        TankEmotion.emotionTextShownEvent += (pos, text) => Say(4, (pos.x == robot.GetPosition().x ? "robot" : "my tank") + " emotes '" + text + "'");
        Scene.game.EnterRoom();
        Host.Frame();
        robot = RobotTank.allRobotTanks[0];
        Say(1, "robot joined: team " + robot.stateController.team + " at " + robot.GetPosition() + ", name " + robot.stateController.name
            + " (character " + robot.viewController.characterId + "), rating " + robot.stateController.rating + ", level " + robot.stateController.level
            + ", outfit " + robot.viewController.headId + "/" + robot.viewController.mouthId + "/" + robot.viewController.wheelId + "/" + robot.viewController.backId);
        Say(1, "I am on team " + Scene.me.stateController.team + " at " + Scene.me.GetPosition());

        UISprite energyBar = Scene.ui.transform.Find("EnergyBar/Bar").GetComponent<UISprite>();
        UILabel energyLabel = Scene.ui.transform.Find("EnergyBar/Energy").GetComponent<UILabel>();
        Say(26, "energy bar shown " + energyBar.gameObject.activeSelf + ": width " + energyBar.width + ", label " + energyLabel.text);

        float myX = Scene.me.GetPosition().x;
        Scene.joystick.OnRightPressed();
        Host.Run(2f);
        Scene.joystick.OnLeftPressed();
        Host.Run(1f);
        Scene.joystick.OnRightReleased();
        Scene.joystick.OnLeftReleased();
        Say(30, "right held 2 s, then both 1 s: my x " + myX.ToString("F1") + " -> " + Scene.me.GetPosition().x.ToString("F1"));
        Say(26, "3 s later: width " + energyBar.width + ", label " + energyLabel.text);

        float robotX = robot.GetPosition().x;
        RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<TankShot>(), shot => shot.shooterTank == robot), 25f);
        TankShot robotShot = Array.Find(UnityEngine.Object.FindObjectsOfType<TankShot>(), shot => shot.shooterTank == robot);
        Say(2, "robot moved x " + robotX.ToString("F1") + " -> " + robot.GetPosition().x.ToString("F1") + " and fired " + (robotShot == null ? "nothing" : robotShot.name) + " at " + Time.time.ToString("F1") + " s");
        Host.Run(3f);
        Say(31, "camera frames both tanks at " + Camera.main.transform.position);

        PlayCards();
        PlayKills();
        PlayTraps();
    }

    static string HP(Tank tank)
    {
        return tank.hpController.hp + "/" + tank.hpController.maxHP;
    }

    static void PlayCards()
    {
        string hp = HP(robot);
        int robotHP = robot.hpController.hp;
        Scene.Lob("Shell", robot);
        RunUntil(() => robot.hpController.hp < robotHP, 5f);
        Say(28, "HUD texts shown:" + string.Join(",", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<UIHUDText>(), text => " " + text.GetComponentInChildren<UILabel>().text)));
        Host.Run(2f);
        Say(5, "cannon shell on the robot: HP " + hp + " -> " + HP(robot) + ", the shell back in the pool");
        UISprite hpBar = Scene.ui.transform.Find("HPView/Panel").GetComponent<UISprite>();
        Say(27, "my HP " + HP(Scene.me) + ", HP bar fill " + hpBar.fillAmount.ToString("F2"));

        TankShot gun = Scene.Fire("Gun", AngleToRobot(150), 0.1f);
        Vector3 dest = ((TankGunBullet)gun).bulletDestPos;
        Host.Run(1f);
        Say(6, "gun bullet sent to " + dest + ": at " + gun.transform.position + ", gone " + !gun.gameObject.activeSelf);

        hp = HP(robot);
        Scene.Lob("Laser", robot);
        Host.Run(4f);
        Say(7, "laser passing through: robot HP " + hp + " -> " + HP(robot));

        TankShot slice = Scene.Lob("Slice", robot);
        Host.Run(2f);
        Destructible2D.D2dDestructible floor = GameObject.Find("Floor").GetComponent<Destructible2D.D2dDestructible>();
        Say(8, "slice beam cut the floor " + floor.sliceCount + " time(s), from " + floor.lastSliceStart + " to " + floor.lastSliceEnd);

        TankShot teleport = Scene.Fire("Teleport", AngleToRobot(45), 0.5f);
        RunUntil(() => Scene.me.GetPosition().y > 5f, 4f);
        Say(9, "teleport bullet landed at " + teleport.transform.position + ": I am at " + Scene.me.GetPosition());
        Host.Run(3f);

        Vector2 myPos = Scene.me.GetPosition();
        Vector2 robotPos = robot.GetPosition();
        Scene.Lob("Swap", robot);
        RunUntil(() => Scene.me.GetPosition().y > 5f, 5f);
        Say(10, "swap bullet: I was at " + myPos + ", robot at " + robotPos + "; now I am at " + Scene.me.GetPosition() + " and the robot at " + robot.GetPosition());
        Host.Run(3f);

        TankShot tornadoShot = Scene.Fire("Tornado", AngleToRobot(45), 0.4f);
        RunUntil(() => !tornadoShot.gameObject.activeSelf, 4f);
        float landedX = tornadoShot.transform.position.x;
        Host.Run(1.1f);
        GameObject tornado = GameObject.Find("Weather/Tornado");
        Say(11, "tornado bullet landed at x " + landedX.ToString("F1") + ": gust at x " + tornado.transform.position.x.ToString("F1"));

        TankShot tunnel = Scene.Fire("Tunnel", AngleToRobot(60), 0.5f);
        Vector3 last = tunnel.transform.position;
        for (int i = 0; i < 300 && tunnel.gameObject.activeSelf; i++)
        {
            last = tunnel.transform.position;
            Host.Frame();
        }
        Say(12, "tunnel bullet dug through the floor (" + ((TankBullet)tunnel).bInfo.isThroughTunnel + ") and exploded at " + last);

        hp = HP(robot);
        Scene.Fire("ShadowHook", AngleToRobot(0), 0.1f);
        Host.Run(3f);
        Say(16, "shadow hook pulled the robot: " + Vector2.Distance(robot.GetPosition(), Scene.me.GetPosition()).ToString("F1") + " units from me, HP " + hp + " -> " + HP(robot));

        hp = HP(robot);
        float x = robot.GetPosition().x;
        Scene.Fire("Fist", AngleToRobot(0), 0.1f);
        Host.Run(2f);
        Say(17, "stretching fist: robot HP " + hp + " -> " + HP(robot) + ", pushed x " + x.ToString("F1") + " -> " + robot.GetPosition().x.ToString("F1"));

        Transform arrow = Scene.Fire("WindChanger", 90, 0.1f).transform.Find("Arrow");
        Say(18, "wind changer: wind " + OnlineGameRoundController.wind + ", indicator at " + arrow.localEulerAngles.z.ToString("F1") + " degrees");

    }

    static void Drive(Action press, float seconds)
    {
        press();
        Host.Run(seconds);
        Scene.joystick.OnLeftReleased();
        Scene.joystick.OnRightReleased();
    }

    static void PlayTraps()
    {
        Action away = robot.GetPosition().x > Scene.me.GetPosition().x ? (Action)Scene.joystick.OnLeftPressed : Scene.joystick.OnRightPressed;
        Trap trap = (Trap)Scene.Fire("Trap", 0, 0.1f);
        Collider2D trigger = trap.GetComponent<Collider2D>();
        Drive(away, 1f);
        string armed = "model shown to me " + trap.transform.Find("Model").gameObject.activeSelf + ", armed at 1 s " + trigger.enabled;
        Host.Run(1.1f);
        Scene.LobAt("Shell", trap.transform.position.x);
        RunUntil(() => !trap.gameObject.activeSelf, 4f);
        Say(13, armed + ", at 2.1 s " + trigger.enabled + "; my shell's blast set it off: gone " + !trap.gameObject.activeSelf);

        TankShot stunTrap = Scene.Fire("StunTrap", 0, 0.1f);
        string hp = HP(robot);
        Drive(away, 6f);
        int robotHP = robot.hpController.hp;
        RunUntil(() => robot.hpController.hp < robotHP, 15f);
        float pinnedX = robot.GetPosition().x;
        Say(14, "robot drove onto my stun trap at x " + stunTrap.transform.position.x.ToString("F1") + ": pinned at x " + pinnedX.ToString("F1") + ", HP " + hp + " -> " + HP(robot));

        TankShot teleportTrap = Scene.Fire("TeleportTrap", 0, 0.1f);
        RunUntil(() => Scene.me.GetPosition().y > 5f, 30f);
        Say(15, "the robot's shot set off my teleport trap: robot at " + robot.GetPosition() + ", I am at " + Scene.me.GetPosition());
        Host.Run(3f);
    }

    static void KillRobot()
    {
        for (int i = 0; i < 15 && robot.stateController.isAlive; i++)
        {
            Scene.Lob("Shell", robot);
            Host.Run(2.5f);
        }
    }

    static void PlayKills()
    {
        KillRobot();
        Say(3, "robot destroyed: alive " + robot.stateController.isAlive + "; red score " + OnlineGameController.redScore);
        UIInGameNotificationSlot line = UnityEngine.Object.FindObjectsOfType<UIInGameNotificationSlot>()[0];
        Say(29, "notification line: " + line.GetComponentInChildren<UILabel>().text);
        float diedAt = Time.time;
        RunUntil(() => robot.stateController.isAlive, 9f);
        Say(3, "robot revived " + (Time.time - diedAt).ToString("F1") + " s later at " + robot.GetPosition());
        Host.Run(2f);
        Say(29, "4 s after it came the line is gone " + (line == null));
        KillRobot();
        Say(25, "game over: ending slots" + Slot(0) + Slot(1) + Slot(2));
        Say(30, "joystick shown at the end " + Scene.joystick.transform.GetChild(0).gameObject.activeSelf);
        Host.Run(6f);
        Say(31, "camera locked at " + Camera.main.transform.position);
        Scene.ui.GetComponentInChildren<UIEnding>().OnReadyClick();
        Say(30, "ready clicked: joystick shown " + Scene.joystick.transform.GetChild(0).gameObject.activeSelf);
        RunUntil(() => robot.stateController.isGamingStateGaming, 11f);
        Say(3, "robot ready in the ending; the next game started at " + Time.time.ToString("F1") + " s, robot alive " + robot.stateController.isAlive);
        Say(11, "the gust is hidden at the game start: shown " + (GameObject.Find("Weather/Tornado") != null));
    }

    static string Slot(int index)
    {
        Transform slot = Scene.ui.transform.Find("Ending/Slot" + index);
        if (!slot.Find("Name").gameObject.activeSelf)
        {
            return "";
        }
        string text = " | " + slot.Find("Name").GetComponent<UILabel>().text + " score " + slot.Find("Score").GetComponent<UILabel>().text + ", picture " + (slot.Find("Icon").childCount == 1);
        UILabel change = slot.Find("RatingChange").GetComponent<UILabel>();
        return change.gameObject.activeSelf ? text + ", rating " + slot.Find("Rating").GetComponent<UILabel>().text + " " + change.text + (change.color == Color.green ? " green" : " red") : text;
    }
}
