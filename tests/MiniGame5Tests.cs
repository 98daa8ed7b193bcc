/*
 * Tests the fifth mini-game, a chase across four lanes in which the player changes lanes, jumps,
 * slows at obstacles and throws a banana at the thief. Build assembles the view with a win panel
 * and timer, the thief and the player with skeleton graphics and four lane points each, a road
 * generator, one control button per button type, a pole click target and a road click handler. Set
 * writes private fields by name through reflection, so a renamed field makes GetField return null
 * and SetValue throw. LaneY reads the player graphic's local height, where both lane changes and
 * jumps show.
 */
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MiniGame5Tests : GameTest
{
    ViewMiniGames_5 view;
    PlayerMiniGames_5 player;
    ShiefAIMiniGames_5 shief;
    MessageView message;
    RoadPartItem first;
    RoadPartsGenerator road;
    /// <summary>
    /// One Button per BtnType lets the tests press controls through onClick.
    /// </summary>
    Dictionary<UiPLayerControllBtn.BtnType, Button> btn = new Dictionary<UiPLayerControllBtn.BtnType, Button>();
    RoadClick roadClick;

    void Build(bool tool = true)
    {
        Progress.game.thief = "Dog";
        // ObjectAvailable decides the ending: with the tool the chase ends in an arrest, and
        // without it the thief slips and is not caught.
        Progress.thiefs.Dog.ObjectAvailable = tool;
        Progress.miniGames.CurentMiniGames = 5;
        Make<Camera>();
        view = MakeInactive<ViewMiniGames_5>();
        view.message = message = MiniGame4Tests.WinPanel();
        view.timer = Make<Timer>("Timer", view.transform);
        view.timer.items.Add(Make<Transform>("clock", view.timer.transform).gameObject);
        view.gameObject.SetActive(true);

        shief = MakeInactive<ShiefAIMiniGames_5>("Shief");
        shief.ShiefAIGraphicContainer = Graphic<ShiefAIGraphicContainer>(shief.transform, -0.5f);
        shief.MovePoints = Lanes(shief.transform);
        // LineIndex counts lanes from 1. Lanes sit at local y 1.5, 0.5, -0.5 and -1.5, so lane 2
        // is 0.5 and lane 4 is -1.5, as the lane test asserts.
        shief.LineIndex = 3;
        Wire(shief);
        shief.gameObject.SetActive(true);

        player = MakeInactive<PlayerMiniGames_5>("Player");
        player.transform.position = new Vector3(-4, 0);
        var g = Graphic<PlayerGraphicContainer>(player.transform, 0.5f);
        Wire(g);
        player.PlayerGraphicContainer = g;
        player.anim = g.GetComponent<SkeletonAnimation>();
        player.MovePoints = Lanes(player.transform);
        player.LineIndex = 2;
        // An x of 2 is the normal speed, and the obstacle test expects it to halve to 1.
        player.MoveVector = new Vector2(2, 0);
        var banana = MakeInactive<Ballistic>("Banana");
        banana.gameObject.AddComponent<BoxCollider2D>();
        player.banana = banana.gameObject;
        Wire(player);
        // The magnifier objects start hidden so that the no-tool test can see them appear.
        player.animLype.gameObject.SetActive(false);
        player.LypeBroken.SetActive(false);
        player.gameObject.SetActive(true);

        road = MakeInactive<RoadPartsGenerator>();
        // The first part spans x -3 to 7. The two prefabs are parked at y 1000, out of the way.
        first = Part("First", -3, 10);
        Set(road, "FirstRoadParts", new[] { first });
        Set(road, "RoadPartsPrefabs", new[] { Part("A", 0, 6), Part("B", 0, 8) });
        road.gameObject.SetActive(true);

        foreach (UiPLayerControllBtn.BtnType t in System.Enum.GetValues(typeof(UiPLayerControllBtn.BtnType)))
        {
            var b = MakeInactive<UiPLayerControllBtn>(t.ToString());
            btn[t] = b.gameObject.AddComponent<Button>();
            Set(b, "MoveType", t);
            b.gameObject.SetActive(true);
        }
        var pole = Make<PoleClick>();
        pole.player = player;
        pole.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 2);
        pole.transform.position = new Vector3(8.8f, 4);
        roadClick = Make<RoadClick>();
        Engine.Step();
    }

    static T Graphic<T>(Transform parent, float y) where T : Component
    {
        var g = Make<T>("Graphic", parent);
        g.gameObject.AddComponent<SkeletonAnimation>();
        g.gameObject.AddComponent<MeshRenderer>();
        g.gameObject.AddComponent<BoxCollider2D>();
        g.transform.localPosition = new Vector3(0, y);
        return g;
    }

    static Transform[] Lanes(Transform parent)
    {
        var lanes = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            lanes[i] = Make<Transform>("Line" + (i + 1), parent);
            lanes[i].localPosition = new Vector3(0, 1.5f - i);
        }
        return lanes;
    }

    static RoadPartItem Part(string name, float x, int width)
    {
        var part = Make<RoadPartItem>(name);
        part.transform.position = new Vector3(x, name == "First" ? 0 : 1000);
        var sr = part.gameObject.AddComponent<SpriteRenderer>();
        // A width of n gives an n-unit sprite at 100 pixels per unit. The pivot at x 0 puts the
        // left edge at the part's position, so part ends add up: -3 + 10 = 7, then 7 + 6 = 13.
        sr.sprite = Sprite.Create(new Texture2D(width * 100, 100), new Rect(0, 0, width * 100, 100), new Vector2(0, 0.5f), 100);
        Set(part, "RoadRenderer", sr);
        var trigger = Make<RoadPartTrigger>("Trigger", part.transform);
        // A thin trigger near each part's left edge fires as the part is entered, and that adds
        // the next part.
        trigger.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 10);
        trigger.transform.localPosition = new Vector3(0.5f, 0);
        return part;
    }

    static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

    static void Mouse(bool held, float y)
    {
        // Each call sets the pointer and steps one frame. Pressing at y 900 and releasing at 1000
        // moves up one lane, while releasing at the same height jumps.
        Input.mousePosition = new Vector3(1900, y);
        Input.mouseButtonHeld = held;
        Engine.Step();
    }

    float LaneY => player.PlayerGraphicContainer.transform.localPosition.y;

    [Fact]
    public void ChaseHintThrowsTheBananaAndTheArrestWinsGame5()
    {
        Build();
        // The hint appears between 2 and 4 s, and within 30 frames its blink object is seen both
        // on and off.
        Engine.Run(2);
        Assert.False(shief.hint.gameObject.activeSelf);
        Engine.Run(2);
        Assert.True(shief.hint.gameObject.activeSelf);
        var blick = new HashSet<bool>();
        for (int i = 0; i < 30; i++, Engine.Step())
            blick.Add(shief.hint.OnBlick.activeSelf);
        Assert.Equal(2, blick.Count);

        // Calling the hint's handler throws the banana at once.
        shief.hint.bum();
        Assert.Equal("RunThrow", player.anim.AnimationName);
        Engine.Run(1.5f);
        Assert.Contains("P_40", Engine.Played);
        Assert.Equal("Slip", shief.ShiefAIGraphicContainer.GetSkeletonAnimation().AnimationName);
        Assert.Equal("HandCuffsTake", player.anim.AnimationName);
        Assert.True(Progress.thiefs.Dog.Caught);
        Assert.True(message.PanelWin.activeSelf && message.WimGame[4].activeSelf);
        Assert.Equal(6, Progress.miniGames.CurentMiniGames);

        // A second banana hits a thief who already slipped: the game does not end again.
        Ballistic.OnStartBanana(player.startpointBanana, shief.MovePoints[shief.LineIndex - 1]);
        Engine.Run(1.5f);
        Assert.Equal(6, Progress.miniGames.CurentMiniGames);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LanesChangeWithinOneToFourAndJumpFromEveryInputOneMoveAtATime()
    {
        Build();
        // Each move lasts under 0.25 s. Down presses from lane 2 reach lane 4 and stop there,
        // since a second MoveDown at the bottom changes nothing.
        Input.Press(KeyCode.S);
        Engine.Run(0.25f);
        Assert.Equal(3, player.LineIndex);
        btn[UiPLayerControllBtn.BtnType.MoveDown].onClick.Invoke();
        Engine.Run(0.25f);
        btn[UiPLayerControllBtn.BtnType.MoveDown].onClick.Invoke();
        Engine.Run(0.25f);
        Assert.Equal(4, player.LineIndex);
        Assert.Equal(-1.5f, LaneY, 2);
        Mouse(true, 900);
        Mouse(false, 1000);
        Engine.Run(0.25f);
        Assert.Equal(3, player.LineIndex);
        btn[UiPLayerControllBtn.BtnType.MoveUp].onClick.Invoke();
        Engine.Run(0.25f);
        Input.Press(KeyCode.W);
        Engine.Run(0.25f);
        // The second W at lane 1 keeps the player there, the top bound.
        Input.Press(KeyCode.W);
        Engine.Run(0.25f);
        Assert.Equal(1, player.LineIndex);
        Assert.Equal(1.5f, LaneY, 2);
        // The static road tap goes straight from lane 1 to lane 4 in one move lasting under 0.7 s.
        RoadClick.OnRoadCli(4);
        Engine.Run(0.7f);
        Assert.Equal(4, player.LineIndex);
        Assert.Equal(-1.5f, LaneY, 2);
        // A MoveDown pressed while the tap's move to lane 2 is under way is dropped, so the player
        // ends on lane 2.
        roadClick.OnRoadClick(2);
        Engine.Step();
        btn[UiPLayerControllBtn.BtnType.MoveDown].onClick.Invoke();
        Engine.Run(0.5f);
        Assert.Equal(2, player.LineIndex);
        Assert.Equal(0.5f, LaneY, 2);

        // These are the four jump inputs. Each must lift the graphic above 1.3 within 0.3 s, land
        // back at 0.5 within another 0.5 s, and leave the lane unchanged.
        var jumps = new System.Action[] { () => Input.Press(KeyCode.Space), () => btn[UiPLayerControllBtn.BtnType.Jump].onClick.Invoke(),
            () => { Mouse(true, 900); Mouse(false, 900); }, roadClick.OnPlayerClick };
        foreach (var jump in jumps)
        {
            jump();
            Engine.Run(0.3f);
            Assert.True(LaneY > 1.3f);
            Assert.Equal("Jump", player.anim.AnimationName);
            Engine.Run(0.5f);
            Assert.Equal(0.5f, LaneY, 2);
            Assert.Equal("Run", player.anim.AnimationName);
        }
        Assert.Equal(2, player.LineIndex);
    }

    [Fact]
    public void ALaneTapDuringAMoveIsDropped()
    {
        Build();
        // The second tap comes one frame into the move to lane 4 and is dropped.
        RoadClick.OnRoadCli(4);
        Engine.Step();
        RoadClick.OnRoadCli(1);
        Engine.Run(0.7f);
        Assert.Equal(4, player.LineIndex);
        Assert.Equal(-1.5f, LaneY, 2);
    }

    [Fact]
    public void ObstacleInThePlayersLaneSlowsHimToHalfUntilHeLeavesIt()
    {
        Build();
        var wheel = Make<RoadObstacle>("wheel");
        var sr = wheel.gameObject.AddComponent<SpriteRenderer>();
        sr.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
        // The obstacle sits at lane 2's height with LineIndex 2, in the player's path.
        wheel.transform.position = new Vector3(0, 0.5f);
        Set(wheel, "LineIndex", 2);
        Engine.Run(1.7f);
        // Hitting the obstacle halves the speed, plays the puff and fades the obstacle to alpha 0.
        // By 2.5 s later the speed is back to 2.
        Assert.Equal(1, player.MoveVector.x);
        Assert.Equal("Active", player.PlayerGraphicContainer.animPuff.AnimationName);
        Assert.Equal(0, sr.color.a);
        Engine.Run(2.5f);
        Assert.Equal(2, player.MoveVector.x);

        Progress.game.stars = 5;
        // A direct call also halves the speed but changes neither the stars nor the mini-game
        // counter.
        player.ActivateSlowDown(50);
        Assert.Equal(1, player.MoveVector.x);
        Assert.Equal((5, 5), (Progress.game.stars, Progress.miniGames.CurentMiniGames));
    }

    [Fact]
    public void EachRoadPartEnteredAddsTheNextAfterTheLast()
    {
        Build();
        Engine.Run(6);
        // Two parts have been generated, placed end to end after the first part, with none left at
        // the parking height.
        Assert.Equal(new[] { 7f, 13f }, road._generatedRoads.ConvertAll(p => p.transform.position.x));
        Assert.All(road._generatedRoads, p => Assert.Equal(0, p.transform.position.y));
    }

    [Fact]
    public void TimerSlipsTheThiefWithoutToolHeIsNotCaughtAndTheEndWaitsForTheBrokenMagnifier()
    {
        // Without the tool the timer ends the chase at about 12 s, the thief slips and the one
        // Silver item is used up.
        Build(tool: false);
        Progress.shop.Silver.count = 1;
        Engine.Run(12.1f);
        Assert.Equal("Slip", shief.ShiefAIGraphicContainer.GetSkeletonAnimation().AnimationName);
        Assert.Equal(0, Progress.shop.Silver.count);
        Assert.True(player.animLype.gameObject.activeSelf);
        // The broken magnifier shows with sound p-117, and the win panel waits until it is hidden
        // about 1.1 s later.
        Engine.Run(1.1f);
        Assert.True(player.LypeBroken.activeSelf);
        Assert.Contains("p-117", Engine.Played);
        Assert.False(message.PanelWin.activeSelf);
        Engine.Run(1.1f);
        Assert.False(player.LypeBroken.activeSelf);
        Assert.True(message.PanelWin.activeSelf);
        Assert.False(Progress.thiefs.Dog.Caught);
        Assert.Equal(6, Progress.miniGames.CurentMiniGames);
        // ISshowEndMassege is static, so its value carries into later tests; it is left true here.
        ViewMiniGames_5.ISshowEndMassege = true;
    }
}
