/*
 * Tests a set of smaller game systems, one per test: the task scheduler, weighted random choice,
 * cloud spawning, screen anchors and aspect scaling, map item bobbing, trigger-driven lights and
 * car, a scripted criminal scene, camera follow, rect size events, returning to the previous
 * scene, the purchase button and push news navigation. Each test builds its objects in code or
 * from scene prefabs, places them with At, and advances the simulated engine before checking
 * positions, animation names and played clips.
 */
using System.Collections.Generic;
using System.Linq;
using FenveFen;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SystemsTests : GameTest
{
    /// <summary>
    /// Layer 8 is given to the player colliders; in these tests the triggers react to those
    /// colliders and not to ones on layer 0.
    /// </summary>
    static T At<T>(T c, float x, float y = 0, int layer = 0) where T : Component
    {
        c.transform.position = new Vector3(x, y, 0);
        c.gameObject.layer = layer;
        return c;
    }

    [Fact]
    public void TaskWaitsWorksEndsAtWorkTimeAndUnregisters()
    {
        TasksManager manager = TasksManager.Instance;
        TasksManagerItem task = manager.GetClearTask("a"), kept = manager.GetClearTask("b"), cut = manager.GetClearTask("c");
        float started = -1, ended = -1;
        int work = 0, cutEnded = 0;
        task.OnTaskStarted += () => started = Time.time;
        task.OnTaskWork += () => work++;
        task.OnTaskEnded += () => ended = Time.time;
        cut.OnTaskEnded += () => cutEnded++;
        // Task a starts at 0.5 s and ends at 1.5 s, so the first two arguments act as delay and
        // working time, with about 60 work calls in between.
        task.Activate(new TasksManagerItem.TaskParams(0.5f, 1f, true));
        kept.Activate(new TasksManagerItem.TaskParams(0, 0.2f, false));
        Engine.Run(1.6f);
        Assert.InRange(started, 0.49f, 0.52f);
        Assert.InRange(work, 59, 61);
        Assert.InRange(ended, 1.49f, 1.53f);
        // With true, a finished task's object is destroyed. kept, created with false, survives but
        // leaves TaskItems, which now holds only the never-activated cut.
        Assert.True(task == null);
        Assert.False(kept == null);
        Assert.Equal(new[] { cut }, manager.TaskItems);
        cut.Activate(new TasksManagerItem.TaskParams(0, 1f, true));
        Engine.Step();
        // DisposseTasks destroys an active task without raising its end event and empties the task
        // list.
        manager.DisposseTasks();
        Engine.Run(2);
        Assert.True(cut == null);
        Assert.Equal(0, cutEnded);
        Assert.Empty(manager.TaskItems);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WeightedRandomPicksInProportionToWeights()
    {
        // The weights sum to 10, so the expected shares are 0.1, 0.3, 0 and 0.6, each allowed to
        // be off by 0.015 over 20000 draws for both methods.
        float[] weights = { 1, 3, 0, 6 }, lookups = WeightedRandom.CalcLookups(weights);
        var direct = new int[4];
        var pre = new int[4];
        for (int i = 0; i < 20000; i++)
        {
            direct[WeightedRandom.RandomW(weights)]++;
            pre[WeightedRandom.PrecalculatedRandomW(lookups)]++;
        }
        foreach (int[] counts in new[] { direct, pre })
            for (int i = 0; i < 4; i++)
                Assert.InRange(counts[i] / 20000f, weights[i] / 10 - 0.015f, weights[i] / 10 + 0.015f);
        // An empty weight list gives −1, and a single lookup bound always gives index 0.
        Assert.Equal(-1, WeightedRandom.RandomW(new float[0]));
        Assert.Equal(0, WeightedRandom.PrecalculatedRandomW(new[] { 1f }));

        // A thousand equal weights add up to a last bound just under 1; a draw above it picks
        // the last one.
        lookups = WeightedRandom.CalcLookups(Enumerable.Repeat(1f, 1000).ToArray());
        Assert.True(lookups[999] < 1);
        // None of a million draws may return an index outside 0 to 999.
        for (int i = 0; i < 1000000; i++)
            Assert.InRange(WeightedRandom.PrecalculatedRandomW(lookups), 0, 999);
    }

    [Fact]
    public void CloudsSpawnFromPointsAndHidePastTheCameraEdge()
    {
        Make<Camera>();
        var spawner = MakeInactive<CloudSpawner>();
        spawner.SpawnPoints = new[] { At(Make<Transform>("p0"), -9, 1), At(Make<Transform>("p1"), -9, 3) };
        spawner.CloudItems = new CloudItem[2];
        for (int i = 0; i < 2; i++)
        {
            CloudItem c = spawner.CloudItems[i] = MakeInactive<CloudItem>("cloud" + i);
            c.gameObject.AddComponent<SpriteRenderer>();
            c.MoveVector3 = Vector3.right;
            // Each cloud moves right at a speed between 10 and 12.
            c.MinMoveVector = 10;
            c.MaxMovevector = 12;
        }
        spawner.gameObject.SetActive(true);
        // One step after activation exactly one cloud is shown, within 0.4 of its spawn x of −9
        // and at the height of one spawn point.
        Engine.Step();
        CloudItem first = spawner.CloudItems.Single(c => c.IsAnabled);
        Assert.InRange(first.transform.position.x, -9f, -8.6f);
        Assert.Contains(first.transform.position.y, new[] { 1f, 3f });
        var seen = new HashSet<CloudItem>();
        float maxX = -99;
        int hides = 0;
        // Across 900 steps the loop counts clouds that go from shown to hidden and records the
        // largest x. Both clouds must appear, at least three hides must occur, and no cloud may
        // get past about 8.9 on the right.
        for (int f = 0; f < 900; f++)
        {
            var shown = spawner.CloudItems.Where(c => c.IsAnabled).ToList();
            Engine.Step();
            hides += shown.Count(c => !c.IsAnabled);
            foreach (CloudItem c in spawner.CloudItems.Where(c => c.IsAnabled))
            {
                seen.Add(c);
                maxX = System.Math.Max(maxX, c.transform.position.x);
            }
        }
        Assert.Equal(2, seen.Count);
        Assert.True(hides >= 3);
        Assert.InRange(maxX, 8.5f, 8.89f);

        // This leftward CloudItemNew is enabled directly, without a spawner. It is still shown at
        // 0.6 s, hidden by 1.1 s, and by then its x lies between −0.3 and 0.
        var left = MakeInactive<CloudItemNew>();
        left.gameObject.AddComponent<SpriteRenderer>();
        left.MoveVector3 = Vector3.left;
        left.MinMoveVector = -12;
        left.MaxMovevector = -10;
        left.IsAnabled = true;
        Engine.Run(0.6f);
        Assert.True(left.IsAnabled);
        Engine.Run(0.5f);
        Assert.False(left.IsAnabled);
        Assert.InRange(left.transform.position.x, -0.3f, 0f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnchorsScaleAndCameraSizeFollowTheScreenAspect()
    {
        Camera cam = At(Make<Camera>(), 1, 2);
        // The camera sits at (1, 2). Top gives y = 2 + 5 − 1 = 6 and Down gives 2 − 5 − 1 = −4,
        // keeping x at 3. Left and Right use a half width of 80/9, which is 5 × 16/9, plus the
        // −0.5 x offset, keeping y at 3.
        var expected = new Dictionary<AnchorsSystem.Anchors, Vector2>
        {
            { AnchorsSystem.Anchors.Top, new Vector2(3, 6) },
            { AnchorsSystem.Anchors.Down, new Vector2(3, -4) },
            { AnchorsSystem.Anchors.left, new Vector2(1 - 80f / 9 - 0.5f, 3) },
            { AnchorsSystem.Anchors.Right, new Vector2(1 + 80f / 9 - 0.5f, 3) },
        };
        var anchors = new List<AnchorsSystem>();
        foreach (var pair in expected)
        {
            AnchorsSystem a = At(Make<AnchorsSystem>(), 3, 3);
            a.Anchor = pair.Key;
            a.Offset = new Vector2(-0.5f, -1);
            anchors.Add(a);
        }
        Engine.Step();
        foreach (AnchorsSystem a in anchors)
            Assert.True((Vector2)a.transform.position == expected[a.Anchor], a.Anchor + " " + a.transform.position);
        cam.transform.position = new Vector3(11, 2, 0);
        // After the camera moves to x 11, OnChangeAnchor places Right again, at 11 + 80/9 − 0.5.
        AnchorsSystem.OnChangeAnchor();
        Assert.Equal(11 + 80f / 9 - 0.5f, anchors[3].transform.position.x, 3);

        // For each resolution the check expects a scale and size: 1920×1080 and 1500×1000 give
        // scale 1.15 and camera size 3.6, while 1600×1000 and 1024×768 give 1 and 4.
        foreach (var (w, h, scale, size) in new[] { (1920, 1080, 1.15f, 3.6f), (1600, 1000, 1f, 4f), (1500, 1000, 1.15f, 3.6f), (1024, 768, 1f, 4f) })
        {
            Screen.width = w;
            Screen.height = h;
            Assert.Equal(scale, Make<AspectRatio>().transform.localScale.x);
            Make<CameraMiniGame3>();
            Assert.Equal(size, cam.orthographicSize);
        }
    }

    [Fact]
    public void ItemMapSetLightsTheMarkerAndBobs()
    {
        ItemMap item = Scene<ItemMap>();
        item.On.SetActive(false);
        item.Shadows.SetActive(false);
        item.gameObject.SetActive(true);
        At(item, 4, 2);
        // Set shows On and Shadows and hides Off.
        item.Set();
        Assert.True(item.On.activeSelf && item.Shadows.activeSelf);
        Assert.False(item.Off.activeSelf);
        var ys = new List<float>();
        // Over 72 steps y rises to 2.5 and comes back to just above 2, and z ends at 1.
        for (int f = 0; f < 72; f++)
        {
            Engine.Step();
            ys.Add(item.transform.position.y);
        }
        Assert.Equal(2.5f, ys.Max(), 2);
        Assert.InRange(ys.Last(), 2f, 2.05f);
        Assert.True(item.transform.position == new Vector3(4, ys.Last(), 1));
    }

    [Fact]
    public void LightsFlashOnlyOnThePlayersFirstEntry()
    {
        LightsScript lights = Scene<LightsScript>();
        lights.gameObject.AddComponent<BoxCollider2D>();
        lights.gameObject.SetActive(true);
        // other, on layer 0, overlaps the lights at the origin without changing them.
        var other = At(Make<BoxCollider2D>("other"), 0, 0);
        var player = At(Make<BoxCollider2D>("player"), 5, 0, 8);
        Engine.Step();
        Assert.Null(lights.anim.AnimationName);
        // The player entering plays Lightning, moving away gives Idle, and entering again stays on
        // Idle.
        foreach (var (x, name) in new[] { (0, "Lightning"), (5, "Idle"), (0, "Idle") })
        {
            player.transform.position = new Vector3(x, 0, 0);
            Engine.Step();
            Assert.Equal(name, lights.anim.AnimationName);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CarComesWhenThePlayerEntersAndLeavesWhenHeGoes()
    {
        Make<Camera>();
        var traces = new List<Trace>();
        foreach (var dir in new[] { Trace.directotion.right, Trace.directotion.up })
        {
            Trace t = MakeInactive<Trace>();
            t.sprite = t.gameObject.AddComponent<SpriteRenderer>();
            t.dir = dir;
            t.startPoint = true;
            t.gameObject.SetActive(true);
            traces.Add(t);
        }
        MovePuppy puppy = Scene<MovePuppy>();
        puppy.traces = traces;
        puppy.gameObject.SetActive(true);
        // The CarEvent zone sits at y −20, and the player starts outside it at −40.
        At(Make<BoxCollider2D>("zone"), 0, -20).gameObject.AddComponent<CarEvent>();
        var player = At(Make<BoxCollider2D>("player"), 0, -40, 8);
        CarAnim car = Scene<CarAnim>();
        At(car, -10, 0);
        var point = At(Make<BoxCollider2D>("point"), 0, 5);
        point.size = new Vector2(1, 2);
        car.PointToMove = point.transform;
        car.dir = CarAnim.directoin.right;
        car.Speed = 10;
        car.gameObject.SetActive(true);
        Engine.Run(0.1f);
        Assert.Empty(Engine.Played);
        // Entering plays two clips and makes the puppy whistle, and the car drives right at speed
        // 10 from x −10, stopping at −1 on WaitMap.
        player.transform.position = new Vector3(0, -20, 0);
        Engine.Run(1.1f);
        Assert.Equal(new[] { "Р_221", "Р_23" }, Engine.Played);
        Assert.Equal("Whistle", puppy.sideAnim.AnimationName);
        Assert.Equal(-1, car.transform.position.x, 3);
        Assert.Equal("WaitMap", car.anim.AnimationName);
        // Leaving switches the car to WaitCloseWindow, and it deactivates between 1.1 and 1.3 s
        // later.
        player.transform.position = new Vector3(0, -40, 0);
        Engine.Step();
        Assert.Equal("WaitCloseWindow", car.anim.AnimationName);
        Engine.Run(1.1f);
        Assert.True(car.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(car.gameObject.activeSelf);
        // Entering again plays no new clips.
        player.transform.position = new Vector3(0, -20, 0);
        Engine.Step();
        Assert.Equal(2, Engine.Played.Count);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CriminalsThenPolicemanCrossThenTheCanvasShows()
    {
        ContrCriminal contr = Scene<ContrCriminal>();
        At(contr.PoliceMan.transform, -10);
        // targetDisplay starts at 1 so the test can see the moment the controller sets it to 0.
        contr.canvas.targetDisplay = 1;
        contr.gameObject.SetActive(true);
        // The policeman holds his place for 3.9 s. At 5.25 s the canvas still targets display 1,
        // and by 5.4 s it targets 0 and the controller is off.
        Engine.Run(3.9f);
        Assert.Equal(-10, contr.PoliceMan.transform.position.x);
        Engine.Run(1.35f);
        Assert.Equal(1, contr.canvas.targetDisplay);
        Assert.True(contr.gameObject.activeSelf);
        Engine.Run(0.15f);
        Assert.Equal(0, contr.canvas.targetDisplay);
        Assert.False(contr.gameObject.activeSelf);
    }

    [Fact]
    public void CameraFollowsTheThiefUntilHisEnd()
    {
        PlayerCameraFollow follow = Scene<PlayerCameraFollow>();
        At(follow, 0, 3);
        follow.gameObject.SetActive(true);
        follow.TargetTransform = At(Make<Transform>("thief"), 20, -4);
        // After 1 s toward a thief at x 20 the camera reaches x 15, keeps y at 3 and sits at z
        // −10.
        Engine.Run(1);
        Assert.Equal(15, follow.transform.position.x, 2);
        Assert.Equal(3, follow.transform.position.y);
        Assert.Equal(-10, follow.transform.position.z, 2);
        // After OnEnd the camera stops following, so moving the target no longer moves it.
        ShiefAIGraphicContainer.OnEnd();
        follow.TargetTransform.position = new Vector3(40, 0, 0);
        Engine.Run(1);
        Assert.Equal(15, follow.transform.position.x, 3);
    }

    [Fact]
    public void RectTransformUpdaterRaisesOnSizeChange()
    {
        var updater = Make<RectTransformUpdater>();
        var rect = updater.gameObject.AddComponent<RectTransform>();
        int raised = 0;
        updater.OnDimensionsChanged = new UnityEvent();
        updater.OnDimensionsChanged.AddListener(() => raised++);
        // Setting the same size twice raises the event only once.
        rect.sizeDelta = new Vector2(300, 100);
        rect.sizeDelta = new Vector2(300, 100);
        Assert.Equal(1, raised);
    }

    [Fact]
    public void LoadPreSceneGoesBackToTheRecordedScene()
    {
        SceneManager.LoadScene("startingPoint_1");
        Engine.Step();
        // Loading Office after startingPoint_1 records it, so LoadPreScene returns there.
        GameManager.instance.LoadScene(myScene.Office);
        Engine.Step();
        Assert.Equal("Office", SceneManager.GetActiveScene().name);
        GameManager.instance.LoadPreScene();
        Engine.Step();
        Assert.Equal("startingPoint_1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PurchaseButtonStaysWhenUnpaidAndHidesWhenBought()
    {
        var button = Make<PurchaseButton>();
        Engine.Step();
        // An unpaid click leaves the button shown and the product unbought.
        button.GetComponent<Button>().onClick.Invoke();
        Assert.True(button.gameObject.activeSelf);
        Assert.False(BillingManager.IsProductPurchased(BillingManager.Products.SKU_ADMOB));
        // Once the store answers paid, a click hides the button, and a newly made button hides
        // itself after one step.
        Store.Answer("SKU_ADMOB", PurchaseAnswer.Paid);
        button.GetComponent<Button>().onClick.Invoke();
        Assert.False(button.gameObject.activeSelf);
        var next = Make<PurchaseButton>();
        Engine.Step();
        Assert.False(next.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PushNewsOpensPushSceneRunsActionAndMenuReturns()
    {
        Make<SceneLoader>();
        var pn = Make<PN_CanvasCompatibility>();
        // With no news queued, NewsBtn does not open the Push scene.
        pn.NewsBtn();
        Engine.Step();
        Assert.NotEqual("Push", SceneManager.GetActiveScene().name);
        // Once news is queued, NewsBtn opens Push, ActionBtn opens the queued link, and MenuButton
        // returns to MainMenu.
        ObtavelPushService.Instance.QueueNews("Sale", "https://example.org/sale");
        pn.NewsBtn();
        Engine.Step();
        Assert.Equal("Push", SceneManager.GetActiveScene().name);
        pn = Make<PN_CanvasCompatibility>();
        pn.ActionBtn();
        Assert.Equal(new[] { "https://example.org/sale" }, Application.OpenedURLs);
        pn.MenuButton();
        Engine.Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
