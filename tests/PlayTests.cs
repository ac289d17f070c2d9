/*
 * Checks gameplay objects frame by frame: background scrolling and the end-of-game result, player
 * and drone bullets, enemy bullets, thrown coins and a rotating object. The first two tests reach
 * a stage through the menus with StartStage. The others build only the objects they need on an
 * empty scene after Reset, together with a Camera. Positions are compared with tolerances or
 * ranges because each frame advances 1/30 s.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Clicks Start, then Stage1, then UpgradeStartButton. The play screen may take several frames
    /// to appear, so it waits for PlayController.Instance rather than running a fixed second.
    /// </summary>
    static GameObject StartStage()
    {
        GameHarness.Start();
        GameHarness.Click("StartButton");
        GameHarness.Click("Stage1");
        Assert.True(Engine.Click(GameHarness.Find("UpgradeStartButton")));
        Assert.True(GameHarness.RunUntil(() => PlayController.Instance != null));
        return PlayController.Instance.gameObject;
    }

    [Fact]
    public void BackgroundScrollsSlowThenNormalStopsWhenPausedOrOverAndEndShowsResult()
    {
        StartStage();
        var background = GameHarness.Find("Background").GetComponent<InfiniteBackground>();
        var material = background.renderer.material;
        // Measures how far the texture offset moves in x during one frame.
        Func<float> step = () =>
        {
            float x = material.mainTextureOffset.x;
            Engine.Frame(GameHarness.FrameTime);
            return material.mainTextureOffset.x - x;
        };
        step();
        Assert.False(PlayController.Instance.StartFire);
        // Before firing starts, one frame moves the offset by exactly slowSpeed. The speed
        // therefore applies per frame, not per second of frame time.
        Assert.Equal(background.slowSpeed, step(), 5);
        Assert.True(GameHarness.RunUntil(() => PlayController.Instance.StartFire));
        Assert.Equal(background.normalSpeed, step(), 5);
        // With timeScale 0 the scroll stops. EndGame then stops it even at normal time scale and
        // turns every gun off.
        Time.timeScale = 0;
        Assert.Equal(0, step());
        Time.timeScale = 1;
        PlayController.Instance.EndGame(true);
        Assert.Equal(0, step());
        Assert.All(PlayController.Instance.guns, g => Assert.False(g.activateGun));
        // A win shows only GoHomeWin, and a later loss replaces it with GoHomeLose.
        GameHarness.Run(1);
        Assert.NotNull(GameHarness.Find("GoHomeWin"));
        Assert.Null(GameHarness.Find("GoHomeLose"));
        PlayController.Instance.EndGame(false);
        GameHarness.Run(1);
        Assert.NotNull(GameHarness.Find("GoHomeLose"));
        Assert.Null(GameHarness.Find("GoHomeWin"));
    }

    [Fact]
    public void BulletsFlyRightStopPastRightEdgeComeBackFromFirePointsAndDronesEase()
    {
        var screen = StartStage();
        Assert.True(GameHarness.RunUntil(() => PlayController.Instance.StartFire));
        // These are the three places a bullet may appear: the player's fire point and the two
        // drones.
        var points = new[] { "FirePoint", "Drone1", "Drone2" }.Select(n => GameHarness.Find(n).transform).ToArray();
        var last = new Dictionary<BulletMove, Vector3?>();
        var back = new HashSet<Transform>();
        // Each frame: a flying bullet moved one step right, a new or reused one sits at its fire point,
        // one just turned off was within a step of the right edge (8.89) plus half its width.
        for (int i = 0; i < 120; i++)
        {
            foreach (var b in screen.GetComponentsInChildren<BulletMove>(true))
            {
                var p = b.transform.position;
                bool seen = last.TryGetValue(b, out var was);
                // A bullet active now and last frame must have moved exactly speed × 1/30 s to the
                // right with y unchanged. For example, a speed of 15 gives 0.5 per frame.
                if (b.gameObject.activeSelf && was.HasValue)
                {
                    Assert.Equal(was.Value.x + b.speed * GameHarness.FrameTime, p.x, 3);
                    Assert.Equal(was.Value.y, p.y, 3);
                }
                else if (b.gameObject.activeSelf)
                {
                    // A bullet that has just become active must sit on one of the three points. If
                    // it was seen before, it is being reused, and its point is recorded.
                    var from = points.Single(f => (f.position - p).magnitude < 0.01f);
                    if (seen)
                        back.Add(from);
                }
                else if (was.HasValue)
                    Assert.InRange(was.Value.x, 8.98f, 9.39f);
                // A null entry marks the bullet as off, so its next appearance counts as a reuse.
                last[b] = b.gameObject.activeSelf ? p : null;
            }
            Engine.Frame(GameHarness.FrameTime);
        }
        // Every fire point must have reused a bullet. No more than 12 bullet objects may appear
        // over the 120 frames.
        Assert.Equal(3, back.Count);
        Assert.InRange(last.Count, 3, 12);

        var drone = GameHarness.Find("Drone1").transform;
        var target = GameHarness.Find("DroneTarget1").transform;
        // Moving the player opens a gap between Drone1 and its target. One frame must close part
        // of the gap but less than half, and two seconds must close it to under 0.05. The drone
        // eases toward the target rather than jumping.
        GameHarness.Find("Player").transform.position += new Vector3(0, 2, 0);
        float d0 = (drone.position - target.position).magnitude;
        Engine.Frame(GameHarness.FrameTime);
        float d1 = (drone.position - target.position).magnitude;
        Assert.True(d1 < d0 && d1 > d0 / 2);
        GameHarness.Run(2);
        Assert.True((drone.position - target.position).magnitude < 0.05f);
    }

    [Fact]
    public void EnemyBulletFliesAtPlayerAndStopsPastLeftEdge()
    {
        GameHarness.Reset();
        new GameObject("Camera").AddComponent<Camera>();
        new GameObject("Player").AddComponent<PlayerController>().transform.position = new Vector3(-6, 2, 0);
        // The EBullet tag marks an enemy shot. It starts at (6, -2) with the player at (-6, 2).
        var go = new GameObject("Shot") { tag = "EBullet" };
        go.transform.position = new Vector3(6, -2, 0);
        var bullet = go.AddComponent<BulletMove>();
        bullet.spriteRender = go.AddComponent<SpriteRenderer>();
        bullet.speed = 6;
        var path = new List<Vector3>();
        // Frames run until the shot turns itself off, capped at 300 frames, which is 10 s.
        for (int i = 0; go.activeSelf && i < 300; i++)
        {
            Engine.Frame(GameHarness.FrameTime);
            path.Add(go.transform.position);
        }
        Assert.False(go.activeSelf);
        // When the shot reaches the player's x, its y must be within 1.5 of the player's y of 2,
        // so the shot was aimed at the player.
        Assert.InRange(path.First(p => p.x <= -6).y, 0.5f, 3.5f);
        // At speed 6 a frame moves about 0.2 units. The last position is at most one step past
        // -9.38, and the frame before it had not yet passed -9.39.
        Assert.InRange(path.Last().x, -9.6f, -9.38f);
        Assert.True(path[path.Count - 2].x > -9.39f);
    }

    [Fact]
    public void CoinIsThrownUpLeftOnEachEnableAndResetsBelowBottomEdge()
    {
        GameHarness.Reset();
        new GameObject("Camera").AddComponent<Camera>();
        var go = new GameObject("Coin");
        var body = go.AddComponent<Rigidbody2D>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Coin>();
        // The coin is checked twice, so re-enabling it must throw it again.
        for (int thrown = 0; thrown < 2; thrown++)
        {
            // The velocity points up and to the left, with x between -9.5 and -6.5 and y between
            // 5.5 and 10.
            Assert.InRange(body.velocity.x, -9.5f, -6.5f);
            Assert.InRange(body.velocity.y, 5.5f, 10f);
            float y = 0, above = 0;
            // After the loop, y and above hold the coin's last two positions before it turned off.
            // The later one is at or below -5.5 and the earlier one is above it, so the coin turns
            // off one frame after crossing that line.
            for (int i = 0; go.activeSelf && i < 300; i++)
            {
                above = y;
                y = go.transform.position.y;
                Engine.Frame(GameHarness.FrameTime);
            }
            Assert.False(go.activeSelf);
            Assert.True(y <= -5.5f && above > -5.5f);
            // Turning off also puts the coin back at the origin, ready for the next throw.
            Assert.Equal(Vector3.zero, go.transform.position);
            go.SetActive(true);
        }
    }

    [Fact]
    public void RotateTurnsByDegreesPerSecondOfDeltaTime()
    {
        GameHarness.Reset();
        var rotate = new GameObject("Spinner").AddComponent<Rotate>();
        rotate.z = 90;
        // z is in degrees per second: 0.5 s at 90 gives 45. With timeScale 0.5, a 1 s frame adds
        // another 45, reaching 90.
        Engine.Frame(0.5f);
        Assert.Equal(45, rotate.transform.localEulerAngles.z, 1);
        Time.timeScale = 0.5f;
        Engine.Frame(1);
        Assert.Equal(90, rotate.transform.localEulerAngles.z, 1);
    }
}
