/*
 * Tests for the most-wanted list. Build makes five cards under the scroll panel, 500 units apart
 * in anchored x, and places the arrow buttons at x -900 and 900. It marks the first two cards as
 * the ones that blink, then enables the view for one step. Swipe and Click drive the cards through
 * their pointer handlers, so browsing, speech, the first-run demo and the E-key reset are
 * exercised without input hardware.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class WantedListTests : GameTest
{
    /// <summary>
    /// sound is static, so it is cleared here or it would leak into the next test.
    /// </summary>
    public override void Dispose()
    {
        MostWantedView.sound = false;
        base.Dispose();
    }

    static MostWantedView Build(bool officeDone = true)
    {
        // isTutorialOffice false switches the view into its first-run demo.
        Progress.tutorial.isTutorialOffice = officeDone;
        var view = Scene<MostWantedView>();
        // The curve rises from 1 to 2, so a blinking card's scale stays above 1.
        view.CurveTrace = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 2));
        var panel = view.panel;
        panel.leftBtn.transform.position = new Vector3(-900, 0);
        panel.RightBtn.transform.position = new Vector3(900, 0);
        foreach (string name in new[] { "Dog", "Batman", "Clown", "Giraffe", "Raccoon" })
        {
            var go = new GameObject(name);
            go.transform.SetParent(panel.Scrolpanel);
            var card = go.AddComponent<MostWantedItem>();
            card.Reck = go.AddComponent<RectTransform>();
            card.Reck.anchoredPosition = new Vector2(panel.items.Count * 500, 0);
            Wire(card);
            panel.items.Add(card);
        }
        view.ItemsBlick = panel.items.Take(2).Select(c => c.transform).ToList();
        view.gameObject.SetActive(true);
        Engine.Step();
        return view;
    }

    static void Swipe(MostWantedItem card, float dx, float dy)
    {
        // The press lands at (900, 500) and the release is offset by dx and dy, so the swipe
        // direction comes from those offsets alone.
        card.OnPointerDown(new PointerEventData { position = new Vector2(900, 500) });
        card.OnPointerUp(new PointerEventData { position = new Vector2(900 + dx, 500 + dy) });
    }

    static void Click(MostWantedItem card) => card.OnPointerClick(new PointerEventData());

    [Fact]
    public void WantedListShowsStarsBrowsesAndTellsOfAThief()
    {
        Progress.game.stars = 42;
        var view = Build();
        Assert.Equal("42", view.TxtStars.text);
        view.panel.Right.onClick.Invoke();
        Engine.Run(3);
        // The list starts on card 2 and Right moves it to 3, and the scroll x settles at -500
        // times the card number, so 3 gives -1500.
        Assert.Equal(-1500, view.panel.Scrolpanel.anchoredPosition.x, 0);
        Click(view.panel.items[0]);
        Engine.Run(2.5f);
        // "p-5" comes first in every sound list these tests expect. A click on the Dog card adds
        // "p-86" and "p-87".
        Assert.Equal(new[] { "p-5", "p-86", "p-87" }, Engine.Played);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CardsShowToolAndCatchAndOneCardSpeaksAtATime()
    {
        Progress.thiefs.GetThief("Dog").ObjectAvailable = true;
        Progress.thiefs.GetThief("Clown").Caught = true;
        var items = Build().panel.items;
        MostWantedItem dog = items[0], clown = items[2];
        Assert.True(dog.Buy.activeSelf && !dog.NoBuy.activeSelf && !dog.Block.activeSelf && !dog.Unblock.activeSelf);
        Assert.Equal(1, dog.photo.color.a);
        // A caught thief shows the NoBuy, Block and Unblock marks, and its photo is dimmed to
        // alpha 0.35.
        Assert.True(!clown.Buy.activeSelf && clown.NoBuy.activeSelf && clown.Block.activeSelf && clown.Unblock.activeSelf);
        Assert.Equal(0.35f, clown.photo.color.a);
        Click(dog);
        Engine.Step();
        // This click comes while the dog is still speaking, so it is ignored and only the dog's
        // sounds are heard.
        Click(clown);
        Engine.Run(1.5f);
        Assert.Equal(new[] { "p-5", "p-86" }, Engine.Played);
        Click(clown);
        Engine.Run(2.5f);
        Assert.Equal(new[] { "p-5", "p-86", "p-78", "p-79" }, Engine.Played);
        Assert.False(MostWantedView.sound);
    }

    [Fact]
    public void ArrowsAndSwipesMoveOneCardWithinBounds()
    {
        var panel = Build().panel;
        var card = panel.items[2];
        // With dy 300 and dx -50 the swipe is mostly vertical, so the card does not change.
        Swipe(card, -50, 300);
        Assert.Equal(2, panel.minimgNum);
        Swipe(card, -400, 100);
        Assert.Equal(3, panel.minimgNum);
        // The index stays between 1 and 3 even though there are five cards. At either end that
        // arrow is disabled, and pressing it changes nothing.
        Assert.False(panel.Right.interactable);
        panel.Right.onClick.Invoke();
        Assert.Equal(3, panel.minimgNum);
        Swipe(card, 400, -100);
        panel.Left.onClick.Invoke();
        Assert.Equal(1, panel.minimgNum);
        Assert.True(panel.Right.interactable && !panel.Left.interactable);
        panel.Left.onClick.Invoke();
        Assert.Equal(1, panel.minimgNum);
        Engine.Run(3);
        // Card 1 settles at -500 × 1 = -500.
        Assert.Equal(-500, panel.Scrolpanel.anchoredPosition.x, 0);
    }

    [Fact]
    public void FirstRunDemoMovesRightAndLeftThenLoadsOffice()
    {
        var view = Build(officeDone: false);
        var panel = view.panel;
        // In the demo a left swipe does not move the list. The flask hint and the right-arrow hint
        // appear, the demo moves to card 3 after about 1.1 seconds, returns to 2 after another 1.6
        // seconds, and then hides its hint.
        Swipe(panel.items[2], -400, 0);
        Assert.Equal(2, panel.minimgNum);
        Assert.True(view.FlaskaTutorial.activeSelf && view.tutorialRightbtn.activeSelf);
        Engine.Run(1.1f);
        Assert.Equal(3, panel.minimgNum);
        Engine.Run(1.6f);
        Assert.Equal(2, panel.minimgNum);
        Engine.Run(1.2f);
        Assert.False(view.tutorialBtn.activeSelf);
        Assert.Equal(new[] { "p-5", "p-114" }, Engine.Played);
        Assert.True(view.ItemsBlick[0].localScale.x > 1);
        // The Office scene loads only after a further delay of about 1.5 seconds.
        Assert.Equal("Scene", SceneManager.GetActiveScene().name);
        Engine.Run(1.5f);
        Assert.Equal("Office", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void KeyEResetsProgressOnce()
    {
        Build();
        Progress.game.stars = 5;
        Input.SetKey(KeyCode.E, true);
        Engine.Step();
        Assert.Equal(0, Progress.game.stars);
        // The key is still held, but no second reset happens, so E resets only on the step when it
        // is first pressed.
        Progress.game.stars = 7;
        Engine.Step();
        Assert.Equal(7, Progress.game.stars);
    }
}
