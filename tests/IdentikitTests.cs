/*
 * Tests the face-matching mini-game. Build assembles an IdentikitView with its message panel and a
 * PopUpWanted, adds four ScrollPanelItem strips that each hold the five thief faces 632 units
 * apart, with shared centre and edge markers, then activates it all and steps one frame. Swipe
 * sends a pointer down at a fixed point and a pointer up shifted by dx and dy, and InCentre names
 * the face closest to x 0. The tests cover the tutorial and win path through the wanted poster,
 * the shuffle rule that keeps the thief's face out of the centre, swiping one strip at a time, and
 * the wrapping of the PanelItem strip.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class IdentikitTests : GameTest
{
    static readonly string[] Thieves = { "Dog", "Batman", "Clown", "Giraffe", "Raccoon" };

    /// <summary>
    /// The first five objects take thief names and the rest are named "o5", "o6" and so on, so the
    /// 10-long rank lists stay unique.
    /// </summary>
    static List<GameObject> Objects(int n, Transform parent) =>
        Enumerable.Range(0, n).Select(i => MakeInactive<Transform>(i < 5 ? Thieves[i] : "o" + i, parent).gameObject).ToList();

    /// <summary>
    /// Each face is 632 wide, the same as the gap between slots, so neighbouring faces touch.
    /// </summary>
    static RectTransform At(string name, Transform parent, float x)
    {
        var rt = Make<RectTransform>(name, parent);
        rt.anchoredPosition = new Vector2(x, 0);
        rt.sizeDelta = new Vector2(632, 100);
        return rt;
    }

    static IdentikitView Build()
    {
        // Dog is the face that every strip must bring to the centre to win.
        Progress.game.thief = "Dog";
        var view = Scene<IdentikitView>();
        var m = view.message;
        m.LeftRangs = Objects(10, m.transform);
        m.RightRangs = Objects(10, m.transform);
        m.WimGame = Objects(5, m.transform);
        var pop = Scene<PopUpWanted>(null, view.transform);
        pop.posters = Objects(5, pop.popUp.transform);
        // These are hidden before activation so the tests can see which of them the view turns on.
        foreach (var go in new[] { view.Tutorial, pop.popUp, m.Message, m.PanelWin })
            go.SetActive(false);
        pop.gameObject.SetActive(true);
        // The centre marker sits at x 0, with the left and right markers at -1600 and 1600.
        RectTransform centre = At("Centre", view.transform, 0), left = At("Left", view.transform, -1600), right = At("Right", view.transform, 1600);
        view.PanelItems = new List<ScrollPanelItem>();
        for (int i = 1; i <= 4; i++)
        {
            var p = MakeInactive<ScrollPanelItem>("Panel" + i, view.transform);
            p.gameObject.AddComponent<RectTransform>();
            p.index = i;
            p.Centre = centre;
            p.MarlerLeft = left;
            p.MarlerRight = right;
            // Faces start at (j - 2) * 632, that is -1264, -632, 0, 632 and 1264, so index 2 sits
            // in the centre.
            p.items = Thieves.Select((t, j) => At(t, p.transform, (j - 2) * 632)).ToList();
            // Wire runs after the hand-set fields and fills only the references left empty, such
            // as goRed.
            Wire(p);
            p.gameObject.SetActive(true);
            view.PanelItems.Add(p);
        }
        view.gameObject.SetActive(true);
        // One frame runs so first-frame logic is done before a test looks at the view.
        Engine.Step();
        return view;
    }

    static void Swipe(Component handler, float dx, float dy = 0)
    {
        // The handler must implement both pointer interfaces, or the casts throw.
        var h = (IPointerUpHandler)handler;
        ((IPointerDownHandler)h).OnPointerDown(new PointerEventData { position = new Vector2(900, 500) });
        h.OnPointerUp(new PointerEventData { position = new Vector2(900 + dx, 500 + dy) });
    }

    /// <summary>
    /// Drops the looping music entries, leaving only the one-shot sounds.
    /// </summary>
    static string[] Sounds() => Engine.Played.Where(n => !n.StartsWith("Loop")).ToArray();

    /// <summary>
    /// Single throws if no face or more than one face lies within 40 units of x 0, so it also
    /// checks that the strip has settled.
    /// </summary>
    static string InCentre(ScrollPanelItem p) => p.items.Single(s => Mathf.Abs(s.position.x) < 40).name;

    [Fact]
    public void IdentikitPlaysTutorialFindsTheFaceAndShowsWantedAndWinPanel()
    {
        var view = Build();
        Engine.Step();
        Assert.Equal(new[] { "Loop 17 song_3", "p-23" }, Engine.Played);
        Assert.True(view.Tutorial.activeSelf && view.Cloud.activeSelf);
        foreach (var p in view.PanelItems)
        {
            // Each strip is swiped left until Dog is centred, with 2 s to settle after every
            // swipe. The tutorial must already be gone after the first swipe.
            while (InCentre(p) != "Dog")
            {
                Swipe(p, -400);
                Assert.False(view.Tutorial.activeSelf);
                Engine.Run(2);
            }
        }
        Assert.True(Progress.tutorial.isTutorialMiniGame1);
        Assert.Equal(new[] { "p-30", "P_16" }, Sounds().TakeLast(2));
        // Among the filtered sounds, p-27, p-28 and p-29 each appear once and in this order, while
        // p-30 and P_16 are the last two.
        Assert.Equal(new[] { "p-27", "p-28", "p-29" }, Sounds().Where(n => n is "p-27" or "p-28" or "p-29"));
        Assert.False(view.Cloud.activeSelf);
        var pop = Object.FindObjectOfType<PopUpWanted>();
        Engine.Run(1.2f);
        // Poster 0 is Dog's, because posters follow the Thieves order.
        Assert.True(pop.popUp.activeSelf && pop.posters[0].activeSelf && !pop.posters[1].activeSelf);
        var m = view.message;
        // Up to 300 frames are stepped, stopping as soon as the win panel shows.
        for (int i = 0; i < 300 && !m.PanelWin.activeSelf; i++)
            Engine.Step();
        Assert.True(m.Message.activeSelf && m.PanelWin.activeSelf && m.WimGame[0].activeSelf);
        // The expected stars come from GetStarsOnMiniGames for game 1 at the current time.
        Assert.Equal(m.GetStarsOnMiniGames(1, Time.time), Progress.game.stars);
        Assert.Equal(2, Progress.miniGames.CurentMiniGames);
        Engine.Step();
        Assert.Equal("p-95", Sounds().Last());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TutorialShowsOnlyUntilTheFirstSwipeOfTheFirstRun()
    {
        var view = Build();
        Swipe(view.PanelItems[0], 400);
        Assert.False(view.Tutorial.activeSelf);
        // Resetting the engine on the same data folder and building again shows that the first
        // run's swipe is kept: the tutorial stays hidden.
        Engine.Reset(DataPath);
        Assert.False(Build().Tutorial.activeSelf);
    }

    [Fact]
    public void ThiefsStripIsNeverShuffledIntoTheCentre()
    {
        var panels = Build().PanelItems;
        foreach (var panel in panels)
            Assert.NotEqual("Dog", InCentre(panel));
        var p = panels[0];
        // Thirty shuffles check both rules every time: Dog never lands at index 2, and the faces
        // are put back on the five slots.
        for (int i = 0; i < 30; i++)
        {
            p.Shuffle(p.items, "Dog");
            Assert.NotEqual("Dog", p.items[2].name);
            Assert.Equal(new float[] { -1264, -632, 0, 632, 1264 }, p.items.Select(s => s.anchoredPosition.x));
        }
    }

    [Fact]
    public void SwipeMovesOneStripWrappingBlocksOthersAndJudgesTheCentre()
    {
        // The tutorial is marked as seen so it does not get in the way of the swipes.
        Progress.tutorial.isTutorialMiniGame1 = true;
        var view = Build();
        var p = view.PanelItems[1];
        var order = p.items.Select(s => s.name).ToList();
        var wrong = new[] { "p-24", "p-25", "p-26" };
        Engine.Run(1);
        // A mostly vertical drag (10, 400) leaves the centre unchanged at order[2].
        Swipe(p, 10, 400);
        Engine.Run(2);
        Assert.Equal(order[2], InCentre(p));
        int k = 0;
        do
        {
            Engine.Played.Clear();
            // A mostly horizontal drag left moves the strip by one face, even with 100 units of
            // vertical movement.
            Swipe(p, -400, 100);
            Assert.False(p.goRed.enabled);
            // While the strip moves, goRed is off and only the swiped strip, index 1, stays
            // enabled.
            Assert.Equal(new[] { false, true, false, false }, view.PanelItems.Select(x => x.enabled));
            Engine.Run(2);
            // After k swipes the centre is order[(k + 2) % 5]: k = 1 gives order[3], and k = 3
            // wraps round to order[0].
            Assert.Equal(order[(++k + 2) % 5], InCentre(p));
            if (InCentre(p) != "Dog")
                Assert.Equal(new[] { wrong[(k - 1) % 3], "P_14_2" }, Sounds());
        } while (InCentre(p) != "Dog");
        Assert.Equal(new[] { "p-27", "P_13" }, Sounds());
        // Once Dog is matched, the solved strip is disabled and the other three are enabled again.
        Assert.Equal(new[] { true, false, true, true }, view.PanelItems.Select(x => x.enabled));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PanelItemSnapsToItsStripAndWrapsTheStripsAround()
    {
        // The PanelItem is built by hand with a strip width of 350; the five faces added below end
        // up 150 apart.
        var p = MakeInactive<PanelItem>();
        p.Scrolpanel = Make<RectTransform>("Scrolpanel", p.transform);
        p.center = Make<RectTransform>("center", p.transform);
        p.item = MakeInactive<ItemImage>("strip", p.Scrolpanel);
        p.item.RawImg = p.item.gameObject.AddComponent<RawImage>();
        p.item.Reck = p.item.GetComponent<RectTransform>();
        p.widthT = 350;
        Wire(p);
        p.gameObject.SetActive(true);
        foreach (string t in Thieves)
            p.AddItem(t, null, new Rect());
        float X(string name) => Object.FindObjectsOfType<ItemImage>().Single(i => i.Name == name).Reck.anchoredPosition.x;
        float[] Layout() => Thieves.Select(X).ToArray();

        Engine.Run(3);
        // After 3 s the panel rests at -600, and Clown, the third face, sits at 300, before Dog at
        // 750.
        Assert.Equal(-600, p.Scrolpanel.anchoredPosition.x, 0);
        Assert.Equal(new float[] { 750, 900, 300, 450, 600 }, Layout());
        Swipe(p, -300);
        Engine.Step();
        // Two swipes a frame apart move the panel by only one 150 step in total, to -750, and
        // Clown wraps from 300 to 1050 at the far end.
        Swipe(p, -300);
        Engine.Run(3);
        Assert.Equal(-750, p.Scrolpanel.anchoredPosition.x, 0);
        Assert.Equal(new float[] { 750, 900, 1050, 450, 600 }, Layout());
        // Swiping right brings the panel back to -600 and returns Clown to 300.
        Swipe(p, 300);
        Engine.Run(3);
        Assert.Equal(-600, p.Scrolpanel.anchoredPosition.x, 0);
        Assert.Equal(new float[] { 750, 900, 300, 450, 600 }, Layout());
        // A vertical swipe leaves the panel where it was.
        Swipe(p, 0, 300);
        Engine.Run(3);
        Assert.Equal(-600, p.Scrolpanel.anchoredPosition.x, 0);
    }
}
