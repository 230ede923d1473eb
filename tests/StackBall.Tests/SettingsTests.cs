/*
 * Checks the settings panel's three toggles and the cross-promotion buttons on a started game.
 * Shown reads each toggle's sprite through the Image that MainScene adds to the button. The toggle
 * test turns all three off, and checks the stored volumes and the saved shake flag. It then
 * restarts and boots the game, confirms each button shows the close sprite, and turns them back
 * on.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Settings, cross-promotion buttons.</summary>
public class SettingsTests
{
    static StackBall_SetPanel OpenSettings(StackBall_MainPanel main)
    {
        main.setBtn.onClick.Invoke();
        Game.Run(0.1f);
        return main.SetPanel.GetComponent<StackBall_SetPanel>();
    }

    static Sprite Shown(Button b) { return b.GetComponent<Image>().overrideSprite; }

    [Fact]
    public void TogglesAreKeptForTheNextRun()
    {
        StackBall_SetPanel set = OpenSettings(Game.Start());
        Assert.Same(set.open, Shown(set.btnMusicCol));

        set.btnMusicCol.onClick.Invoke();
        set.btnSfxCol.onClick.Invoke();
        set.btnShakeCol.onClick.Invoke();

        Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("SoundVolume"));
        Assert.False(Game.Saved().isShake);
        // Restart followed by Boot makes the panel load its state from storage, not from memory.
        Game.Restart();
        Game.Boot();
        set = OpenSettings(StackBall_MainPanel.Instance);
        Assert.Same(set.close, Shown(set.btnMusicCol));
        Assert.Same(set.close, Shown(set.btnSfxCol));
        Assert.Same(set.close, Shown(set.btnShakeCol));

        // A second click on each toggle turns it back on, restoring volumes of 1 and shaking.
        set.btnMusicCol.onClick.Invoke();
        set.btnSfxCol.onClick.Invoke();
        set.btnShakeCol.onClick.Invoke();

        Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("SoundVolume"));
        Assert.True(Game.Saved().isShake);
        Assert.Same(set.open, Shown(set.btnSfxCol));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void NoPromotedAppsHidesBothPromoButtons()
    {
        StackBall_MainPanel main = Game.Start();

        Assert.False(main.promoBtn1.gameObject.activeSelf);
        Assert.False(main.promoBtn2.gameObject.activeSelf);
    }
}
