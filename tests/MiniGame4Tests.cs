/*
 * Tests the fourth mini-game, a photo hunt. Tapping a target zooms the camera onto it and takes a
 * photo: the wrong target wastes the photo, and the thief's target wins. Build makes the camera
 * scene, gives the wasted-photo view a stubbed win panel from WinPanel, and places two inactive
 * targets that the items activator switches on. WinPanel is internal so that MiniGame5Tests can
 * reuse it. A separate test drives the car that loops across the scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MiniGame4Tests : GameTest
{
    MakedPhotoCamera cam;
    MakedPhotoTargetItem dog, clown;
    MessageView message;

    void Build()
    {
        Progress.game.thief = "Dog";
        Progress.miniGames.CurentMiniGames = 4;
        cam = Scene<MakedPhotoCamera>("Main Camera");
        cam.gameObject.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        // The photo overlay and image start hidden so the tests can see them appear.
        cam.cam.SetActive(false);
        cam.MakePhotoImage.gameObject.SetActive(false);
        WastedMakedPhoto wasted = cam.WastedMPhoto;
        wasted.gameObject.SetActive(false);
        // The scene's own message object is destroyed so that only the stub panel can react to the
        // result.
        Object.DestroyImmediate(wasted.message.gameObject);
        wasted.message = message = WinPanel();
        cam.gameObject.SetActive(true);
        dog = Target("Dog", new Vector3(4, 2));
        clown = Target("Clown", new Vector3(-4, -2));
        var activator = Make<MakedPhotoItemsActivator>();
        activator.Items = new List<MakedPhotoTargetItem> { dog, clown };
        // One step lets the activator enable both targets, which the first test checks.
        Engine.Step();
    }

    static MakedPhotoTargetItem Target(string id, Vector3 at)
    {
        var t = MakeInactive<MakedPhotoTargetItem>(id);
        t.Id = id;
        t.transform.position = at;
        return t;
    }

    internal static MessageView WinPanel()
    {
        var m = Scene<MessageView>();
        m.LeftRangs = Objects(10, m.transform);
        m.RightRangs = Objects(10, m.transform);
        m.WimGame = Objects(5, m.transform);
        m.Message.SetActive(false);
        m.PanelWin.SetActive(false);
        m.gameObject.SetActive(true);
        return m;
    }

    static List<GameObject> Objects(int n, Transform parent) =>
        Enumerable.Range(0, n).Select(i => Make<Transform>("o" + i, parent).gameObject).ToList();

    /// <summary>
    /// Tap sends a default PointerEventData with no position set.
    /// </summary>
    static void Tap(MakedPhotoTargetItem t) => t.OnPointerDown(new PointerEventData());

    [Fact]
    public void PhotoHuntWastesAPhotoThenPhotographsTheThiefAndWinsGame4()
    {
        Build();
        Assert.True(dog.gameObject.activeSelf && clown.gameObject.activeSelf);
        Tap(clown);
        Engine.Run(1);
        // The game is paused at timeScale 0 while the photo is taken, yet over the next 1.2 s the
        // camera still centres on the clown and zooms in.
        Assert.Equal(0, Time.timeScale);
        Assert.True(cam.cam.activeSelf);
        Engine.Run(1.2f);
        Assert.True(Vector2.Distance(cam.transform.position, new Vector2(-4, -2)) < 0.1f);
        Assert.True(cam.GetComponent<Camera>().orthographicSize < 1.6f);
        Engine.Run(4);
        // Exactly one sound has played, the shutter.
        Assert.Equal("1_cameraMakePhoto", Assert.Single(Engine.Played));
        Assert.True(cam.WastedMPhoto.WastedPhoto.activeSelf);
        Assert.False(cam.WastedMPhoto.RightPhoto.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.False(cam.cam.activeSelf);
        Assert.True(Vector2.Distance(cam.transform.position, Vector2.zero) < 0.1f);
        Assert.False(message.PanelWin.activeSelf);
        // A wasted photo restores time and the camera but leaves the counter at 4 and the win
        // panel hidden.
        Assert.Equal(4, Progress.miniGames.CurentMiniGames);

        Tap(dog);
        Engine.Run(6);
        Assert.True(cam.WastedMPhoto.RightPhoto.activeSelf);
        Assert.True(message.PanelWin.activeSelf && message.WimGame[3].activeSelf);
        Assert.Contains("p-109", Engine.Played);
        Assert.True(Progress.game.stars > 0);
        // The right photo moves the counter to 5 and hides both targets.
        Assert.Equal(5, Progress.miniGames.CurentMiniGames);
        Assert.False(dog.gameObject.activeSelf || clown.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TapWhileAPhotoIsTakenIsIgnored()
    {
        Build();
        Tap(clown);
        Engine.Run(1);
        // This tap lands while the first photo is still in progress. One shutter sound and a
        // wasted photo show that it was ignored.
        Tap(dog);
        Engine.Run(6);
        Assert.Single(Engine.Played, "1_cameraMakePhoto");
        Assert.True(cam.WastedMPhoto.WastedPhoto.activeSelf);
        Assert.False(message.PanelWin.activeSelf);
        Assert.Equal(4, Progress.miniGames.CurentMiniGames);
    }

    [Fact]
    public void CarLoopsHonkingOncePerPassAndStopsOnChangeMove()
    {
        Make<Camera>();
        var car = Scene<CarMiniGame4>();
        // At speed 10 from x -1, the first honk plays within a second and the second by three
        // seconds, one for each pass.
        car.Speed = 10;
        car.transform.position = new Vector3(-1, 0);
        car.gameObject.SetActive(true);
        Engine.Run(1);
        Assert.Single(Engine.Played, "P_33");
        Engine.Run(2);
        Assert.Equal(2, Engine.Played.Count(n => n == "P_33"));
        // OnChangeMove is static and reaches the car without a reference; false freezes it on
        // Idle, and true resumes the move animation.
        CarMiniGame4.OnChangeMove(false);
        float x = car.transform.position.x;
        Engine.Run(1);
        Assert.Equal(x, car.transform.position.x);
        Assert.Equal("Idle", car.anim.AnimationName);
        CarMiniGame4.OnChangeMove(true);
        Engine.Run(0.1f);
        Assert.True(car.transform.position.x > x);
        Assert.Equal("MovePhotoHunt", car.anim.AnimationName);
    }
}
