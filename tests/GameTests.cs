/*
 * Plays whole games through the Play helpers. Every test starts the engine at the title scene with
 * Play.Title, then presses keys, clicks buttons or sets stick axes. It steps frames with
 * Play.Frames and inspects the players, balls, texts and manager found in the scene. When
 * Play.Title is given a key, it presses that key and steps two frames, so the test begins inside a
 * round. Drive is the only local helper: it holds axes for a fixed number of frames and then
 * zeroes them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void TitleKeysStartGamesOfTwoThreeFourTeamsAndEscapeQuits()
    {
        // The keys give player counts, two per team, so 4 players is two teams. Every player's
        // gamepad index must equal its team index, which means teammates share a pad.
        foreach (var (key, players) in new[] { ("4", 4), ("6", 6), ("8", 8) })
        {
            Play.Title(key);
            Assert.Equal(players, Play.All<Player>().Length);
            Assert.All(Play.All<Player>(), p => Assert.Equal(p.teamIndex, p.gamepadIndex));
        }

        // With no key, Play.Title stops at the title scene, so escape is pressed there, and one
        // frame is enough for it to be handled.
        Play.Title();
        Input.PressKey("escape");
        Play.Frames(1);
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void TitleButtonsStartGamesOnSeparateOrSharedGamepads()
    {
        // Each tuple holds a title button index, the expected player count and whether each player
        // gets its own gamepad. Only button 0 expects four separate pads numbered 1 to 4.
        foreach (var (button, players, separate) in new[] { (0, 4, true), (1, 4, false), (2, 6, false), (3, 8, false) })
        {
            Play.Title();
            // One frame runs before Engine.Buttons is read for the button's rect, and the click
            // lands at the rect's centre. The two frames after it match the wait Play.Title uses
            // after a key.
            Play.Frames(1);
            Rect rect = Engine.Buttons[button].rect;
            Input.Click(rect.x + rect.width / 2, rect.y + rect.height / 2);
            Play.Frames(2);
            Player[] all = Play.All<Player>();
            Assert.Equal(players, all.Length);
            if (separate)
                Assert.Equal(new[] { 1, 2, 3, 4 }, all.Select(p => p.gamepadIndex).OrderBy(i => i));
            else
                Assert.All(all, p => Assert.Equal(p.teamIndex, p.gamepadIndex));
        }
    }

    [Fact]
    public void MMutesAndUnmutesTheMusicAcrossSceneLoads()
    {
        Play.Title();
        Play.Frames(1);
        // The music source sits on the main camera. A mute set on the title must still hold after
        // key 4 starts a game, and m must toggle it there too.
        Assert.False(Camera.main.GetComponent<AudioSource>().mute);
        Input.PressKey("m");
        Play.Frames(1);
        Assert.True(Camera.main.GetComponent<AudioSource>().mute);

        Input.PressKey("4");
        Play.Frames(2);
        Assert.NotNull(Play.Manager);
        Assert.True(Camera.main.GetComponent<AudioSource>().mute);
        Input.PressKey("m");
        Play.Frames(1);
        Assert.False(Camera.main.GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void ARoundStartsWithNamedColouredMappedPlayersAndMirroredBalls()
    {
        Play.Title("4");
        GameManager manager = Play.Manager;
        foreach (Player p in Play.All<Player>())
        {
            Assert.Equal("Team #" + p.teamIndex + "-" + p.playerInTeamIndex, p.name);
            // Colour index is team * 2 + playerInTeamIndex - 3, with both counted from 1. For
            // example, Team #1-1 gets index 0, Team #1-2 gets 1 and Team #2-1 gets 2.
            Assert.Equal(manager.playerColor[p.teamIndex * 2 + p.playerInTeamIndex - 3], p.renderer.material.color);
            Assert.Equal(p.playerInTeamIndex, p.controlStickIndex);
            Assert.Equal(p.playerInTeamIndex, p.buttonIndex);
            Assert.Equal("10", p.scoreText.text);
        }

        Vector3[] balls = Play.All<Ball>().Select(b => b.transform.position).ToArray();
        Assert.Equal(manager.ballSpawnCount, balls.Length);
        foreach (Vector3 ball in balls)
        {
            // Each ball must lie inside the arena radius less the outer spawn offset and keep the
            // minimum spawn distance from every player. It must also have partners mirrored across
            // both axes within 1e-4, so spawns come in symmetric sets.
            Assert.True(ball.magnitude < manager.ArenaRadius - manager.spawnOffsetOuter);
            Assert.All(Play.All<Player>(), p => Assert.True(Vector3.Distance(p.transform.position, ball) >= manager.ballSpawnMinDistance));
            Assert.Contains(balls, b => Vector3.Distance(b, new Vector3(-ball.x, ball.y)) < 1e-4f);
            Assert.Contains(balls, b => Vector3.Distance(b, new Vector3(ball.x, -ball.y)) < 1e-4f);
        }
    }

    [Fact]
    public void AStickMovesItsPlayerAndTheDirectionMarkerPointsAlongIt()
    {
        Play.Title("4");
        Player player = Play.Player(1, 1), teammate = Play.Player(1, 2);
        // Only Team1_1H is held. Team #1-1 must move right from x -5 while keeping y 0.75, and its
        // teammate must stay at x -5. The marker sits 0.8 along the stick's direction.
        Input.SetAxis("Team1_1H", 1);
        Play.Frames(10);

        Assert.True(player.transform.position.x > -4.9f);
        Assert.Equal(0.75f, player.transform.position.y, 3);
        Assert.Equal(-5, teammate.transform.position.x, 3);
        Vector3 marker = player.directionMarker.transform.position - player.transform.position;
        Assert.Equal(0.8f, marker.x, 3);
        Assert.Equal(0, marker.y, 3);
    }

    [Fact]
    public void TouchingABallPicksItUpAndRaisesTheScore()
    {
        Play.Title("4");
        Player player = Play.Player(1, 1);
        Ball ball = Play.All<Ball>()[0];
        // Putting the ball on the player makes them touch on the next frame. The destroyed ball
        // then compares equal to null under Unity's overloaded ==, and the score text goes from 10
        // to 11.
        ball.transform.position = player.transform.position;
        Play.Frames(1);

        Assert.True(ball == null);
        Assert.Equal("11", player.scoreText.text);
    }

    [Fact]
    public void TheAntigravityZonePushesOtherTeamsAwayAndGrowsWithScore()
    {
        Play.Title("4");
        Player player = Play.Player(1, 1), teammate = Play.Player(1, 2), opponent = Play.Player(2, 1);
        // The opponent is placed near Team #1-1, whose zone must push it to larger x and y within
        // ten frames. Team #1-2 is on the same team, so it stays at its spawn (-5, -0.75).
        opponent.transform.position = new Vector3(-4, 2);
        Play.Frames(10);

        Assert.True(opponent.transform.position.x > -4 && opponent.transform.position.y > 2);
        Assert.Equal(new Vector3(-5, -0.75f), teammate.transform.position);
        // Zone scale follows score: 4 at the starting score of 10 and 8 at a score of 20.
        Assert.Equal(4, player.antigravZone.transform.localScale.x, 3);

        player.Score = 20;
        Play.Frames(1);
        Assert.Equal(8, player.antigravZone.transform.localScale.x, 3);
    }

    [Fact]
    public void TheArenaShrinksAndAPlayerOutsideItDies()
    {
        Play.Title("4");
        GameManager manager = Play.Manager;
        // With shrinkSpeed 5, the radius reaches 5 after 50 frames, and each ball's distance from
        // the centre halves along with it. Ten more frames leave every player outside, and each
        // death shows one "Aaargh!" text.
        manager.shrinkSpeed = 5;
        Ball ball = Play.All<Ball>()[0];
        float ballDistance = ball.transform.position.magnitude;
        Play.Frames(50);

        Assert.Equal(5, manager.ArenaRadius, 0.05f);
        Assert.Equal(ballDistance / 2, ball.transform.position.magnitude, 0.05f);
        Assert.Equal(4, Play.All<Player>().Length);

        Play.Frames(10);
        Assert.Empty(Play.All<Player>());
        Assert.Equal(4, Play.Texts.Count(t => t == "Aaargh!"));
    }

    [Fact]
    public void ABackstabArrowKillsTheTeammateAndItsDrainBringsThePowerBack()
    {
        Play.Title("4");
        Player shooter = Play.Player(1, 1), victim = Play.Player(1, 2);
        // A short arrow respawn is set so that two of the shooter's arrows exist after 15 frames.
        shooter.backstabArrowRespawn = 0.2f;
        victim.transform.position = new Vector3(-5, -7);
        // No ball may change a score on the way, so the drain's power is known.
        foreach (Ball ball in Play.All<Ball>())
            Object.Destroy(ball.gameObject);
        Play.Frames(1);
        // Both values are read after one frame with no balls left. The drain is the victim's score
        // times its multiplier, and the shooter should end at its own score plus that.
        float shooterScore = shooter.Score, drained = victim.Score * victim.backstabMultiplier;

        Input.PressButton("Team1Action1");
        Play.Frames(15);
        Assert.Equal(2, Play.All<BackstabArrow>().Count(a => a.owner == shooter));
        Assert.True(victim != null);

        // Kill and drain are separate stages. After the shot and 60 frames in all, the victim is
        // gone and "Backstabbed!" shows. Only 45 frames later do the "+N power!" text and the
        // raised score appear.
        Play.Frames(45);
        Assert.True(victim == null);
        Assert.Contains("Backstabbed!", Play.Texts);

        Play.Frames(45);
        Assert.Contains("+" + drained + " power!", Play.Texts);
        Assert.Equal((shooterScore + drained).ToString(), shooter.scoreText.text);
    }

    [Fact]
    public void GameOverShowsTheWinnerStopsTimeAndRestartsOrLeaves()
    {
        Play.Title("4");
        // Driving both Team 1 players left and Team #2-2 right leaves only Team #2-1, which the
        // win text calls Player #3.
        Drive(-1, "Team1_1H", "Team1_2H");
        Drive(1, "Team2_2H");
        Assert.Equal("Congratulations Player #3!", Play.Manager.wonText.text);
        Assert.True(Play.Manager.wonText.gameObject.activeSelf);
        // After the win, holding the survivor's stick for ten frames leaves it exactly where it
        // stopped.
        Vector3 stopped = Play.Player(2, 1).transform.position;
        Input.SetAxis("Team2_1H", 1);
        Play.Frames(10);
        Assert.Equal(stopped, Play.Player(2, 1).transform.position);

        Input.SetAxis("Team2_1H", 0);
        // Return restarts with four players. With teamWinsPossible set, losing both Team 1 players
        // names Team #2 rather than a single player.
        Input.PressKey("return");
        Play.Frames(2);
        Assert.Equal(4, Play.All<Player>().Length);
        Play.Manager.teamWinsPossible = true;
        Drive(-1, "Team1_1H", "Team1_2H");
        Assert.Equal("Congratulations Team #2!", Play.Manager.wonText.text);

        Input.PressKey("return");
        Play.Frames(2);
        Drive(-1, "Team1_1H", "Team1_2H");
        Drive(1, "Team2_1H", "Team2_2H");
        // After another restart, all four players are driven out, which gives the all-died text.
        Assert.Equal("Seriously? You ALL died?\nWow.", Play.Manager.wonText.text);

        Input.PressKey("escape");
        Play.Frames(1);
        // Escape goes back to the title, and a game started from there must respond to sticks
        // again after the halted game over.
        Assert.Single(Play.All<TitleScreen>());
        Input.PressKey("4");
        Play.Frames(2);
        Input.SetAxis("Team1_1H", 1);
        Play.Frames(10);
        Assert.True(Play.Player(1, 1).transform.position.x > -4.9f);
    }

    // Holds the sticks until their players have left the arena, then lets go.
    static void Drive(float direction, params string[] axes)
    {
        foreach (string axis in axes)
            Input.SetAxis(axis, direction);
        Play.Frames(100);
        foreach (string axis in axes)
            Input.SetAxis(axis, 0);
    }

    [Fact]
    public void DamagingKillsAPlayerRunningIntoItAndRemovesArrows()
    {
        Play.Title("4");
        Player player = Play.Player(2, 1);
        Play.Player(2, 2).transform.position = new Vector3(5, -5);
        Play.Frames(1);
        // Single requires that Team #2-1 owns exactly one arrow after this frame.
        BackstabArrow arrow = Play.All<BackstabArrow>().Single(a => a.owner == player);
        GameObject hazard = new GameObject("hazard");
        hazard.transform.localScale = new Vector3(0.4f, 0.4f, 1);
        // A small collider with Damaging placed on the arrow removes it within one frame. It is
        // then moved to (7, 0.75), in Team #2-1's path as that player is driven right.
        hazard.transform.position = arrow.transform.position;
        hazard.AddComponent<Collider>();
        hazard.AddComponent<Damaging>();
        Play.Frames(1);
        Assert.True(arrow == null);

        hazard.transform.position = new Vector3(7, 0.75f);
        Input.SetAxis("Team2_1H", 1);
        Play.Frames(40);
        Assert.True(player == null);
        Assert.Contains("Aaargh!", Play.Texts);
        Assert.Equal(3, Play.All<Player>().Length);
    }

    [Fact]
    public void ADangerousBackstabZoneKillsOnlyItsOwnersTeammate()
    {
        Play.Title("4");
        Player owner = Play.Player(1, 1), teammate = Play.Player(1, 2), opponent = Play.Player(2, 1);
        GameObject zone = new GameObject("zone");
        // The 3-unit zone is centred on the teammate, and the opponent is placed close by at (-5,
        // -1.5).
        zone.transform.localScale = new Vector3(3, 3, 1);
        zone.transform.position = teammate.transform.position;
        zone.AddComponent<MeshRenderer>();
        zone.AddComponent<Collider>().isTrigger = true;
        BackstabZone backstab = zone.AddComponent<BackstabZone>();
        backstab.owner = owner;
        opponent.transform.position = new Vector3(-5, -1.5f);
        Play.Frames(3);
        Assert.True(teammate != null);
        // While not dangerous, the zone shows alpha 0.2 and kills no one.
        Assert.Equal(0.2f, zone.renderer.material.color.a);

        // Once dangerous, the zone kills only the owner's teammate, adds the teammate's score
        // times its multiplier to the owner, and shows alpha 0.7.
        float expected = owner.Score + teammate.Score * teammate.backstabMultiplier;
        backstab.dangerous = true;
        Play.Frames(2);
        Assert.True(teammate == null);
        Assert.True(opponent != null);
        Assert.Equal(expected.ToString(), owner.scoreText.text);
        Assert.Contains("Backstabbed!", Play.Texts);
        Assert.Equal(0.7f, zone.renderer.material.color.a);
    }
}
