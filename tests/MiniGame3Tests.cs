/*
 * Tests the third mini-game, where a magnifying glass held over a hidden trail reveals it one
 * trace at a time and a puppy walks along the revealed part. Build assembles the view with two
 * identical nine-trace lists, the glass, the puppy, a finish collider and a stubbed message panel.
 * Reveal and Until then drive the engine frame by frame through simulated mouse input. The tests
 * assert on played sound names, skeleton animation names, positions and Engine.Errors. MovePuppy
 * keeps static flags across tests, so Dispose clears them before the base teardown runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGame3Tests : GameTest
{
    public override void Dispose()
    {
        // MovePuppy.move and MaxMove are static, so a test that ends mid-walk would otherwise
        // start the next test with a moving puppy.
        MovePuppy.move = MovePuppy.MaxMove = false;
        base.Dispose();
    }

    // Dog's trail: right, a turn up, right to the camera point (Down_2), then the next screen's
    // start point and the last trace with the finish zone on it. The glass lens is on the pointer.
    static ViewMiniGames_3 Build()
    {
        Make<Camera>();
        Progress.game.thief = "Dog";
        Progress.miniGames.CurentMiniGames = 3;
        var v = Scene<ViewMiniGames_3>();
        // Traces 0 to 6 lie on the first screen. Trace 7 at x 10 is the start point on the next
        // screen, and trace 8 at x 11 holds the finish.
        var at = new[] { (0, 0), (1, 0), (2, 0), (2, 1), (2, 2), (3, 2), (4, 2), (10, 2), (11, 2) };
        // Both thieves get the same trail, added in this order, so listTrases[1] is the Dog list
        // that the first test expects to be active.
        foreach (string name in new[] { "Clown", "Dog" })
        {
            var list = MakeInactive<ListTraces>(name);
            v.listTrases.Add(list);
            for (int i = 0; i < at.Length; i++)
            {
                var t = Make<Trace>("trace", list.transform);
                t.transform.position = new Vector3(at[i].Item1, at[i].Item2, 0);
                t.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
                t.sprite = t.gameObject.AddComponent<SpriteRenderer>();
                // Traces 3 and 4 point up and all others point right. A trace is one of these
                // kinds: a start (0 and 7), the camera point (6) or the finish (8).
                t.dir = i == 3 || i == 4 ? Trace.directotion.up : Trace.directotion.right;
                t.startPoint = i == 0 || i == 7;
                t.positionCam = i == 6 ? positionCamera.Down_2 : positionCamera.none;
                t.Finish = i == 8;
                list.Trases.Add(t);
            }
        }
        // The glass's view is the view itself, which sets it.
        Object.DestroyImmediate(v.lypa.view.gameObject);
        v.lypa.gameObject.layer = 9;
        v.lypa.transform.position = new Vector3(-3, -3, 0);
        var lens = v.lypa.gameObject.AddComponent<BoxCollider2D>();
        lens.offset = new Vector2(0.51f, -0.36f);
        lens.size = new Vector2(0.5f, 0.5f);
        v.puppy.gameObject.layer = 8;
        v.puppy.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        var fin = Make<FinishMiniGame3>();
        // The finish collider sits on trace 8's position, so the puppy reaches it only by walking
        // onto the last trace.
        fin.transform.position = new Vector3(11, 2, 0);
        fin.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        var m = v.message;
        // The lists are filled so the panel has rank objects and win objects to switch on; the win
        // test checks WimGame[2] for game 3.
        m.LeftRangs = Enumerable.Range(0, 10).Select(i => MakeInactive<Transform>("l", m.transform).gameObject).ToList();
        m.RightRangs = Enumerable.Range(0, 10).Select(i => MakeInactive<Transform>("r", m.transform).gameObject).ToList();
        m.WimGame = Enumerable.Range(0, 5).Select(i => MakeInactive<Transform>("w", m.transform).gameObject).ToList();
        // Each of these starts hidden, so a test can tell when the view switches one on.
        foreach (var go in new[] { m.Message, m.PanelWin, v.Hint, v.preloader.gameObject })
            go.SetActive(false);
        v.gameObject.SetActive(true);
        Engine.Step();
        return v;
    }

    // Frames until done, at most 10 s of them.
    static void Until(System.Func<bool> done)
    {
        // Until returns quietly if done never turns true, so callers assert the outcome themselves
        // afterwards.
        for (int i = 0; i < 600 && !done(); i++)
            Engine.Step();
    }

    // Holds the glass on trace i until it is revealed (or the time is up).
    static void Reveal(ViewMiniGames_3 v, int i, float seconds = 2)
    {
        // The world offset from the camera is turned into screen pixels around a 960 by 540 centre
        // at 108 pixels per unit. For example, trace 1 at (1, 0) with the camera at the origin
        // gives (1068, 540).
        Vector3 w = v.traces[i].transform.position - Camera.main.transform.position;
        Input.mousePosition = new Vector3(960 + 108 * w.x, 540 + 108 * w.y);
        // The press starts the drag. The loop then steps at 1/60 s per frame until the trace
        // reaches Finish or the time runs out, and with seconds at 0 it does not step at all.
        v.lypa.OnMouseDown1();
        for (float t = 0; t < seconds && v.traces[i].stan != Trace.Stan.Finish; t += 1 / 60f)
            Engine.Step();
    }

    [Fact]
    public void TrailRevealedTraceByTraceLeadsPuppyToFinishAndShowsWinPanelOfGame3()
    {
        var v = Build();
        Assert.True(v.listTrases[1].gameObject.activeSelf);
        Assert.False(v.listTrases[0].gameObject.activeSelf);
        // Trace 0 is the start, so revealing 1 to 6 uncovers the trail up to the camera point.
        for (int i = 1; i <= 6; i++)
            Reveal(v, i);
        // Four seconds later the puppy has crossed to the next screen and stands on start trace 7
        // at (10, 2).
        Engine.Run(4);
        Assert.Equal(new Vector3(10, 2, 0), v.puppy.transform.position);
        Reveal(v, 8);
        // The countdown for the win is timed from sound p-47, so the test waits for it first.
        Until(() => Engine.Played.Contains("p-47"));
        // The win panel must still be hidden at 5.9 s and shown by 6.1 s, which pins its delay
        // between the two.
        Engine.Run(5.9f);
        Assert.Contains("P_16", Engine.Played);
        Assert.InRange(v.puppy.transform.position.x, 11, 11.1f);
        Assert.Equal("Idle", v.puppy.sideAnim.AnimationName);
        Assert.False(v.message.PanelWin.activeSelf);
        Engine.Run(0.2f);
        Assert.True(v.message.PanelWin.activeSelf);
        Assert.True(v.message.WimGame[2].activeSelf);
        Assert.Contains("p-106", Engine.Played);
        // Winning moves the mini-game counter from 3 to 4.
        Assert.Equal(4, Progress.miniGames.CurentMiniGames);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TrailShowsNumberedWithHintThenIntroLinesAndAVoiceLineEvery6To10Seconds()
    {
        var v = Build();
        Assert.Equal(Enumerable.Range(0, 9), v.traces.Select(t => t.index));
        Assert.Same(v.traces, v.puppy.traces);
        Assert.True(v.Hint.activeSelf);
        var lines = new List<(float at, string name)>();
        // For 40 s of game time this records every new sound except the looping song, with the
        // time it was first seen; n keeps its place in Engine.Played between frames.
        for (int n = 0; Time.time < 40; Engine.Step())
            for (; n < Engine.Played.Count; n++)
                if (Engine.Played[n] != "Loop 22 song")
                    lines.Add((Time.time, Engine.Played[n]));
        Assert.False(v.Hint.activeSelf);
        Assert.Equal(new[] { "p-45", "p-46" }, lines.Take(2).Select(l => l.name));
        // The first voice line after the two intro lines comes at about 9 s, and each later gap
        // must fall between 6 and 10 s, allowing one frame either way.
        Assert.InRange(lines[2].at, 8.9f, 9.2f);
        Assert.True(lines.Count >= 6);
        for (int i = 3; i < lines.Count; i++)
            Assert.InRange(lines[i].at - lines[i - 1].at, 5.95f, 10.05f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GlassRevealsOnlyTheNextTraceWithLaserAndATraceLeftUnfinishedFadesBack()
    {
        var v = Build();
        // Trace 2 is not yet the next trace, so holding the glass on it leaves it at None.
        Reveal(v, 2);
        Assert.Equal(Trace.Stan.None, v.traces[2].stan);
        Reveal(v, 1);
        Assert.Equal(Trace.Stan.Finish, v.traces[1].stan);
        Assert.Equal(1, v.traces[1].sprite.color.a);
        Assert.Contains("P_12", Engine.Played);
        Assert.Equal("MagnifyLaser", v.lypa.anim.AnimationName);
        Engine.Run(0.2f);
        Assert.Equal("MagnifyIdle", v.lypa.anim.AnimationName);

        // With seconds at 0 only the press happens. Until waits for the half-revealed Up state,
        // and moving the pointer to the screen corner takes the glass off, so within 0.3 s the
        // trace fades back to None at alpha 0.
        Reveal(v, 2, 0);
        Until(() => v.traces[2].stan == Trace.Stan.Up);
        Input.mousePosition = Vector3.zero;
        Engine.Run(0.3f);
        Assert.Equal(Trace.Stan.None, v.traces[2].stan);
        Assert.Equal(0, v.traces[2].sprite.color.a);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PuppyWalksFasterWithABacklogTurnsAtCornersAndStopsAtTheLastRevealedTrace()
    {
        var v = Build();
        // With two revealed traces waiting, the side skeleton walks at timeScale 2, faster than
        // the normal pace.
        v.puppy.MinSpeed = 1;
        Reveal(v, 1);
        Reveal(v, 2);
        Engine.Step();
        Assert.True(v.puppy.sideAnim.gameObject.activeSelf);
        Assert.Equal("Walk", v.puppy.sideAnim.AnimationName);
        Assert.Equal(2, v.puppy.sideAnim.timeScale);
        Reveal(v, 3);
        // Trace 3 is the first up trace, so the front skeleton takes over for the climb.
        Until(() => v.puppy.frontAnim.gameObject.activeSelf);
        Assert.False(v.puppy.sideAnim.gameObject.activeSelf);
        Assert.Equal("WalkBack", v.puppy.frontAnim.AnimationName);
        // The puppy stops at (2, 1), which is trace 3, the last revealed one, and MovePuppy.move
        // is cleared.
        Engine.Run(3);
        Assert.Equal("IdleBack", v.puppy.frontAnim.AnimationName);
        Assert.False(MovePuppy.move);
        Assert.InRange(v.puppy.transform.position.x, 2, 2.1f);
        Assert.InRange(v.puppy.transform.position.y, 1, 1.1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WhistleOnAnUpRunShowsTheSideSkeletonAndItsEndWalksOnAfterThePuppyWasSwitchedOffAndOn()
    {
        var v = Build();
        // The puppy is switched off and on before the walk, so the test checks that the whistle's
        // end event still reaches it afterwards.
        Engine.Step();
        v.puppy.gameObject.SetActive(false);
        v.puppy.gameObject.SetActive(true);
        for (int i = 1; i <= 4; i++)
            Reveal(v, i, 0.3f);
        Until(() => v.puppy.frontAnim.gameObject.activeSelf);
        // A whistle during the up run swaps in the side skeleton and holds the puppy's height for
        // as long as the animation lasts.
        MovePuppy.OnWhiste();
        Assert.True(v.puppy.sideAnim.gameObject.activeSelf);
        Assert.False(v.puppy.frontAnim.gameObject.activeSelf);
        Assert.Equal("Whistle", v.puppy.sideAnim.AnimationName);
        float y = v.puppy.transform.position.y;
        Engine.Run(0.5f);
        Assert.Equal(y, v.puppy.transform.position.y);
        // The animation event is raised by hand to end the whistle, after which the puppy climbs
        // again with the front skeleton.
        v.puppy.sideAnim.state.RaiseEvent("WhistleStopAnim");
        Engine.Run(0.2f);
        Assert.True(v.puppy.transform.position.y > y);
        Assert.True(v.puppy.frontAnim.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CameraPointCrossedByPuppyMovesCameraAndGlassBehindPreloaderAndPlacesPuppyAtNextStart()
    {
        var v = Build();
        for (int i = 1; i <= 6; i++)
            Reveal(v, i);
        // The glass is released so that it stops revealing while the screen change is checked.
        v.lypa.OnMouseUp1();
        // The preloader shows once the puppy crosses the camera point. At that moment the camera
        // has not yet moved; 0.35 s later the camera and glass have shifted to the next screen and
        // the puppy has been put on trace 7.
        Until(() => v.preloader.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, Camera.main.transform.position);
        Engine.Run(0.35f);
        Assert.Equal(new Vector3(12.8f, 0, -10), Camera.main.transform.position);
        Assert.Equal(new Vector3(17.06f, -2.8f, 0), v.lypa.transform.position);
        Assert.Equal(new Vector3(10, 2, 0), v.puppy.transform.position);
        // A second later the preloader is gone and the puppy is standing still.
        Engine.Run(1);
        Assert.False(v.preloader.gameObject.activeSelf);
        Assert.False(MovePuppy.move);
        Assert.Empty(Engine.Errors);
    }
}
