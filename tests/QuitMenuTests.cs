/*
 * Tests the quit menu that Escape opens and Cancel or Escape closes, sliding its panel and fading
 * a backdrop. Build starts the menu with its back object and raycaster on, and the first assertion
 * shows it hides itself on start. AssertHidden and AssertShown describe the two resting states:
 * backdrop alpha 0 with the panel at y 1000, or alpha 0.8 with the panel at the origin.
 */
using UnityEngine;
using Xunit;

public class QuitMenuTests : GameTest
{
    static QuitMenu Build()
    {
        Make<KeyListener>();
        var menu = Scene<QuitMenu>();
        menu.BackObject.SetActive(true);
        menu.PanelRaycaster.enabled = true;
        menu.gameObject.SetActive(true);
        Engine.Step();
        return menu;
    }

    static void AssertHidden(QuitMenu menu)
    {
        Assert.False(menu.BackObject.activeSelf);
        Assert.False(menu.PanelRaycaster.enabled);
        Assert.Equal(0f, menu.BackPanel.color.a);
        Assert.Equal(new Vector3(0, 1000), menu.QuitMenuPanel.localPosition);
    }

    static void AssertShown(QuitMenu menu)
    {
        Assert.True(menu.BackObject.activeSelf);
        Assert.True(menu.PanelRaycaster.enabled);
        Assert.Equal(0.8f, menu.BackPanel.color.a, 4);
        Assert.Equal(Vector3.zero, menu.QuitMenuPanel.localPosition);
    }

    [Fact]
    public void EscapeOpensQuitMenuCancelClosesItAndOkQuits()
    {
        var menu = Build();
        AssertHidden(menu);
        Input.Press(KeyCode.Escape);
        Engine.Run(0.3f);
        AssertShown(menu);
        // Cancel closes the menu and Escape reopens it. Ok reaches Application.Quit, which the
        // test engine records in QuitCalled.
        menu.CancelPressed();
        Engine.Run(0.3f);
        AssertHidden(menu);
        Input.Press(KeyCode.Escape);
        Engine.Run(0.3f);
        AssertShown(menu);
        Assert.False(Application.QuitCalled);
        menu.OkPressed();
        Assert.True(Application.QuitCalled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SlidesTakeQuarterSecondAndBackdropStaysUntilSlideOutEnds()
    {
        var menu = Build();
        // On a hidden menu, CancelPressed opens it. The raycaster turns on at once and the
        // slide-in takes about 0.25 s.
        menu.CancelPressed();
        Assert.True(menu.PanelRaycaster.enabled);
        Engine.Run(0.2f);
        Assert.InRange(menu.BackPanel.color.a, 0.1f, 0.79f);
        Assert.True(menu.QuitMenuPanel.localPosition.y > 0);
        Engine.Run(0.1f);
        AssertShown(menu);
        Input.Press(KeyCode.Escape);
        // On closing, the raycaster turns off at once, but the back object and backdrop stay until
        // the slide-out ends.
        Engine.Step();
        Assert.False(menu.PanelRaycaster.enabled);
        Engine.Run(0.2f);
        Assert.True(menu.BackObject.activeSelf);
        Assert.True(menu.BackPanel.color.a > 0);
        Engine.Run(0.1f);
        AssertHidden(menu);
    }

    [Fact]
    public void OnlyEscapeWhileEnabledOpensIt()
    {
        var menu = Build();
        // Space through ProcessKey and E through input both leave the menu closed, and while the
        // component is disabled even Escape is ignored.
        menu.ProcessKey(KeyCode.Space);
        Input.Press(KeyCode.E);
        Engine.Run(0.3f);
        AssertHidden(menu);
        menu.enabled = false;
        Input.Press(KeyCode.Escape);
        Engine.Run(0.3f);
        AssertHidden(menu);
        menu.enabled = true;
        Input.Press(KeyCode.Escape);
        Engine.Run(0.3f);
        AssertShown(menu);
    }
}
