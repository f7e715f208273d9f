/*
 * Plays each job end to end through Play's text commands (clicks by object name, moves, drags,
 * waits, keys and leap gestures) and then checks scene objects, singleton managers, saved
 * PlayerPrefs and the loaded scene index. Scene 1 is level select and scene 2 is level 1, as the
 * checks after Play, Exit and the loss buttons show. PlayerPrefs keys follow the scene index, so
 * Win2 and LevelTry2 belong to level 1 and Level3 unlocks the Level2 button. Every test restarts
 * through Play.Start or Play.Level, which clears saved progress first.
 */
using System.Linq;
using Managers.Audio;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>One test a job of shared/jobs.md, played through the start's scenes and commands.</summary>
public class JobTests
{
    /// <summary>
    /// Reads the child's own active flag; a missing parent or child makes it throw rather than
    /// return false.
    /// </summary>
    static bool Active(string parent, string child)
    {
        return Play.Find(parent).transform.FindChild(child).gameObject.activeSelf;
    }

    [Fact]
    public void MainMenuShowsCreditsAndSettingsAndOpensLevelSelect()
    {
        // Credits and Settings are toggles: the second click of each closes what the first opened,
        // along with the lock screen and the blur.
        Play.Start("click Credits");
        Assert.NotNull(Play.Find("CreditsPanel"));
        Assert.NotNull(Play.Find("LockScreen"));
        Assert.True(GameManager.Instance.BlurCamera.enabled);
        Play.Do("click Credits");
        Assert.Null(Play.Find("CreditsPanel"));
        Assert.Null(Play.Find("LockScreen"));
        Assert.False(GameManager.Instance.BlurCamera.enabled);
        Play.Do("click Settings");
        // In the main menu the settings menu sits at y -0.3 and lists the sound switches but no
        // Resume, which the pause menu in a level offers.
        Assert.Equal(-0.3f, GameMenu.Instance.transform.position.y, 3);
        Assert.NotNull(Play.Find("MusicOn"));
        Assert.NotNull(Play.Find("SoundFxOn"));
        Assert.Null(Play.Find("Resume"));
        Play.Do("click Settings");
        Assert.True(GameMenu.Instance == null);
        Play.Do("click Play");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void SoundAndMusicSettingsSwitchAndAreReadAtTheNextStart()
    {
        Play.Level();
        // In a level, MusicOn and SoundFxOn stop music and ambient sound and store 1 under each
        // key; the Off buttons restart playback.
        Play.Do("click Menu", "click MenuSettings", "click MusicOn", "click SoundFxOn");
        var music = Play.Find("Music_MainTheme").audio;
        var ambient = Play.Find("Ambient").audio;
        Assert.False(music.isPlaying);
        Assert.False(ambient.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal(1, PlayerPrefs.GetInt("SoundFx"));
        Play.Do("click MusicOff", "click SoundFxOff");
        Assert.True(music.isPlaying);
        Assert.True(ambient.isPlaying);
        Play.Do("click MusicOn", "click SoundFxOn");
        // A restart with both prefs at 1 comes up with music and effects disabled, so no menu
        // playlist object is made.
        Game.Start();
        Host.Frame();
        Assert.False(AudioManager.Instance.MusicEnable);
        Assert.False(AudioManager.Instance.SoundsEnable);
        Assert.Null(Play.Find("Music_MainMenu"));
    }

    [Fact]
    public void MusicKeepsTheMenuPlaylistToLevelSelectThenPlaysTheThemeTrackByTrack()
    {
        Play.Start();
        var menuMusic = Play.Find("Music_MainMenu");
        Assert.Equal("MainMenu1", menuMusic.audio.clip.name);
        Play.Do("click Play");
        // The same menu music object carries over into level select and keeps playing; only
        // entering a level replaces it with the theme.
        Assert.Same(menuMusic, Play.Find("Music_MainMenu"));
        Assert.True(menuMusic.audio.isPlaying);
        Play.Do("click Level1");
        Assert.Null(Play.Find("Music_MainMenu"));
        var theme = Play.Find("Music_MainTheme").audio;
        Assert.Equal("MainTheme1", theme.clip.name);
        Assert.Equal(AudioManager.Instance.MusicVolume, theme.volume);
        // Four seconds into the level the second theme track is playing and the volume has dropped
        // from MusicVolume to MinMusicVolume.
        Play.Do("wait 4");
        Assert.Equal("MainTheme2", theme.clip.name);
        Assert.Equal(AudioManager.Instance.MinMusicVolume, theme.volume);
        Assert.True(theme.isPlaying);
        // Replay needs the hero chosen again and restarts the theme at its first track, which
        // moves on after five more seconds.
        Play.Do("click DetectiveButton", "click Replay");
        Assert.Equal("MainTheme1", Play.Find("Music_MainTheme").audio.clip.name);
        Play.Do("wait 5");
        Assert.Equal("MainTheme2", Play.Find("Music_MainTheme").audio.clip.name);
    }

    [Fact]
    public void LevelSelectShowsLocksStarsAndTotalAndOpensUnlockedLevels()
    {
        Play.Start();
        // Level3 = 2 unlocks the Level2 button (scene 3); the Level3 button stays blocked because
        // nothing is stored under Level4. WinN keeps two numbers split by '|', the second being
        // the stars.
        PlayerPrefs.SetInt("Level3", 2);
        PlayerPrefs.SetString("Win2", "1|3");
        PlayerPrefs.SetString("Win3", "0|2");
        Play.Do("click Play", "wait 2");
        // 5 is the sum of the numbers after '|': 3 from Win2 and 2 from Win3.
        Assert.Equal("5", Play.Find<TextMesh>("TotalStars").text);
        Assert.True(Active("Level1", "NormalBack") && Active("Level1", "Star3"));
        Assert.False(Active("Level1", "Fizz1"));
        Assert.True(Active("Level1", "Fizz2") && Active("Level1", "Fizz3"));
        Assert.True(Active("Level2", "Star2") && !Active("Level2", "Star3"));
        Assert.True(Active("Level3", "BlockedBack") && !Active("Level3", "Text"));
        Play.Do("click ArrowNext", "wait 2");
        Assert.Equal(Vector3.zero, Play.Find("Page2").transform.position);
        // Clicking the blocked Level3 leaves scene 1 loaded, while the unlocked Level2 opens scene
        // 3.
        Play.Do("click ArrowBack", "wait 2", "click Level3");
        Assert.Equal(1, Application.loadedLevel);
        Play.Do("click Level2");
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void ChoosingTheGirlUnblocksInputAndMakesHerMoveForward()
    {
        // The move is given while the hero chooser is up and input is blocked, so the detective
        // stays at x 1.
        Play.Start("click Play", "click Level1", "right");
        Assert.False(InputSystem.Instance.CanInput);
        Assert.Equal(1, Detective.x);
        Play.Do("click GirlButton");
        // Choosing the girl gives her direction 1 and the detective -1, and swaps the HUD ability
        // buttons: LeRight appears, McLeft goes.
        Assert.Equal(1, Girl.PositiveDirection);
        Assert.Equal(-1, Detective.PositiveDirection);
        Assert.NotNull(Play.Find("LeRight"));
        Assert.Null(Play.Find("McLeft"));
        Assert.Null(Play.Find("ChoosePopup"));
        Assert.False(GameManager.Instance.BlurCamera.enabled);
        Assert.True(InputSystem.Instance.CanInput);
    }

    [Fact]
    public void ButtonsAndSwipesMoveBothHeroesMirrored()
    {
        Play.Level();
        // The move and the drag from x 100 to 300 each step the detective right, 1 to 2 to 3,
        // while the girl steps the other way from 4 to 2; the drag back moves each one step in
        // reverse.
        Play.Do("right", "drag 100 300 300 310");
        Assert.Equal(new[] { 3, 2 }, new[] { Detective.x, Girl.x });
        Play.Do("drag 300 300 100 310");
        Assert.Equal(new[] { 2, 3 }, new[] { Detective.x, Girl.x });
        // The detective stands 0.3 to the left of the x of tile TileL42.
        Assert.Equal(Play.Find("TileL42").transform.position.x - 0.3f, Detective.transform.position.x, 3);
    }

    [Fact]
    public void LiftsRideShaftsDropAndTheLiftChangerSendsTheLiftDown()
    {
        Play.Level();
        // From the start on floor 4, left reaches the lift and up carries both heroes to floor 2.
        Play.Do("left", "up");
        Assert.Equal(2, Detective.y);
        Assert.Equal(2, Girl.y);
        // Stepping right off the lift sets off the lift changer: the cell at index 0 of
        // RoomCells[4] becomes a lift and LiftL comes down to TileL41's height.
        Play.Do("right");
        Assert.Equal(RoomType.Lift, Detective.MyRoom.RoomCells[4].FloorCell[0].TypeCell);
        Assert.Equal(Play.Find("TileL41").transform.position.y, Play.Find("LiftL").transform.position.y, 3);
        // Going back left into the shaft, the detective drops within a second to floor 4 and
        // stands 0.1 above the lift.
        Play.Do("left", "wait 1");
        Assert.Equal(4, Detective.y);
        Assert.Equal(Play.Find("LiftL").transform.position.y + 0.1f, Detective.transform.position.y, 3);
    }

    [Fact]
    public void StarsFlyAndCountAndThePillChargesTheAbility()
    {
        Play.Level();
        var star = Play.Find("Star1").transform;
        var last = star.position;
        // The Right release is queued for the next frame; the loop then follows the star until its
        // object is destroyed, keeping its last position, which must lie within 0.2 of StarFlyPos.
        Host.ButtonsUp.Add("Right");
        for (; star; Host.Frame()) last = star.position;
        Assert.True(Vector3.Distance(GameManager.Instance.StarFlyPos.position, last) < 0.2f);
        Assert.Equal(1, GameManager.Instance.StartPicked);
        Assert.Null(Play.Find("Star1"));
        // Three more steps right reach the pill, giving the McLeft ability one charge and showing
        // its aim.
        Play.Do("right", "right", "right");
        Assert.Equal(1, HUDScren.Instance.McLeft.Charges);
        Assert.NotNull(Play.Find("McLeftAim"));
    }

    [Fact]
    public void FloorButtonsSwitchTheirTrapsAndTheAutomaticOneReleases()
    {
        Play.Level();
        // Two steps right stand the detective on ButtonL, which turns BeamL and WallL off; two
        // more reach AutoButtonL, whose beam goes off and whose cooldown shows.
        Play.Do("right", "right");
        Assert.False(Play.Find<BeamTrap>("BeamL").IsOnNow());
        Assert.False(Play.Find<BlockTrap>("WallL").IsOnNow());
        Play.Do("right", "right");
        Assert.True(Play.Find<GameButton>("AutoButtonL").IsOn);
        Assert.NotNull(Play.Find("Cooldown"));
        Assert.False(Play.Find<BeamTrap>("AutoBeamL").IsOnNow());
        // After the detective leaves, sixteen seconds let the button's delay run out; the beam is
        // then sampled over four one-second waits, since it need not be on at each check.
        Play.Do("left", "wait 16");
        Assert.False(Play.Find<GameButton>("AutoButtonL").IsOn);
        Assert.Null(Play.Find("Cooldown"));
        var beam = Play.Find<BeamTrap>("AutoBeamL");
        Assert.Contains(true, Enumerable.Range(0, 4).Select(i => { Play.Do("wait 1"); return beam.IsOnNow(); }).ToList());
    }

    [Fact]
    public void ALiveBeamCatchesTheHeroAndTheLevelIsLost()
    {
        Play.Level();
        // This path brings the detective beside AutoBeamL while it is live; the next step walks
        // into it, the animator shows Catched and a second later the loss popup is up.
        Play.Do("right", "right", "left", "left", "left", "up", "right", "right");
        Assert.True(Play.Find<BeamTrap>("AutoBeamL").IsOnNow());
        Play.Do("right");
        Assert.Equal("Catched", Play.Find<Animator>("Detective").State);
        Play.Do("wait 1");
        Assert.True(LoosePopup.Instance != null);
    }

    [Fact]
    public void TheDetectiveSwitchesATrapOffForGoodAndTheGirlTurnsBothHeroesOneWay()
    {
        Play.Level();
        // Aimed at LeftRoom the ability keeps its aim shown; aimed at AutoBeamL it spends the only
        // charge, and after seventeen seconds the beam stays off over four samples, unlike the
        // previous test.
        Play.Do("right", "right", "right", "right", "click McLeft", "click LeftRoom");
        Assert.NotNull(Play.Find("McLeftAim"));
        Play.Do("click McLeft", "click AutoBeamL", "left");
        Assert.Equal(0, HUDScren.Instance.McLeft.Charges);
        Assert.NotNull(Play.Find("McLeftEffect"));
        var beam = Play.Find<BeamTrap>("AutoBeamL");
        Play.Do("wait 17");
        Assert.DoesNotContain(true, Enumerable.Range(0, 4).Select(i => { Play.Do("wait 1"); return beam.IsOnNow(); }).ToList());

        // With the girl chosen, her LeRight turns both heroes to direction 1, and after five
        // seconds the detective is back at -1.
        Play.Level("GirlButton");
        Play.Do("left", "left", "left", "left", "click LeRight");
        Assert.Equal(new[] { 1, 1 }, new[] { Detective.PositiveDirection, Girl.PositiveDirection });
        Play.Do("wait 5");
        Assert.Equal(new[] { -1, 1 }, new[] { Detective.PositiveDirection, Girl.PositiveDirection });
    }

    /// <summary>
    /// Moves from the start of level 1 to a win with both heroes in place; the comic test plays
    /// them on level 15 as well.
    /// </summary>
    public static readonly string[] WinPath = { "right", "right", "right", "right", "left", "left", "left", "left", "left", "up", "right", "right", "right", "right", "right", "wait 2" };

    [Fact]
    public void WinningOpensTheDoorScoresSavesStarsAndUnlocksTheNextLevel()
    {
        Play.Level();
        Play.Do(WinPath);
        Assert.Equal("OpenDoor", GameManager.Instance.EndDoor.State);
        // 6500 points with the third star shown; Win2 is saved as 0|3 and Level3 set to 1, which
        // unlocks scene 3.
        Assert.Equal("6500", ScorePopup.Instance.ScoreText.text);
        Assert.True(ScorePopup.Instance.ThirdStar.activeSelf);
        Assert.Equal("0|3", PlayerPrefs.GetString("Win2"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level3"));
        Assert.True(GameManager.Instance.BlurCamera.enabled);
        Play.Do("click NextLevel");
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void LosingCountsTriesOnTheHudAndOffersReplayOrLevelSelect()
    {
        Play.Level();
        // The catch on this path is stored as one try under LevelTry2, and after the replay the
        // HUD shows one loss mark.
        Play.Do("right", "right", "left", "left", "left", "up", "right", "right", "right", "wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt("LevelTry2"));
        Play.Do("click LooseReplay");
        Assert.NotNull(Play.Find("Loss1"));
        Assert.Null(Play.Find("Loss2"));
        // The second loss goes straight through LoseLevel, and its popup leads back to level
        // select.
        GameManager.Instance.LoseLevel();
        Play.Do("wait 1", "click LooseLevelSelect");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void HudReplaysAndThePauseMenuResumesShowsSettingsAndExits()
    {
        Play.Level();
        // Replay puts the detective back at x 1 and brings up the hero chooser again, hence the
        // DetectiveButton click.
        Play.Do("right", "click Replay");
        Assert.Equal(1, Detective.x);
        // While the pause menu is open input is blocked, so the move is ignored; after Resume the
        // next move takes him to x 2.
        Play.Do("click DetectiveButton", "click Menu", "right");
        Assert.False(InputSystem.Instance.CanInput);
        Assert.Equal(1, Detective.x);
        Assert.True(GameManager.Instance.BlurCamera.enabled);
        Play.Do("click MenuSettings");
        Assert.Null(Play.Find("Resume"));
        Assert.NotNull(Play.Find("MusicOn"));
        Play.Do("click Back", "click Resume", "right");
        Assert.True(GameMenu.Instance == null);
        Assert.Equal(2, Detective.x);
        Play.Do("click Menu", "click Exit");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void WinningTheLastLevelShowsTheComicAndItsPageReturnsToLevelSelect()
    {
        Play.Start();
        // Level16 unlocks the Level15 button (scene 16); winning it shows the comic instead of the
        // score popup and switches music off.
        PlayerPrefs.SetInt("Level16", 1);
        Play.Do("click Play", "click Level15", "click DetectiveButton");
        Play.Do(WinPath);
        Assert.True(ComicsPopup.Instance != null);
        Assert.True(ScorePopup.Instance == null);
        Assert.False(AudioManager.Instance.MusicEnable);
        // The comic panels start at alpha 0 and are opaque three seconds later; the RightPage
        // click returns to level select.
        Assert.Equal(0f, Play.Find("RightPanel1").renderer.material.color.a, 3);
        Play.Do("wait 3");
        Assert.Equal(1f, Play.Find("LeftPanel1").renderer.material.color.a, 3);
        Assert.Equal(1f, Play.Find("RightPanel3").renderer.material.color.a, 3);
        Play.Do("click RightPage", "wait 1");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void TheTutorialHintsAppearAndDissolveOnTimers()
    {
        Play.Start("click Play", "click Level1");
        // The hero chooser of level 1 carries a PlayerSelect hint; after choosing, the tutorial
        // text, the first arrow and a red blink show, the swipe hint appears within two seconds
        // and is gone, with PlayerSelect, four seconds later.
        Assert.NotNull(Play.Find("PlayerSelect"));
        Play.Do("click DetectiveButton");
        Assert.StartsWith("Ok! Great.", TutorialManager.Instance.DetectiveText.text);
        Assert.NotNull(Play.Find("FirstArrow"));
        Assert.NotEqual(Color.white.g, Play.Find("RedBlink").renderer.material.color.g);
        Play.Do("wait 2");
        Assert.NotNull(Play.Find("LeftSwipe"));
        Play.Do("wait 4");
        Assert.Null(Play.Find("LeftSwipe"));
        Assert.Null(Play.Find("PlayerSelect"));
        Play.Do("click Replay");
        // After a replay the McLeft ability click event holds a single handler, so restarting does
        // not stack tutorial subscriptions.
        Assert.Single(PlayerAbility.OnMcLeftAbilityClick.GetInvocationList());
    }

    [Fact]
    public void TheRobotPatrolsItsFloorTurningAtTheEndAndAtTheShaft()
    {
        Play.Level();
        var robot = Play.Find<RobotBehaviour>("RobotL");
        // Over twelve one-second samples the robot reaches x 5 and x 1 but never beyond, and it
        // stands on the x of the TileL3 tile under it.
        var seen = Enumerable.Range(0, 12).Select(i => { Play.Do("wait 1"); return robot.x; }).ToList();
        Assert.Equal(5, seen.Max());
        Assert.Equal(1, seen.Min());
        Assert.Equal(Play.Find("TileL3" + robot.x).transform.position.x, robot.transform.position.x, 3);
    }

    [Fact]
    public void CheatKeysSwitchEveryBeamOffAndClearProgress()
    {
        Play.Level();
        // Ctrl+M turns every beam trap off within three seconds; ctrl+G deletes saved progress,
        // shown by the Level2 key disappearing.
        Play.Do("key ctrl+m", "wait 3");
        Assert.All(GameObject.FindObjectsOfType<BeamTrap>(), beam => Assert.False(beam.IsOnNow()));
        Assert.True(PlayerPrefs.HasKey("Level2"));
        Play.Do("key ctrl+g");
        Assert.False(PlayerPrefs.HasKey("Level2"));
    }

    [Fact]
    public void LeapSwipesAreEnabledAndLogged()
    {
        // The leap command feeds a swipe with direction (0, 1, 0); the log must show the swipe
        // type enabled, its minimum length and the swipe with its vector, compared with carriage
        // returns removed.
        Play.Start("leap 0 1 0");
        var output = Play.Out.ToString();
        Assert.Contains("TYPE_SWIPE enabled", output);
        Assert.Contains("Gesture.Swipe.MinLength = 100", output);
        Assert.Contains("TYPE_SWIPE\n(0, 1, 0)", output.Replace("\r", ""));
    }

    [Fact]
    public void LevelEditingOverlaysDrawTheGridsIconsAndRanges()
    {
        Play.Level();
        // In level 1 the editing overlays record 26 lines, TurnOn and TurnOff icons at x -2 and 2,
        // and a sphere entry starting at (0, -1, 0) with r6, all in Host.Drawn.
        Assert.Equal(26, Host.Drawn.Count(d => d.StartsWith("line")));
        Assert.Contains("icon TurnOn (-2.00, 0.00, 0.00)", Host.Drawn);
        Assert.Contains("icon TurnOff (2.00, 0.00, 0.00)", Host.Drawn);
        Assert.Contains(Host.Drawn, d => d.StartsWith("sphere (0.00, -1.00, 0.00) r6"));
    }
}
