/*
 * Tests game rules by building scenes through the static Scene helpers (Build, Fire, Drag, me,
 * map, tutorials, ui) and the Jobs and Host helpers, then asserting on the state they leave
 * behind. Build or a Jobs setup call has to come before anything that reads scene objects. Some
 * tests change static state such as RankManager.rating, map.isDojo or a tutorial's completion
 * flag.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Scene;

// The rules, branches and error paths the game rests on.
public class Rules
{
    [Fact]
    public void ZoomCameraFramesSixTenthsUpAndFallsBackToTheLockedPosition()
    {
        ZoomCameraController controller = new ZoomCameraController { marginX = Vector2.zero, marginY = Vector2.zero, includedPosY = 0 };
        // With nothing shown yet, GetPosition returns the first locked position.
        Assert.Equal(controller.lockCameraPos[0], controller.GetPosition());
        Build();
        controller.objectsShown.Add(me.transform);
        controller.objectsShown.Add(fireButton.transform);
        me.transform.position = new Vector3(-4, -12);
        fireButton.transform.position = new Vector3(4, 8);
        // With zero margins, y runs from -12 to 8, so a point six tenths up the 20-unit span is
        // -12 + 12 = 0.
        Assert.Equal(0f, controller.GetPosition().y, 3);
        controller.isCameraLocked = true;
        Assert.Equal(controller.lockCameraPos[0], controller.GetPosition());
        controller.isCameraLocked = false;
        me.transform.position = new Vector3(-100, 0);
        fireButton.transform.position = new Vector3(0, -20);
        // Once the objects are spread this far apart, the camera falls back to the first locked
        // position.
        Assert.Equal(controller.lockCameraPos[0], controller.GetPosition());
    }

    [Fact]
    public void RobotShootTimerShrinksWithRating()
    {
        RobotTank robot = Jobs.Room();
        FieldInfo next = typeof(RobotTank).GetField("_nextShootTime", BindingFlags.Instance | BindingFlags.NonPublic);
        // A rating of 4000 must give a longest wait of 5 to 12 seconds, and a rating of 0 a wait
        // of 12 to 22 seconds.
        foreach (int rating in new[] { 4000, 0 })
        {
            RankManager.rating = rating;
            float highest = 0;
            // The wait is random, so the longest of 50 rolls is taken.
            for (int i = 0; i < 50; i++)
            {
                robot.SetupAttributes();
                highest = Mathf.Max(highest, (float)next.GetValue(robot) - Time.time);
            }
            Assert.InRange(highest, rating > 0 ? 5f : 12f, rating > 0 ? 12f : 22f);
        }
        // The rating is static, so it is set back to 1000 for later tests.
        RankManager.rating = 1000;
    }

    [Fact]
    public void HighLevelRobotsGetOutfits()
    {
        RobotTank robot = Jobs.Room();
        robot.stateController.level = 5;
        bool anyOutfit = false;
        for (int i = 0; i < 30; i++)
        {
            robot.SetRandomCharacter();
            // A headId other than 0 counts as an outfit.
            anyOutfit |= robot.viewController.headId != 0;
        }
        Assert.True(anyOutfit);
    }

    [Fact]
    public void RobotEmotesWhenDamagedInACoreTutorialOnly()
    {
        RobotTank robot = Jobs.Room();
        List<string> texts = new List<string>();
        TankEmotion.emotionTextShownEvent += (pos, text) => texts.Add(text);
        robot.Damage(10, me);
        // No tutorial is running, so damage must not trigger an emote.
        Assert.Empty(texts);
        tutorials[0].isCompleted = false;
        map.isDojo = true;
        TutorialManager.CallMethod(tutorials[0].gameObject, TutorialCall.Method.Start);
        robot.Damage(10, me);
        Assert.Contains(texts[0], new[] { "Ow!", "Hey!", "Stop it!" });
    }

    [Fact]
    public void GunBulletWithoutARigidbodyDamagesTheTankItHits()
    {
        RobotTank robot = Jobs.Room(-10, 0);
        Fire("Gun", 0, 0.1f);
        Host.Run(1f);
        // One gun hit takes 40 HP.
        Assert.Equal(robot.hpController.maxHP - 40, robot.hpController.hp);
    }

    [Fact]
    public void DragStepRefusesShortOrOffAngleDrags()
    {
        Jobs.ToDragStep();
        // This drag is only about 99 units long.
        Drag(new Vector3(300, 300), new Vector3(230, 370));
        // This drag is 200 units long but almost vertical.
        Drag(new Vector3(300, 300), new Vector3(303.5f, 500));
        Assert.False(tutorials[0].isCompleted);
        // A drag of about 141 units along the diagonal completes the step.
        Drag(new Vector3(300, 300), new Vector3(200, 200));
        Assert.True(tutorials[0].isCompleted);
    }

    [Fact]
    public void TutorialStepWithoutTargetOrColliderFailsInit()
    {
        Build();
        TutorialOnClick step = tutorials[1].GetComponentInChildren<TutorialOnClick>();
        step.targetPath = "UI/Nothing";
        // Jobs.Log returns the logged text, which has to name the missing target.
        Assert.Contains("Target object is missing", Jobs.Log(() => Assert.False(step.Init())));
        step.targetPath = "UI/HUD";
        Assert.Contains("doesn't have a collider", Jobs.Log(() => Assert.False(step.Init())));
    }

    [Fact]
    public void EndingSlotSignsAndColoursTheRatingChange()
    {
        Build();
        UIEndingSlot slot = ui.GetComponentInChildren<UIEndingSlot>();
        UILabel change = slot.transform.Find("RatingChange").GetComponent<UILabel>();
        // A zero change is shown as "+0" in green.
        slot.UpdateRatingLabel(1000, 0);
        Assert.Equal("+0", change.text);
        Assert.Equal(Color.green, change.color);
        slot.UpdateRatingLabel(980, -20);
        Assert.Equal("-20", change.text);
        Assert.Equal(Color.red, change.color);
    }

    [Fact]
    public void EmoteTextsComeAtLeastTwoAndAHalfSecondsApart()
    {
        RobotTank robot = Jobs.Room();
        // Running 2.5 seconds first keeps the opening emote clear of the gap, so only the second
        // call is dropped.
        Host.Run(2.5f);
        robot.tankRPC.ShowEmotionSync(0);
        robot.tankRPC.ShowEmotionSync(1);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UIHUDText>());
    }

    [Fact]
    public void NotificationPushedPastTheLastSlotGoesAtOnce()
    {
        Build();
        UIInGameNotification notification = ui.GetComponentInChildren<UIInGameNotification>();
        for (int i = 0; i < 4; i++)
        {
            // Four messages are pushed into what the assertion shows are three slots.
            notification.Show("line " + i);
        }
        Host.Frame();
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<UIInGameNotificationSlot>().Length);
    }

    [Fact]
    public void TornadoHidesWhenAGameStartsAndWindStaysInTheDojo()
    {
        Jobs.Room();
        Tornado.SpawnTo(Vector3.zero);
        game.GetComponent<OnlineGameController>().StartGame();
        // Starting the game removes the tornado spawned just before.
        Assert.Null(GameObject.Find("Weather/Tornado"));
        map.isDojo = true;
        Vector2 wind = OnlineGameRoundController.wind;
        // In the dojo, a WindChanger shot leaves the wind unchanged.
        Fire("WindChanger", 90, 0.1f);
        Assert.Equal(wind, OnlineGameRoundController.wind);
    }

    [Fact]
    public void DataRowsWithBadFieldsAreRefused()
    {
        // A row with two fields, a first field that is not a number, and a blank third field are
        // each refused.
        Assert.False(new CharacterData().FeedData(new[] { "1", "1" }));
        Assert.False(new CharacterData().FeedData(new[] { "x", "1", "A" }));
        Assert.False(new CharacterData().FeedData(new[] { "1", "1", " " }));
        // ClothingData refuses "Hat" and "7" in the second field but takes "Back".
        Assert.False(new ClothingData().FeedData(new[] { "1", "Hat", "1" }));
        Assert.False(new ClothingData().FeedData(new[] { "1", "7", "1" }));
        Assert.True(new ClothingData().FeedData(new[] { "1", "Back", "1" }));
    }
}
