/*
 * Drives the level scene from xUnit with the physics played by hand. Play starts the game and
 * presses the main panel's play button. The helpers then move the ball and send OnTriggerEnter or
 * OnCollisionEnter to it through SendMessage, with colliders picked from the tower. Smash, Win and
 * Fail chain these into one press, a pass or a death at a chosen height. Game.Run and Host.Frame
 * advance time so delays and animations finish before the asserts. Every fact reads state back
 * through the panel singletons, Game.Data, Game.Saved() and PlayerPrefs, and ends by checking that
 * Game.Errors is empty.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The level scene, reached from the main panel's play button. The test plays the
/// physics: it moves the ball and delivers OnTriggerEnter/OnCollisionEnter as the engine would.</summary>
public class LevelTests
{
    /// <summary>
    /// GroundControl's transform is the tower root; a fresh level gives it 151 children, and the
    /// tests read floors at indexes 1 to 150, never index 0.
    /// </summary>
    static Transform Tower { get { return GroundControl.Instance.transform; } }
    static StackBall_GamePanel Panel { get { return StackBall_GamePanel.Instance; } }
    /// <summary>
    /// Searched with includeInactive set to true under BallControl, so the ball is still found
    /// after a black piece has deactivated it.
    /// </summary>
    static StackBall_PlayerBall Ball { get { return Ui<BallControl>().GetComponentInChildren<StackBall_PlayerBall>(true); } }
    /// <summary>
    /// The running score; the tests expect it to rise by one per smashed floor and to stay across
    /// wins.
    /// </summary>
    static int Count { get { return Singleton<StackBall_DataManager>.Instance.currentCount; } }
    /// <summary>
    /// Passing true includes inactive objects, so panels that are closed can still be found and
    /// their activeSelf checked.
    /// </summary>
    static T Ui<T>() where T : Component { return Object.FindObjectOfType<T>(true); }

    /// <summary>
    /// Every level fact starts here: the 0.2 s run lets the level scene load and start, and the
    /// error check stops a fact before it works on a broken scene.
    /// </summary>
    static BallControl Play()
    {
        Game.Start().playBtn.onClick.Invoke();
        Game.Run(0.2f);
        Assert.Empty(Game.Errors);
        return Object.FindObjectOfType<BallControl>();
    }

    /// <summary>The first piece with the tag on the highest floor that has one.</summary>
    static Collider Piece(string tag)
    {
        // Index 0 is skipped; within a floor the first child with the tag wins, so the piece comes
        // from the lowest child index still holding that tag, and null is returned once no floor
        // has one.
        for (int i = 1; i < Tower.childCount; i++)
            foreach (Transform p in Tower.GetChild(i))
                if (p.tag == tag) return p.GetComponent<Collider>();
        return null;
    }

    /// <summary>
    /// Calls the ball's trigger handler directly, as the engine would on overlap; no physics step
    /// runs and the ball does not move.
    /// </summary>
    static void Hit(Collider c) { Ball.SendMessage("OnTriggerEnter", c); }

    static void Land(Collider c)
    {
        // A hand-built Collision with a single contact placed at the collider's own position,
        // which is enough for the ball's landing handler.
        Ball.SendMessage("OnCollisionEnter", new Collision { collider = c, contacts = new[] { new ContactPoint { point = c.transform.position } } });
    }

    /// <summary>
    /// The collider of the ground below the tower, at y = -75; hitting it while pressed or landing
    /// on it passes the level.
    /// </summary>
    static Collider Ground { get { return GroundControl.Instance.ground.GetComponent<Collider>(); } }

    /// <summary>Press, smash n floors, one a frame.</summary>
    static void Smash(BallControl ctl, int n)
    {
        // One press covers all n hits, and a frame runs after each hit so per-frame logic sees
        // each smash separately.
        ctl.OnButtonDown();
        for (int i = 0; i < n; i++)
        {
            Hit(Piece("color"));
            Host.Frame();
        }
    }

    internal static void Win(BallControl ctl)
    {
        // One smash, then a ground hit while still pressed, ends the level; the 0.1 s run lets the
        // pass panel open.
        Smash(ctl, 1);
        Hit(Ground);
        Game.Run(0.1f);
    }

    /// <summary>The ball at height y (progress −y/75) presses onto a black piece.</summary>
    static void Fail(BallControl ctl, float y)
    {
        // The height sets the progress: y = -37.5 gives 37.5 / 75 = 0.5, and y = 0 gives 0. The
        // press that follows is what makes the black piece lethal.
        Ball.transform.position = new Vector3(0, y, 0);
        ctl.OnButtonDown();
        Hit(Piece("black"));
        Game.Run(0.1f);
    }

    [Fact]
    public void ALevelAfterChoosingAnotherSkinPlaysWithThatSkinsBall()
    {
        StackBall_MainPanel main = Game.Start();
        // Player level 3 makes balls 1 to 3 browsable, so two presses of the right arrow move the
        // choice from ball 1 to ball 3.
        Game.Data.currentPlayerLV = 3;
        main.btnChangeSkin.onClick.Invoke();
        Game.Run(0.1f);
        StackBall_ChangeSkinPanel panel = main.ChangeSkinPanel.GetComponent<StackBall_ChangeSkinPanel>();
        panel.btnRight.onClick.Invoke();
        panel.btnRight.onClick.Invoke();
        panel.btnChoose.onClick.Invoke();

        main.playBtn.onClick.Invoke();
        Game.Run(0.2f);

        // The ball in play is built from the chosen skin's prefab, so its name carries that skin's
        // number.
        Assert.Equal("ball_3(Clone)", Ball.name);
        Smash(Object.FindObjectOfType<BallControl>(), 1);
        Assert.Equal(1, Count);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void PressSmashesReleaseBouncesGroundWins()
    {
        BallControl ctl = Play();
        string stack = PlayerPrefs.GetString("currentLvStack1");
        // The last floor's pieces are named after the saved stack string for level 1 followed by a
        // dash, which ties the built tower to PlayerPrefs.
        Assert.Equal(151, Tower.childCount);
        Assert.StartsWith(stack + "-", Tower.GetChild(150).GetChild(0).name);
        Assert.Equal(-75f, GroundControl.Instance.ground.position.y);

        Transform floor = Tower.GetChild(1);
        Smash(ctl, 1);
        Assert.Equal(1, Count);
        Assert.Equal("1", Panel.txtCurrentScore.text);
        // The smashed floor goes to the Floors pool at once: its parent becomes the PoolManager
        // and its first piece is launched upward at 9.
        Assert.Equal("PoolManager", floor.parent.name);
        Assert.Equal(9f, floor.GetChild(0).GetComponent<Rigidbody>().velocity.y, 3);
        // After 0.3 s the floor is despawned and inactive, and its pieces no longer carry a
        // Rigidbody.
        Game.Run(0.3f);
        Assert.False(floor.gameObject.activeSelf);
        Assert.False(PoolManager.Pools["Floors"].IsSpawned(floor));
        Assert.Null(floor.GetChild(0).GetComponent<Rigidbody>());

        // Once released, the ball bounces. Landing on a colour piece leaves one stain particle
        // from the Particles pool under that piece and plays dibeiji.
        ctl.OnButtonUp();
        Collider next = Piece("color");
        Land(next);
        Land(next); // within 0.2 s: no second stain
        Assert.Equal(1, next.transform.childCount);
        Assert.True(PoolManager.Pools["Particles"].IsSpawned(next.transform.GetChild(0)));
        Assert.True(ctl.dibeiji.GetComponent<ParticleSystem>().isPlaying);

        // Pressing again and hitting the ground passes the level. Level 2 and max score 1 are
        // saved, the pass panel shows the score, caidai plays and the game panel closes.
        ctl.OnButtonDown();
        Hit(Ground);
        Game.Run(0.1f);
        Assert.Equal(2, Game.Saved().currentLv);
        Assert.Equal(1, Game.Saved().maxScore);
        Assert.Equal("1", Ui<StackBall_PassPanel>().countTxt.text);
        Assert.True(GroundControl.Instance.caidai.isPlaying);
        Assert.False(Panel.gameObject.activeSelf);
        Assert.False(ctl.isPlaying);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void FallingOntoTheGroundWinsOnce()
    {
        BallControl ctl = Play();
        // Landing on the ground also wins. A second landing 0.3 s later must not advance the level
        // again, so currentLv stays 2 both in memory and in the save.
        Land(Ground);
        Game.Run(0.3f);
        Land(Ground);
        Game.Run(0.1f);
        Assert.Equal(2, Game.Data.currentLv);
        Assert.Equal(2, Game.Saved().currentLv);
        Assert.True(Ui<StackBall_PassPanel>().gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void NextLevelPaysTwoDiamondsAndRebuildsTheTower()
    {
        BallControl ctl = Play();
        Win(ctl);
        Ui<StackBall_PassPanel>().nextBtn.onClick.Invoke();
        Assert.False(Ui<StackBall_PassPanel>().videoNextBtn.interactable); // no second reward while the diamonds fly
        // The 1.1 s run covers the diamond animation. Afterwards the level 2 tower is rebuilt from
        // currentLvStack2 and the game panel returns with caidai stopped.
        Game.Run(1.1f);

        Assert.Equal(2, Game.Saved().diamondCount);
        Assert.False(Ui<StackBall_PassPanel>().gameObject.activeSelf);
        Assert.True(Panel.gameObject.activeSelf);
        Assert.Equal("2", Panel.txtCurrentLv.text);
        string stack = PlayerPrefs.GetString("currentLvStack2");
        Assert.Equal(151, Tower.childCount);
        Assert.StartsWith(stack + "-", Tower.GetChild(1).GetChild(0).name);
        Assert.Equal(1, Count); // the score runs on across wins
        Assert.False(GroundControl.Instance.caidai.isPlaying);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void VideoPaysSixAndBackGoesToMain()
    {
        BallControl ctl = Play();
        Win(ctl);
        // The video path pays 6 diamonds instead of 2 and takes a little longer, hence the 1.3 s
        // run.
        Ui<StackBall_PassPanel>().videoNextBtn.onClick.Invoke();
        Game.Run(1.3f);
        Assert.Equal(6, Game.Saved().diamondCount);
        Assert.True(Panel.gameObject.activeSelf);

        // A second win followed by back returns to the main scene with the score reset to 0; the
        // two wins have saved level 3.
        Win(ctl);
        Ui<StackBall_PassPanel>().backBtn.onClick.Invoke();
        Game.Run(0.2f);
        Assert.Equal("StackBall_MainScence", SceneManager.GetActiveScene().name);
        Assert.NotNull(StackBall_MainPanel.Instance);
        Assert.Equal(0, Count);
        Assert.Equal(3, Game.Saved().currentLv);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void BlackPieceKillsAndACardRevives()
    {
        BallControl ctl = Play();
        // With one revive card, the revive button shows its child 1. Pressing it spends the card
        // at once, revives the ball as invincible and closes the panel; invincibility ends within
        // 2.6 s.
        Game.Data.resurrectionPropsCount = 1;
        Fail(ctl, 0);
        StackBall_RevivePanel revive = Ui<StackBall_RevivePanel>();
        Assert.False(Ball.gameObject.activeSelf);
        Assert.True(revive.gameObject.activeSelf);
        Assert.False(Panel.gameObject.activeSelf);
        Assert.True(revive.reviveBtn.transform.GetChild(1).gameObject.activeSelf);

        revive.reviveBtn.onClick.Invoke();
        Assert.Equal(0, Game.Saved().resurrectionPropsCount);
        Assert.True(Ball.gameObject.activeSelf);
        Assert.True(Ball.isInvincible);
        Assert.True(Panel.gameObject.activeSelf);
        Assert.False(revive.gameObject.activeSelf);
        Game.Run(2.6f);
        Assert.False(Ball.isInvincible);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WithoutCardsAnAdRevives()
    {
        BallControl ctl = Play();
        // With no cards, the revive button shows child 0 instead. After the 0.2 s run the ball is
        // back, and MusicVolume reads 1.
        Fail(ctl, 0);
        StackBall_RevivePanel revive = Ui<StackBall_RevivePanel>();
        Assert.True(revive.reviveBtn.transform.GetChild(0).gameObject.activeSelf);

        revive.reviveBtn.onClick.Invoke();
        Game.Run(0.2f);
        Assert.True(Ball.gameObject.activeSelf);
        Assert.False(revive.gameObject.activeSelf);
        Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void NoReviveRestartsEarlyOrOpensFailPanelLater()
    {
        BallControl ctl = Play();
        string stack = PlayerPrefs.GetString("currentLvStack1");
        // Two floors are smashed and the press released before the ball dies at y = -20, which
        // gives a progress of 20 / 75, about 0.27.
        Smash(ctl, 2);
        ctl.OnButtonUp();
        Fail(ctl, -20);
        Game.Run(10.5f); // the countdown runs out at progress 0.27: same level again
        Assert.False(Ui<StackBall_RevivePanel>().gameObject.activeSelf);
        Assert.False(Ui<StackBall_FailPanel>().gameObject.activeSelf);
        Assert.True(Panel.gameObject.activeSelf);
        Assert.True(Ball.gameObject.activeSelf);
        Assert.Equal(0f, Ball.transform.localPosition.y);
        Assert.Equal(0, Count);
        // Restarting keeps the saved stack string for level 1, so the rebuilt tower is the same
        // one as before.
        Assert.Equal(stack, PlayerPrefs.GetString("currentLvStack1"));
        Assert.StartsWith(stack + "-", Tower.GetChild(1).GetChild(0).name);

        // At y = -37.5 the progress is 0.5, so refusing revival now opens the fail panel instead
        // of restarting the level.
        Fail(ctl, -37.5f);
        Ui<StackBall_RevivePanel>().noReviveBtn.onClick.Invoke();
        Assert.True(Ui<StackBall_FailPanel>().gameObject.activeSelf);
        Assert.False(Ui<StackBall_RevivePanel>().gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void BlackAfterSmashingBouncesThenKillsOnlyWhilePressed()
    {
        BallControl ctl = Play();
        // After 11 floors in one press, a black piece does not kill: flyImg child 1 shows and the
        // ball's collider stops being a trigger so it bounces, and releasing leaves the ball
        // alive.
        Smash(ctl, 11);
        Hit(Piece("black"));
        Assert.True(Panel.flyImg.transform.GetChild(1).gameObject.activeSelf);
        Assert.False(Ball.playerCollider.isTrigger);
        ctl.OnButtonUp();
        Game.Run(0.2f);
        Assert.True(Ball.gameObject.activeSelf);

        // With a fresh press of one floor the black piece kills, but not at once: the ball is
        // still active right after the hit and is gone after 0.2 s.
        Smash(ctl, 1);
        Hit(Piece("black"));
        Assert.True(Ball.gameObject.activeSelf);
        Game.Run(0.2f);
        Assert.False(Ball.gameObject.activeSelf);
        Assert.True(Ui<StackBall_RevivePanel>().gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void GiveUpPaysDiamondsByProgressAndReplaysTheLevel()
    {
        BallControl ctl = Play();
        string stack = PlayerPrefs.GetString("currentLvStack1");
        // Progress 0.5 shows X1 on the fail panel. Claiming pays 1 diamond after the 1.1 s
        // animation and replays level 1 with the same stack.
        Fail(ctl, -37.5f);
        Ui<StackBall_RevivePanel>().noReviveBtn.onClick.Invoke();
        Game.Run(0.1f);
        StackBall_FailPanel fail = Ui<StackBall_FailPanel>();
        Assert.Equal("X1", fail.txtGetDiamond.text);
        fail.btnLingQu.onClick.Invoke();
        Game.Run(1.1f);
        Assert.Equal(1, Game.Saved().diamondCount);
        Assert.False(fail.gameObject.activeSelf);
        Assert.True(Panel.gameObject.activeSelf);
        Assert.Equal(1, Game.Data.currentLv);
        Assert.Equal(stack, PlayerPrefs.GetString("currentLvStack1"));
        Assert.StartsWith(stack + "-", Tower.GetChild(1).GetChild(0).name);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void GiveUpTripledByAdAndNothingAtAThird()
    {
        BallControl ctl = Play();
        // At y = -60 the progress is 60 / 75 = 0.8, shown as X2; the triple button pays 2 × 3 = 6
        // after the ad.
        Fail(ctl, -60);
        Ui<StackBall_RevivePanel>().noReviveBtn.onClick.Invoke();
        Game.Run(0.1f);
        StackBall_FailPanel fail = Ui<StackBall_FailPanel>();
        Assert.Equal("X2", fail.txtGetDiamond.text);
        fail.btnSanBei.onClick.Invoke();
        Game.Run(1.3f);
        Assert.Equal(6, Game.Saved().diamondCount);
        Assert.True(Panel.gameObject.activeSelf);

        // progress exactly 0.33: RevivePanel (< 0.33) sends to FailPanel, which (<= 0.33) pays 0
        Fail(ctl, -24.75f);
        Ui<StackBall_RevivePanel>().noReviveBtn.onClick.Invoke();
        Assert.Equal("X0", fail.txtGetDiamond.text);
        fail.btnLingQu.onClick.Invoke();
        Assert.False(fail.gameObject.activeSelf);
        Assert.True(Panel.gameObject.activeSelf);
        Assert.Equal(6, Game.Data.diamondCount);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TwentyOnePiecesInOnePressMakeTheBallInvincible()
    {
        BallControl ctl = Play();
        // Five floors in one press show the charge bar imgSld. Once released, it drains within 0.5
        // s and moveKillCount returns to 0.
        Smash(ctl, 5);
        Assert.True(Panel.imgSld.activeSelf);
        ctl.OnButtonUp();
        Game.Run(0.5f); // released: the bar runs down
        Assert.False(Panel.imgSld.activeSelf);
        Assert.Equal(0, Ball.moveKillCount);

        // 21 floors in one press make the ball invincible: flyImg child 2 shows and the icon
        // sprite changes from xuli to wudi. A black piece is then smashed like any other, its
        // floor going to the pool, and the effect ends within 2.6 s.
        Smash(ctl, 21);
        Assert.True(Ball.isInvincible);
        Assert.True(Panel.flyImg.transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal("wudi", Panel.invincibleImg.sprite.name);
        Transform black = Piece("black").transform;
        Hit(black.GetComponent<Collider>());
        Assert.Equal("PoolManager", black.parent.parent.name);
        Assert.True(Ball.gameObject.activeSelf);
        Game.Run(2.6f);
        Assert.False(Ball.isInvincible);
        Assert.Equal("xuli", Panel.invincibleImg.sprite.name);
        Assert.False(Panel.imgSld.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void VideoGivesTwoReviveCards()
    {
        Play();
        // The card button is shown in a fresh level; after its video, 2 cards are saved and the
        // counter reads X2.
        Assert.True(Panel.getCardBtn.gameObject.activeSelf);
        Panel.getCardBtn.onClick.Invoke();
        Game.Run(0.2f);
        Assert.Equal(2, Game.Saved().resurrectionPropsCount);
        Assert.Equal("X2", Panel.fuhuokaCount.text);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void BackButtonLeavesTheLevelUnscored()
    {
        BallControl ctl = Play();
        // Leaving with back after 3 smashes goes to the main scene with nothing scored or saved:
        // score 0, max score 0 and level still 1.
        Smash(ctl, 3);
        Panel.backBtn.onClick.Invoke();
        Game.Run(0.2f);
        Assert.Equal("StackBall_MainScence", SceneManager.GetActiveScene().name);
        Assert.NotNull(StackBall_MainPanel.Instance);
        Assert.Equal(0, Count);
        Assert.Equal(0, Game.Saved().maxScore);
        Assert.Equal(1, Game.Saved().currentLv);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void RatingAfterTheFirstWinPaysTwenty()
    {
        BallControl ctl = Play();
        // The rate panel opens on the first win. Rating closes it at once, and 20 diamonds are
        // saved 0.2 s later.
        Win(ctl);
        StackBall_CommentPanel comment = Ui<StackBall_CommentPanel>();
        Assert.True(comment.gameObject.activeSelf);
        comment.commentBtn.onClick.Invoke();
        Assert.False(comment.gameObject.activeSelf);
        Game.Run(0.2f);
        Assert.Equal(20, Game.Saved().diamondCount);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ClosingTheRatePanelPaysNothingAndItDoesNotReturn()
    {
        BallControl ctl = Play();
        Win(ctl);
        StackBall_CommentPanel comment = Ui<StackBall_CommentPanel>();
        // Closing pays nothing. The next button then pays its 2 diamonds, and a second win does
        // not show the rate panel again, so the total stays at 2.
        comment.btnClose.onClick.Invoke();
        Assert.False(comment.gameObject.activeSelf);
        Ui<StackBall_PassPanel>().nextBtn.onClick.Invoke();
        Game.Run(1.1f);
        Win(ctl);
        Assert.False(comment.gameObject.activeSelf);
        Assert.Equal(2, Game.Data.diamondCount);
        Assert.Empty(Game.Errors);
    }
}
