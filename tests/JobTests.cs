// One test a job of the game, through the example's scene and systems, then the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class JobTests
{
    /// <summary>
    /// xUnit builds a new JobTests for each test, so every test starts from a fresh GameScene,
    /// whose constructor also resets the shared static scene.
    /// </summary>
    private readonly GameScene scene = new GameScene();

    private InputComponent KnifeInput => scene.Knife.GetComponent<InputComponent>();
    private ScoreComponent Score => scene.ScoreText.gameObject.GetComponent<ScoreComponent>();
    /// <summary>
    /// Effects are copies made by Instantiate, so they carry the prefab's name plus (Clone); the
    /// result is null when none exists.
    /// </summary>
    private static GameObject Effect(string name) => Engine.Scene.FirstOrDefault(o => o.name == name + "(Clone)");
    private void Wait(int frames) => scene.Run("wait " + frames);

    /// <summary>The first click starts play, the second throws.</summary>
    private void Throw()
    {
        scene.Run("click");
        scene.Run("click");
    }

    [Fact]
    public void ClickThrowsOnceWithAVariedSoundButNotWhilePaused()
    {
        // The first click starts play, and the click between the two escapes comes while the game
        // is paused, so it must not throw.
        var sound = scene.Knife.GetComponent<AudioSource>();
        scene.Run("click");
        scene.Run("escape");
        scene.Run("click");
        Assert.False(KnifeInput.Sent);
        scene.Run("escape");
        scene.Run("click");
        scene.Run("click");
        Assert.True(KnifeInput.Sent);
        // The two clicks after unpausing give one play of the knife's sound in all; a volume near
        // 0.2 and a pitch within 0.05 of 1 leave room for a random spread.
        Assert.Equal(1, sound.PlayCount);
        Assert.InRange(sound.volume, 0.19f, 0.21f);
        Assert.InRange(sound.pitch, 0.95f, 1.05f);
    }

    [Fact]
    public void ThrownKnifeRisesAndScoresPastTheTopButStaysOutsideState1()
    {
        Throw();
        // After the throw frame the knife has risen 0.25 from -4, which is 15 units a second at
        // 1/60 s a frame.
        Assert.Equal(-3.75f, scene.Knife.transform.position.y, 3);
        // After 30 frames the knife is at -4 + 30 × 0.25 = 3.5 and still flying; by 34 it would be
        // at 4.5, past the top, so it has been reset, the score counts it, and the orange bits
        // appear at (0, 4).
        Wait(29);
        Assert.True(KnifeInput.Sent);
        Assert.Equal(0, Score.Score);
        Wait(4);
        Assert.Equal(new Vector3(0, -4, 0), scene.Knife.transform.position);
        Assert.False(KnifeInput.Sent);
        Assert.Equal(1, Score.Score);
        Assert.Equal(new Vector3(0, 4, 0), Effect("OrangeBits").transform.position);

        // Back in state 2, a knife marked as sent is not moved at all.
        scene.State.GameState = 2;
        KnifeInput.Sent = true;
        Wait(5);
        Assert.Equal(new Vector3(0, -4, 0), scene.Knife.transform.position);
    }

    [Fact]
    public void ScoreTextShowsTheScoreOnItsObject()
    {
        Score.Score = 12;
        Wait(1);
        Assert.Equal("12", scene.ScoreText.text);
    }

    [Fact]
    public void DucksIdleBelowTheirJoinValueThenQuackJoinTheirLaneAndPatrol()
    {
        // Duck A's JoinValue of 0 is met by a score of 0, while duck B's JoinValue of 2 is not.
        DuckComponent a = scene.Ducks[0], b = scene.Ducks[1];
        var sprite = a.gameObject.GetComponent<SpriteRenderer>();
        var quack = a.gameObject.GetComponent<AudioSource>();
        Wait(1);
        Assert.Equal(1, quack.PlayCount);
        Assert.InRange(quack.volume, 0.475f, 0.525f);
        // One frame in, A has quacked once at about half volume and aims for x -3 on its own y of
        // 2, while B idles slowly with a wait of 1 to 2.
        Assert.Equal(new Vector3(-3, 2, 0), a.Target);
        Assert.Equal(0.25f, b.SpeedMultiplier);
        Assert.InRange(b.IdleWait, 1f, 2f);

        float minX = 0, maxX = 0;
        // 600 frames is 10 s; B wanders within 2 on x and 1 on y of its idle spot (4.5, -1), and A
        // faces right exactly when its x grows.
        for (int i = 0; i < 600; i++)
        {
            float x = a.transform.position.x;
            Wait(1);
            Assert.InRange(b.transform.position.x, 2.5f, 6.5f);
            Assert.InRange(b.transform.position.y, -2f, 0f);
            if (a.transform.position.x != x) Assert.Equal(a.transform.position.x > x, sprite.flipX);
            // Any exclamation mark sits at y 2.75, which is 0.75 above A's row.
            if (Effect("ExclamationPoint") is GameObject mark) Assert.Equal(2.75f, mark.transform.position.y);
            if (!a.InTrack) continue;
            Assert.Equal(2f, a.transform.position.y);
            minX = Math.Min(minX, a.transform.position.x);
            maxX = Math.Max(maxX, a.transform.position.x);
        }
        // Both ends start at 0, so these pass only if A's patrol reached x -3 and x 3 along y 2;
        // the unchanged quack count shows A quacks only on joining.
        Assert.Equal(-3f, minX);
        Assert.Equal(3f, maxX);
        Assert.Equal(1, quack.PlayCount);

        // A score of 2 meets B's JoinValue; in both ducks the target's y equals the Layer and x is
        // 3 on the idle spot's side.
        Score.Score = 2;
        Wait(1);
        Assert.True(b.MovingToTrack);
        Assert.Equal(new Vector3(3, 0, 0), b.Target);
    }

    [Fact]
    public void KnifeMeetingADuckHidesAndFreezesItAndEndsTheRound()
    {
        // A waits at (0, 1) with FreezeTime set, and the knife, climbing 0.25 a frame from -4,
        // reaches y 1 about 20 frames after the throw.
        var a = scene.Ducks[0];
        a.transform.position = new Vector3(0, 1, 0);
        a.FreezeTime = 5;
        Throw();
        Wait(30);
        // The hit ends the round in state 0, hides the duck, drops green feathers where it was,
        // resets the knife and logs game over.
        Assert.Equal(0, scene.State.GameState);
        Assert.False(a.gameObject.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(new Vector3(0, 1, 0), a.transform.position);
        Assert.Equal(new Vector3(0, 1, 0), Effect("GreenFeather").transform.position);
        Assert.Equal(new Vector3(0, -4, 0), scene.Knife.transform.position);
        Assert.False(KnifeInput.Sent);
        Assert.Contains("game over!", Debug.Lines);
        // 6000 frames is 100 s, far past the FreezeTime of 5, yet the duck has not moved.
        Wait(6000);
        Assert.Equal(new Vector3(0, 1, 0), a.transform.position);
    }

    [Fact]
    public void HitRadiusIsUnder06OnXAndYWithZIgnored()
    {
        // Duck B idles at (4.5, -1): an x offset of 0.59 hits, a y offset of -0.61 misses, and 9
        // on z does not stop a 0.3 y offset from hitting.
        foreach (var (offset, hit) in new[] { (new Vector3(0.59f, 0, 0), true), (new Vector3(0, -0.61f, 0), false), (new Vector3(0, 0.3f, 9), true) })
        {
            // Each case needs a fresh scene because a hit ends the round; even in state 2, before
            // any click, a hit sets state 0.
            var test = new GameScene();
            var duck = test.Ducks[1];
            duck.FreezeTime = 5;
            test.Knife.transform.position = duck.transform.position + offset;
            test.Frame();
            Assert.Equal(hit ? 0 : 2, test.State.GameState);
        }
    }

    [Fact]
    public void ClickStartsPlayAndAfterGameOverRestartsDucksAndScore()
    {
        var b = scene.Ducks[1];
        var sprite = b.gameObject.GetComponent<SpriteRenderer>();
        scene.Run("click");
        Assert.Equal(1, scene.State.GameState);
        // A score of 3 meets B's JoinValue of 2, so B is on its way when the knife is put on it.
        Score.Score = 3;
        Wait(10);
        b.FreezeTime = 5;
        var hitAt = b.transform.position;
        scene.Knife.transform.position = hitAt;
        Wait(1);
        Assert.Equal(0, scene.State.GameState);
        Assert.False(sprite.enabled);

        // Clicking in state 0 starts a new round: the score returns to zero, B is shown and
        // unfrozen, smoke appears where it was hit, and B and C aim at their idle spots again.
        scene.Run("click");
        Assert.Equal(1, scene.State.GameState);
        Assert.Equal(0, Score.Score);
        Assert.True(sprite.enabled);
        Assert.Equal(0f, b.FreezeTime);
        Assert.Equal(hitAt, Effect("Smoke").transform.position);
        Assert.Equal(b.IdleSpot.position, b.Target);
        Assert.Equal(scene.Ducks[2].IdleSpot.position, scene.Ducks[2].Target);
    }

    [Fact]
    public void StatePanelsSitOnTheCanvasInTheirStatesAndAreParkedOtherwise()
    {
        var canvas = scene.Storage.Canvas.transform.position;
        // TitlePanel (4) shows in states 2 and 0 alongside that state's own panel, and no panel
        // shows in state 1; parked panels sit at (-1000, 0, 0).
        foreach (var (state, shown) in new[] { (2, new[] { 2, 4 }), (1, new int[0]), (0, new[] { 0, 4 }) })
        {
            scene.State.GameState = state;
            Wait(1);
            foreach (var panel in scene.Panels)
                Assert.Equal(shown.Contains(panel.IdealGameState) ? canvas : new Vector3(-1000, 0, 0), panel.transform.position);
        }
    }

    [Fact]
    public void EscapeOrResumeUnpausesWhatEscapePausedAndQuitEndsTheGame()
    {
        var menu = scene.PauseMenu.pauseMenu;
        Throw();
        // Both ways out of pause are checked in turn on the same thrown knife.
        foreach (var unpause in new[] { "escape", "resume" })
        {
            scene.Run("escape");
            Assert.True(menu.Paused);
            // Pausing sets timeScale to 0, so the stub's deltaTime is 0 and ten frames move
            // neither knife nor duck.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(scene.Storage.Canvas.transform.position, menu.transform.position);
            var knifeAt = scene.Knife.transform.position;
            var duckAt = scene.Ducks[0].transform.position;
            Wait(10);
            Assert.Equal(knifeAt, scene.Knife.transform.position);
            Assert.Equal(duckAt, scene.Ducks[0].transform.position);

            scene.Run(unpause);
            Assert.False(menu.Paused);
            Assert.Equal(1f, Time.timeScale);
            // Unpausing parks the menu at (-10000, 0, 0).
            Assert.Equal(new Vector3(-10000, 0, 0), menu.transform.position);
        }
        // Quit makes Run return false, which is the signal Main uses to stop.
        Assert.False(scene.Run("quit"));
    }

    [Fact]
    public void EffectsAreDestroyedOnceTheirLifetimeRunsOut()
    {
        // A lifetime of 1 s is 60 frames, so the smoke is still present after 59 frames and gone
        // by 62.
        var smoke = Object.Instantiate(scene.Storage.PrefabSmoke);
        Wait(59);
        Assert.Contains(smoke, Engine.Scene);
        Wait(3);
        Assert.DoesNotContain(smoke, Engine.Scene);
    }
}
