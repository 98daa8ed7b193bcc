/*
 * Drives the thief ending through the test engine, one thief and one outcome at a time. Build sets
 * the Progress fields that pick the thief and whether he was caught, then creates a camera, the
 * character and an inactive ThiefsEnd, fills its fields by hand or with Wire, and only then
 * activates it. The Fact follows a caught Dog frame by frame through Spine events and sounds, then
 * the win message's grow and shrink, and ends with the load of Office. The Theory checks, for
 * every thief and outcome, which pursuer is shown and which animations are current when the
 * message appears.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EndingTests : GameTest
{
    /// <summary>
    /// The order matters: end.thiefs and each message's Thiefs are built from this array, so index
    /// 0 is "Dog", which the Fact expects active on the win message.
    /// </summary>
    static readonly string[] Names = { "Dog", "Batman", "Clown", "Giraffe", "Raccoon" };
    ThiefsEnd end;
    Character character;
    SkeletonAnimation thief;

    void Build(string name, bool caught)
    {
        Progress.game.thief = name;
        Progress.thiefs.GetThief(name).Caught = caught;
        // The Fact expects this counter to be reset to 1 once Office loads.
        Progress.miniGames.CurentMiniGames = 6;
        Make<Camera>();
        character = Scene<Character>();
        character.gameObject.SetActive(true);
        // Created inactive, so every field below is set before SetActive(true) runs Awake and
        // OnEnable.
        end = MakeInactive<ThiefsEnd>();
        end.winMessage = Message("Win", true);
        end.FailMessage = Message("Fail", false);
        end.thiefs = Names.Select(n => MakeInactive<SkeletonAnimation>(n, end.transform).gameObject).ToList();
        end.animPolismenWin = MakeInactive<SkeletonAnimation>("DogWin", end.transform);
        end.animPolismenFail = MakeInactive<SkeletonAnimation>("DogFail", end.transform);
        // The pursuer's skeleton data gets the skins "Awl" and "Grid" so lookups by those names
        // can succeed: the Fact expects "Awl" for Dog, and the Theory expects "Grid" for a caught
        // Batman.
        end.animPolismenWin.Skeleton.data.skins.AddRange(new[] { new Spine.Skin("Awl"), new Spine.Skin("Grid") });
        end.polismen = new[] { end.animPolismenWin.gameObject, end.animPolismenFail.gameObject }.ToList();
        // Wire fills only references still unset, such as GreenSmoke, which is switched off next
        // so the Theory can see whether the ending turns it on.
        Wire(end);
        end.GreenSmoke.SetActive(false);
        end.gameObject.SetActive(true);
        // Find returns null when no object has this name, so name must be one of Names.
        thief = end.thiefs.Find(t => t.name == name).GetComponent<SkeletonAnimation>();
    }

    UiOffenderCaughtMessage Message(string name, bool win)
    {
        // The win flag is all that tells the win message from the fail message, and its Thiefs
        // list mirrors Names.
        var m = MakeInactive<UiOffenderCaughtMessage>(name);
        m.gameObject.AddComponent<RectTransform>();
        m.win = win;
        m.Thiefs = Names.Select(n => MakeInactive<Transform>(n, m.transform).gameObject).ToList();
        Wire(m);
        return m;
    }

    [Fact]
    public void EndingPlaysTheCatchThenTheMessageClosesAndOfficeLoads()
    {
        Build("Dog", true);
        Assert.True(thief.gameObject.activeSelf && end.polismen[0].activeSelf);
        Assert.False(end.polismen[1].activeSelf);
        // After one frame the caught thief plays "Cath" while the character walks; 0.6 s later the
        // pursuer wears "Awl" and the character throws.
        Engine.Step();
        Assert.Equal("Cath", thief.AnimationName);
        Assert.Equal("Walk", character.ani.AnimationName);
        Engine.Run(0.6f);
        Assert.Equal("Awl", end.animPolismenWin.Skeleton.Skin.name);
        Assert.Equal("Throw", character.ani.AnimationName);
        // RaiseEvent stands in for the Spine event, and the test expects the character and thief
        // animations to change within the same call.
        thief.state.RaiseEvent("CatchStopAnim");
        Assert.Equal("Happy", character.ani.AnimationName);
        Assert.Equal("Idle", thief.AnimationName);
        thief.state.RaiseEvent("BoomSound");
        Engine.Run(3.8f);
        Assert.Contains("Р_37", Engine.Played);
        var message = end.winMessage;
        Assert.True(message.gameObject.activeSelf && message.Thiefs[0].activeSelf);
        Assert.False(end.FailMessage.gameObject.activeSelf);
        // The last two sounds, in this order, follow the message being shown.
        Assert.Equal(new[] { "P_43", "p-65" }, Engine.Played.Skip(Engine.Played.Count - 2));
        // With timeScale 0 the message is still expected to reach full scale, shrink below 0.6
        // within 1.5 s and give way to Office 0.6 s later, so these steps do not depend on scaled
        // time.
        Time.timeScale = 0;
        Engine.Run(1);
        Assert.Equal(Vector3.one, message.transform.localScale);
        Assert.True(message.transform.localRotation * new Vector3(0, 1, 0) == new Vector3(0, 1, 0));
        Engine.Run(1.5f);
        Assert.True(message.transform.localScale.x < 0.6f);
        Assert.Equal("Scene", SceneManager.GetActiveScene().name);
        Engine.Run(0.6f);
        Assert.Equal("Office", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Progress.miniGames.CurentMiniGames);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// The columns are thief, caught, thief animation, character animation, pursuer animation or
    /// skin, and seconds until the message shows. A null animation means none is current.
    /// </summary>
    [Theory]
    [InlineData("Dog", false, "Escape", "JumpFall", null, 9)]
    [InlineData("Batman", true, "Cath", "Idle", "Grid", 4.7)]
    [InlineData("Batman", false, "Escape", "JumpFall", null, 9.5)]
    [InlineData("Clown", true, "Cath", null, "VsPandaHappy", 5.2)]
    [InlineData("Clown", false, "Escape", "Idle", "VsPandaSad", 5.6)]
    [InlineData("Giraffe", true, "Cath", "Idle", "VsGiraffeHappy", 9.7)]
    [InlineData("Giraffe", false, "Escape", "Idle", "VsGiraffeSad", 7.8)]
    [InlineData("Raccoon", true, null, "Idle", "Happy", 5)]
    [InlineData("Raccoon", false, "Escape", "Idle", "VsRacconSad", 9.2)]
    public void EachThiefPlaysHisCatchOrEscapeThenTheWinOrFailMessage(string name, bool caught, string thiefAnim, string characterAnim, string pursuer, float seconds)
    {
        Build(name, caught);
        var message = caught ? end.winMessage : end.FailMessage;
        SkeletonAnimation shown = caught ? end.animPolismenWin : end.animPolismenFail;
        Assert.True(shown.gameObject.activeSelf);
        // The message must still be hidden 0.1 s before the listed time and shown by 0.15 s after
        // it. For an escaping Dog that means hidden at 8.9 s and shown by 9.15 s.
        Engine.Run(seconds - 0.1f);
        Assert.False(message.gameObject.activeSelf);
        Engine.Run(0.25f);
        Assert.True(message.gameObject.activeSelf);
        Assert.Equal(thiefAnim, thief.AnimationName);
        Assert.Equal(characterAnim, character.ani.AnimationName);
        // Compares the pursuer's animation name, or its skin name when no animation is set. For a
        // caught Batman there is no animation, so "Grid" is read from the skin.
        Assert.Equal(pursuer, shown.AnimationName ?? shown.Skeleton.Skin?.name);
        // The green smoke ends up active only for Clown.
        Assert.Equal(name == "Clown", end.GreenSmoke.activeSelf);
        Assert.Contains(caught ? "P_43" : "P_42", Engine.Played);
        // In every case, caught or not, this event hides the thief.
        thief.state.RaiseEvent("EscapeStopAnim");
        Assert.False(thief.gameObject.activeSelf);
    }
}
