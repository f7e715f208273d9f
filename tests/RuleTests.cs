/*
 * Pins down single rules inside level 1 by forcing game state directly (cell types, SwitchState,
 * button delays, hero coordinates, PlayerPrefs) and then calling one game method or giving a few
 * moves. Each theory row is one case of a rule with its expected result. The detective starts at x
 * 1 on floor 4.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules the jobs rest on: moves, lifts, buttons, traps, winning, losing and level buttons.</summary>
public class RuleTests
{
    /// <summary>
    /// RoomCells is indexed by floor and FloorCell by x. Two lefts stop at the edge, x 0; with the
    /// cell at x 2 emptied, the step right is refused; on floor 2 the second right is stopped at x
    /// 1.
    /// </summary>
    [Theory]
    [InlineData("left left", false, 0, 4)]
    [InlineData("right", true, 1, 4)]
    [InlineData("left up right right", false, 1, 2)]
    public void AHeroIsStoppedByTheRoomsEdgeAnEmptyCellOrAClosedWall(string moves, bool emptyNext, int x, int y)
    {
        Play.Level();
        if (emptyNext) Detective.MyRoom.RoomCells[4].FloorCell[2].TypeCell = RoomType.None;
        Play.Do(moves.Split(' '));
        Assert.Equal(new[] { x, y }, new[] { Detective.x, Detective.y });
    }

    [Theory]
    [InlineData("Right Right Right", 4, 4)]
    [InlineData("Left Up Right", 0, 2)]
    public void MovesGivenDuringAStepAreQueuedAndPlayedInOrder(string buttons, int x, int y)
    {
        Play.Level();
        foreach (var button in buttons.Split(' '))
        {
            Host.ButtonsUp.Add(button);
            Host.Frame();
        }
        // Three seconds of frames let every queued step finish before the position is read.
        Game.Frames(3);
        Assert.Equal(new[] { x, y }, new[] { Detective.x, Detective.y });
    }

    /// <summary>
    /// Up from floor 4 stops at 2 and a second up goes no higher; down, or leaving and re-entering
    /// the lift, ends on floor 4. Marking x 2 on floor 4 LiftNotStop makes the step right fall,
    /// ending on floor 4.
    /// </summary>
    [Theory]
    [InlineData("left up", 2, false)]
    [InlineData("left up up", 2, false)]
    [InlineData("left up down", 4, false)]
    [InlineData("left up right left", 4, false)]
    [InlineData("right", 4, true)]
    public void LiftsStopAtTheNextStopAndAFallEndsOnTheLiftBelowOrTheBottomFloor(string moves, int floor, bool bottomShaft)
    {
        Play.Level();
        if (bottomShaft) Detective.MyRoom.RoomCells[4].FloorCell[2].TypeCell = RoomType.LiftNotStop;
        Play.Do(moves.Split(' '));
        Play.Do("wait 1");
        Assert.Equal(floor, Detective.y);
        Assert.Equal(Play.Find("LiftL").transform.position.y + 0.1f, Detective.transform.position.y, 2);
    }

    [Fact]
    public void ALiftChangerLeavesALiftAlreadyAtItsFloor()
    {
        // With the lift already at the changer's floor, the lift does not move and the cell at x 0
        // of floor 2 stays a PlaceForLift.
        Play.Level();
        var lift = Play.Find("LiftL").transform;
        var y = lift.position.y;
        Play.Find<LiftChanger>("LiftChangerL").On();
        Play.Do("wait 2");
        Assert.Equal(y, lift.position.y);
        Assert.Equal(RoomType.PlaceForLift, Detective.MyRoom.RoomCells[2].FloorCell[0].TypeCell);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AFloorButtonSwitchesItsTrapsToTheirStateAndBackOnRelease(bool state)
    {
        Play.Level();
        var button = Play.Find<GameButton>("ButtonL");
        var beam = Play.Find<BeamTrap>("BeamL");
        var wall = Play.Find<BlockTrap>("WallL");
        // Both SwitchState entries get the parameter so beam and wall follow alike: On gives each
        // trap that state, Off the opposite.
        button.SwitchState[0] = button.SwitchState[1] = state;
        button.On();
        Play.Do("wait 1");
        Assert.Equal(new[] { state, state }, new[] { beam.IsOnNow(), wall.IsOnNow() });
        button.Off();
        Play.Do("wait 1");
        Assert.Equal(new[] { !state, !state }, new[] { beam.IsOnNow(), wall.IsOnNow() });
    }

    [Fact]
    public void AnAutomaticButtonReleasesOnlyOnceNobodyStandsOnIt()
    {
        Play.Level();
        var button = Play.Find<GameButton>("AutoButtonL");
        // Both automatic delays drop to 2: four seconds standing on the button keep it on, and it
        // releases only after the detective steps off.
        button.TimeDelay = Play.Find<GameButton>("AutoButtonR").TimeDelay = 2;
        Play.Do("right", "right", "right", "right", "wait 4");
        Assert.True(button.IsOn);
        Play.Do("left", "wait 3");
        Assert.False(button.IsOn);
    }

    [Fact]
    public void AWallDoesNotCloseOnAHeroStandingInItButClosesOnceHeLeaves()
    {
        Play.Level();
        // This path leaves the detective in WallL's cell; the wall stays open while he stands
        // there and closes within a second of his step left.
        Play.Do("right", "right", "left", "left", "left", "up", "right", "right");
        var wall = Play.Find<BlockTrap>("WallL");
        wall.On();
        Play.Do("wait 1");
        Assert.False(wall.IsOnNow());
        Play.Do("left", "wait 1");
        Assert.True(wall.IsOnNow());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AHeroIsCaughtOnlyByALiveBeam(bool live)
    {
        Play.Level();
        // With SwitchState[0] of ButtonL true, the first two steps turn BeamL live and the third
        // walks into it; by default the beam goes off instead.
        if (live) Play.Find<GameButton>("ButtonL").SwitchState[0] = true;
        Play.Do("right", "right", "right", "wait 2");
        Assert.Equal(live, LoosePopup.Instance != null);
    }

    /// <summary>
    /// Positions are set directly before CheckWinCell: only the detective at x 5 with the girl at x
    /// 0, both on floor 2, wins; one cell or floor off does not.
    /// </summary>
    [Theory]
    [InlineData(5, 2, 0, 2, true)]
    [InlineData(5, 2, 0, 4, false)]
    [InlineData(4, 2, 0, 2, false)]
    [InlineData(5, 2, 1, 2, false)]
    public void ALevelIsWonWithBothOnTheWinFloorTheDetectiveAtWinCellAndTheGirlAtZero(int dx, int dy, int gx, int gy, bool won)
    {
        Play.Level();
        Detective.x = dx;
        Detective.y = dy;
        Girl.x = gx;
        Girl.y = gy;
        GameManager.Instance.CheckWinCell();
        Play.Do("wait 2");
        Assert.Equal(won, ScorePopup.Instance != null);
    }

    /// <summary>
    /// Rows: a first win with no stars saves 0|1 and unlocks Level3; a worse win keeps 0|3; a
    /// better one raises 1|1 to 1|3, keeping the first number. Neither later row is a first win, so
    /// Level3 stays unset.
    /// </summary>
    [Theory]
    [InlineData("", 0, 0, "4500", "0|1", true)]
    [InlineData("0|3", 2, 1, "5000", "0|3", false)]
    [InlineData("1|1", 3, 2, "5500", "1|3", false)]
    public void AWinScoresSavesStarsOnlyWhenBetterAndUnlocksOnlyOnTheFirstWin(string saved, int stars, int tries, string score, string savedAfter, bool unlocked)
    {
        Play.Level();
        if (saved != "") PlayerPrefs.SetString("Win2", saved);
        PlayerPrefs.SetInt("LevelTry2", tries);
        GameManager.Instance.StartPicked = stars;
        GameManager.Instance.OnWin();
        Play.Do("wait 2");
        Assert.Equal(score, ScorePopup.Instance.ScoreText.text);
        Assert.Equal(savedAfter, PlayerPrefs.GetString("Win2"));
        Assert.Equal(unlocked, PlayerPrefs.HasKey("Level3"));
    }

    /// <summary>
    /// With tries at 1 a loss reloads level 1 (scene 2) and stores 2; at 3 it returns to level
    /// select (scene 1) and resets the count to 0, with or without an earlier win.
    /// </summary>
    [Theory]
    [InlineData(1, false, 2, 2)]
    [InlineData(3, false, 1, 0)]
    [InlineData(3, true, 1, 0)]
    public void ALossIsCountedAndWithThreeCountedReturnsToLevelSelect(int tries, bool wonBefore, int scene, int triesAfter)
    {
        Play.Level();
        PlayerPrefs.SetInt("LevelTry2", tries);
        if (wonBefore) PlayerPrefs.SetString("Win2", "0|1");
        GameManager.Instance.LoseLevel();
        Play.Do("wait 1");
        Assert.Equal(scene, Application.loadedLevel);
        Assert.Equal(triesAfter, PlayerPrefs.GetInt("LevelTry2"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void TheHudShowsAMarkForEachLoss(int tries)
    {
        Play.Level();
        PlayerPrefs.SetInt("LevelTry2", tries);
        Play.Do("click Replay");
        Assert.Equal(tries, new[] { "Loss1", "Loss2", "Loss3" }.Count(n => Play.Find(n) != null));
    }

    [Fact]
    public void NewStarsAnimateOnlyOnTheFirstVisitToLevelSelect()
    {
        Play.Start();
        PlayerPrefs.SetInt("Level2", 1);
        PlayerPrefs.SetString("Win2", "0|2");
        Play.Do("click Play", "wait 2");
        var level1 = Play.Find("Level1").transform;
        Assert.True(level1.FindChild("Fizz2").gameObject.activeSelf);
        Assert.False(level1.FindChild("Fizz3").gameObject.activeSelf);
        Play.Do("click Level1", "click DetectiveButton", "click Menu", "click Exit", "wait 2");
        level1 = Play.Find("Level1").transform;
        Assert.False(level1.FindChild("Fizz1").gameObject.activeSelf);
        Assert.True(level1.FindChild("Star2").gameObject.activeSelf);
    }
}
