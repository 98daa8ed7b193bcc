/*
 * Tests the magnifier hunt for evidence. Build makes a camera, picks Dog at stage 2, and gives
 * ViewMiniGames_2 evidence lists for Clown and Dog, each with two items that carry a collider and
 * a footprint sprite. It also sets up the glass collider, six timer items, an object to be
 * switched off, the message's rank lists and a character with a Dog cloud skin in the preview,
 * then runs 0.05 s. Point maps a world position to the pointer at 108 pixels per unit, centred on
 * (960, 540). The tests cover the full hunt, the glass following the pointer, the hint, the
 * timeout and the first-run tutorial.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGame2Tests : GameTest
{
    public override void Dispose()
    {
        // The static flag is put back to true after each test so a value left by one run does not
        // carry into the next.
        ViewMiniGames_2.playSoundWinFinded = true;
        base.Dispose();
    }

    // The hunt as its scene holds it: Dog's two items at x -4 and 4, the glass at 0 with its lens
    // on the pointer, the character in the preview.
    static ViewMiniGames_2 Build(bool tutorialSeen = true)
    {
        Make<Camera>();
        Progress.game.thief = "Dog";
        Progress.miniGames.CurentMiniGames = 2;
        Progress.tutorial.isTutorialMiniGame2 = tutorialSeen;
        var v = Scene<ViewMiniGames_2>();
        foreach (string name in new[] { "Clown", "Dog" })
        {
            var list = MakeInactive<ListEvidences>(name, v.transform);
            v.ListsEvidences.Add(list);
            v.fanElemens.Add(MakeInactive<Transform>(name, v.transform).gameObject);
            for (int i = 0; i < 2; i++)
            {
                var item = MakeInactive<ItemEvidenceMain>("item", list.transform);
                item.transform.position = new Vector3(i * 8 - 4, 0, 0);
                item.gameObject.AddComponent<BoxCollider2D>();
                item.footprint.Add(item.gameObject.AddComponent<SpriteRenderer>());
                list.itemEvidences.Add(item);
            }
        }
        // Puts the glass on layer 9 and offsets its collider by (0.51, -0.36) from the glass's
        // centre.
        v.lypa.gameObject.layer = 9;
        v.lypa.gameObject.AddComponent<BoxCollider2D>().offset = new Vector2(0.51f, -0.36f);
        v.timer.items = Enumerable.Range(0, 6).Select(i => Make<Transform>("t", v.timer.transform).gameObject).ToList();
        v.offGameObjects.Add(Make<Transform>("off", v.transform).gameObject);
        var m = v.message;
        m.LeftRangs = Enumerable.Range(0, 10).Select(i => MakeInactive<Transform>("l", m.transform).gameObject).ToList();
        m.RightRangs = Enumerable.Range(0, 10).Select(i => MakeInactive<Transform>("r", m.transform).gameObject).ToList();
        m.WimGame = Enumerable.Range(0, 5).Select(i => MakeInactive<Transform>("w", m.transform).gameObject).ToList();
        foreach (var go in new[] { m.Message, m.PanelWin, v.Hint.gameObject, v.preview, v.preloader.gameObject, v.lypa.Tutorial1, v.lypa.Tutorial2 })
            go.SetActive(false);
        // Depth 1 fills the Character's own references without wiring their game behaviours any
        // further.
        var ch = Scene<Character>("Character", v.preview.transform, 1);
        // The "Dog" skin is added so the cloud can later be dressed as Dog, as the hunt test
        // expects.
        ch.cloud.Skeleton.data.skins.Add(new Spine.Skin("Dog"));
        ch.gameObject.SetActive(true);
        v.gameObject.SetActive(true);
        Engine.Run(0.05f);
        return v;
    }

    /// <summary>
    /// For example, world (4, 0) becomes pointer (1392, 540).
    /// </summary>
    static void Point(Vector3 world) => Input.mousePosition = new Vector3(960 + 108 * world.x, 540 + 108 * world.y);

    // Frames until done, at most 10 s of them.
    static void Until(System.Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
            Engine.Step();
    }

    static string[] Sounds() => Engine.Played.Where(n => n != "Loop 10 song_2").ToArray();

    /// <summary>
    /// List 1 is Dog's, the only list left active for this thief.
    /// </summary>
    static ItemEvidenceMain Item(ViewMiniGames_2 v, int i) => v.ListsEvidences[1].itemEvidences[i];

    [Fact]
    public void MagnifierHuntFindsEveryEvidenceAndShowsWinPanelOfGame2()
    {
        var v = Build();
        Assert.True(v.ListsEvidences[1].gameObject.activeSelf);
        Assert.False(v.ListsEvidences[0].gameObject.activeSelf);
        Assert.True(v.fanElemens[1].activeSelf);
        Assert.False(v.fanElemens[0].activeSelf);
        // Only Dog's list and fan element are active, and the total reads 2, his item count.
        Assert.Equal("2", v.txtCountTracetotal.text);
        Assert.Equal(new[] { "Loop 10 song_2", "p-35" }, Engine.Played);

        // While the glass is held over item 0, within 2 s the item reaches Finish, its footprint
        // becomes opaque and the count reads 1.
        v.lypa.OnMouseDown1();
        Point(Item(v, 0).transform.position);
        Engine.Run(2);
        Assert.Equal(ItemEvidenceMain.Stan.Finish, Item(v, 0).stan);
        Assert.Equal(1, Item(v, 0).footprint[0].color.a);
        Assert.Equal("1", v.txtCountTraceFinded.text);
        Point(Item(v, 1).transform.position);
        Until(() => v.txtCountTraceFinded.text == "2");
        // The timer total is captured after the last find and is still expected later, so the
        // timer stops once everything is found.
        float time = v.timer.totalTime;
        Engine.Step();
        Assert.Equal(new[] { "p-35", "p-36", "p-39", "p-118", "P_16" }, Sounds());

        // The preview is hidden at 3.4 s and shown by 3.9 s with the off-objects hidden; the Dog
        // cloud follows by 4.4 s and the win panel 4 s later.
        Engine.Run(3.4f);
        Assert.False(v.preview.activeSelf);
        Engine.Run(0.5f);
        Assert.True(v.preview.activeSelf);
        Assert.False(v.offGameObjects[0].activeSelf);
        Engine.Run(0.5f);
        var ch = v.preview.GetComponentInChildren<Character>();
        Assert.True(ch.cloud.gameObject.activeSelf);
        Assert.Equal("Dog", ch.cloud.Skeleton.Skin.name);
        Assert.False(v.message.PanelWin.activeSelf);
        Engine.Run(4);
        Assert.True(v.message.PanelWin.activeSelf);
        Assert.True(v.message.WimGame[1].activeSelf);
        Assert.Equal(time, v.timer.totalTime);
        Assert.Contains("p-99", Engine.Played);
        // The stars come from GetStarsOnMiniGames for game 2 at the captured time.
        Assert.Equal(v.message.GetStarsOnMiniGames(2, time), Progress.game.stars);
        Assert.Equal(3, Progress.miniGames.CurentMiniGames);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GlassFollowsPointerOnlyWhileHeldWithinViewAndRevealsOnlyWhileHeldOver()
    {
        var v = Build();
        v.lypa.OnMouseDown1();
        // With the pointer far off screen, the glass stops at (8.888889, -5). At 108 pixels per
        // unit on a 1920 by 1080 view that is the bottom-right corner, 960/108 and 540/108 from
        // the centre.
        Input.mousePosition = new Vector3(9000, -9000);
        Engine.Run(3);
        Assert.Equal(new Vector3(8.888889f, -5, 0), v.lypa.transform.position);
        // Once released, the glass stays put however the pointer moves.
        v.lypa.OnMouseUp1();
        Point(Item(v, 1).transform.position);
        Engine.Run(1);
        Assert.Equal(new Vector3(8.888889f, -5, 0), v.lypa.transform.position);

        // Held over item 1 only until its state changes, the item reaches Up, not Finish. On
        // release it returns to None with a transparent footprint, no count and no find sound.
        v.lypa.OnMouseDown1();
        Until(() => Item(v, 1).stan != ItemEvidenceMain.Stan.None);
        Engine.Run(0.5f);
        Assert.Equal(ItemEvidenceMain.Stan.Up, Item(v, 1).stan);
        v.lypa.OnMouseUp1();
        Engine.Run(1);
        Assert.Equal(ItemEvidenceMain.Stan.None, Item(v, 1).stan);
        Assert.Equal(0, Item(v, 1).footprint[0].color.a);
        Assert.Equal("", v.txtCountTraceFinded.text ?? "");
        Assert.Equal(new[] { "p-35", "p-36" }, Sounds());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HintMarksAnUnfoundItemAfter15SecondsWithoutAFindFor2Point2Seconds()
    {
        var v = Build();
        v.lypa.OnMouseDown1();
        Point(Item(v, 0).transform.position);
        Until(() => Item(v, 0).stan == ItemEvidenceMain.Stan.Finish);
        v.lypa.OnMouseUp1();
        // After a find, the hint is still hidden at 14.9 s, shows by 15.1 s on the unfound item
        // with both animations playing, and is hidden again 2.2 s later.
        Engine.Run(14.9f);
        Assert.False(v.Hint.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.True(v.Hint.gameObject.activeSelf);
        Assert.Equal(Item(v, 1).transform.position, v.Hint.transform.position);
        Assert.Equal("MagnifyTut", v.Hint.AnimationName);
        Assert.Equal("MagnifyLight", v.lypa.anim.AnimationName);
        Engine.Run(2.2f);
        Assert.False(v.Hint.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TimerRunningOutShowsWinPanelOfGame2WithNoStarsAndMovesOn()
    {
        var v = Build();
        // Without input, P_41 has played by 50.5 s, and by 60.5 s the win panel shows with no
        // stars and the stage at 3.
        Engine.Run(50.5f);
        Assert.Contains("P_41", Engine.Played);
        Assert.False(v.message.PanelWin.activeSelf);
        Engine.Run(10);
        Assert.True(v.message.PanelWin.activeSelf);
        Assert.True(v.message.WimGame[1].activeSelf);
        Assert.Equal(0, Progress.game.stars);
        Assert.Equal(3, Progress.miniGames.CurentMiniGames);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FirstRunTutorialHidesGlassAndIgnoresItFor5Point5Seconds()
    {
        // On a first run the glass is disabled and presses are ignored, leaving the state at None,
        // until between 5.4 and 5.6 s. Then the tutorial hides, the flag is saved and a press sets
        // Down.
        var v = Build(tutorialSeen: false);
        Assert.False(v.lypa.lupa.enabled);
        Assert.True(v.lypa.Tutorial1.activeSelf);
        v.lypa.OnMouseDown1();
        Assert.Equal(LupaMain.Stan.None, v.lypa.CurentStan);
        Engine.Run(5.4f);
        Assert.False(v.lypa.lupa.enabled);
        Engine.Run(0.2f);
        Assert.True(v.lypa.lupa.enabled);
        Assert.False(v.lypa.Tutorial1.activeSelf);
        Assert.True(Progress.tutorial.isTutorialMiniGame2);
        v.lypa.OnMouseDown1();
        Assert.Equal(LupaMain.Stan.Down, v.lypa.CurentStan);
        Assert.Empty(Engine.Errors);
    }
}
