// The start: does the engine host's part. It builds the scene's objects in code, creates the
// game's systems, runs frames of 1/60 s and takes typed commands, printing what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Entities;
using UnityEngine;

/// <summary>
/// Holds the scene the host builds, keeps the objects that commands and Screen read back, and keeps
/// the systems each frame runs over Engine.Scene.
/// </summary>
public class GameScene
{
    public readonly GameObject Knife;
    public readonly List<DuckComponent> Ducks = new List<DuckComponent>();
    public readonly GameStateComponent State;
    public readonly StorageComponent Storage;
    public readonly TextMeshProUGUI ScoreText;
    public readonly List<GameStateUIComponent> Panels = new List<GameStateUIComponent>();
    public readonly PauseMenuScript PauseMenu;
    /// <summary>
    /// Only the Application.quitting handler added in the constructor sets this, and Run returns
    /// its negation.
    /// </summary>
    public bool Quit;

    /// <summary>
    /// Engine.Frame updates these in array order every frame, and they work on the same scene
    /// components, so a later system sees what earlier ones changed in that same frame.
    /// </summary>
    private readonly ComponentSystem[] systems =
    {
        new InputSystem(), new PauseMenuSystem(), new KnifeMoveSystem(), new DuckMoveSystem(),
        new DuckCollisionSystem(), new ScoreUpdateSystem(), new GameStateUISystem(), new ParticleRemoveSystem(),
    };

    public GameScene()
    {
        // Engine.Scene, Time.timeScale and the log are static, so clearing them first keeps
        // objects from any earlier GameScene, such as another test's, out of this one's systems
        // and Screen.
        Engine.NewScene();
        Knife = new GameObject("Knife");
        Knife.transform.position = new Vector3(0, -4, 0);
        Knife.AddComponent<InputComponent>();
        Knife.AddComponent<AudioSource>();

        AddDuck("DuckA", new Vector3(-4.5f, 2), 2, 0);
        AddDuck("DuckB", new Vector3(4.5f, -1), 0, 2);
        AddDuck("DuckC", new Vector3(-4.5f, -2), -2, 4);

        State = new GameObject("GameState").AddComponent<GameStateComponent>();
        // Play begins in state 2, the state listed for TapToStartPanel below.
        State.GameState = 2;

        Storage = new GameObject("Storage").AddComponent<StorageComponent>();
        // Lifetimes are in seconds: at 1/60 s a frame, OrangeBits lasts 30 frames and the others
        // 60.
        Storage.PrefabGreenFeather = Prefab("GreenFeather", 1f);
        Storage.PrefabBrownFeather = Prefab("BrownFeather", 1f);
        Storage.PrefabExclamationPoint = Prefab("ExclamationPoint", 1f);
        Storage.PrefabOrangeBits = Prefab("OrangeBits", 0.5f);
        Storage.PrefabSmoke = Prefab("Smoke", 1f);
        var canvas = new GameObject("Canvas");
        // The RectTransform replaces the object's Transform, and Screen treats any other
        // RectTransform object at exactly (400, 300, 0) as shown on the canvas.
        canvas.AddComponent<RectTransform>().position = new Vector3(400, 300, 0);
        Storage.Canvas = canvas.AddComponent<Canvas>();

        var score = new GameObject("ScoreText");
        ScoreText = score.AddComponent<TextMeshProUGUI>();
        score.AddComponent<ScoreComponent>();

        // Each panel names the game state it belongs to in IdealGameState.
        foreach (var (name, state) in new[] { ("GameOverPanel", 0), ("TapToStartPanel", 2), ("TitlePanel", 4) })
        {
            var panel = new GameObject(name);
            panel.AddComponent<RectTransform>();
            Panels.Add(panel.AddComponent<GameStateUIComponent>());
            Panels.Last().IdealGameState = state;
        }

        var pause = new GameObject("PauseMenu");
        pause.AddComponent<RectTransform>();
        PauseMenu = pause.AddComponent<PauseMenuScript>();
        // The menu's script and its UI component share one object, so that object's RectTransform
        // position is what Screen compares with the canvas.
        PauseMenu.pauseMenu = pause.AddComponent<PauseMenuUIComponent>();
        // The stub's Application.Quit raises this event, which is how the quit command ends Run
        // and Main's loop.
        Application.quitting += () => Quit = true;
    }

    /// <summary>
    /// The idle spot is a separate scene object whose Transform the duck keeps, and the duck starts
    /// both placed at that spot and aiming for it.
    /// </summary>
    private void AddDuck(string name, Vector3 idleSpot, int layer, int joinValue)
    {
        var duck = new GameObject(name);
        duck.transform.position = idleSpot;
        duck.AddComponent<SpriteRenderer>();
        duck.AddComponent<Animator>();
        duck.AddComponent<AudioSource>();
        var dc = duck.AddComponent<DuckComponent>();
        dc.IdleSpot = new GameObject(name + "IdleSpot").transform;
        dc.IdleSpot.position = idleSpot;
        dc.Target = idleSpot;
        dc.Layer = layer;
        dc.JoinValue = joinValue;
        dc.SpeedMultiplier = 1;
        Ducks.Add(dc);
    }

    /// <summary>
    /// The prefab leaves the scene right after it is made, so no system or Screen sees it; only
    /// copies made by Instantiate, named with (Clone), take part.
    /// </summary>
    private static GameObject Prefab(string name, float lifetime)
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<ParticleComponent>().Lifetime = lifetime;
        Engine.Scene.Remove(prefab);
        return prefab;
    }

    /// <summary>One frame of 1/60 s with the given buttons and keys down.</summary>
    public void Frame(params object[] pressed) => Engine.Frame(1f / 60, systems, pressed);

    /// <summary>Runs one typed command; false once the game has quit.</summary>
    public bool Run(string command)
    {
        // Repeated spaces are dropped, so "wait   3" still gives two words; an empty line gives no
        // words, FirstOrDefault yields null, and the help text prints.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click": Frame("Fire1"); break;
            case "escape": Frame(KeyCode.Escape); break;
            // Resume acts outside a frame, so one frame follows to let the systems respond; quit
            // runs no frame.
            case "resume": PauseMenu.Resume(); Frame(); break;
            case "quit": PauseMenu.Quit(); break;
            // Anything but one integer argument, such as "wait" or "wait x", falls to the help
            // text, and a negative count runs no frames.
            case "wait" when words.Length == 2 && int.TryParse(words[1], out int frames):
                for (int i = 0; i < frames; i++) Frame();
                break;
            default: Console.WriteLine("commands: click, escape, resume, quit, wait N"); break;
        }
        return !Quit;
    }

    /// <summary>What the screen shows, then what was logged since the last call.</summary>
    public string Screen()
    {
        var canvas = Storage.Canvas.transform.position;
        var lines = new List<string>
        {
            $"state {State.GameState}, score text \"{ScoreText.text}\"",
            $"knife {Knife.transform.position}{(Knife.GetComponent<InputComponent>().Sent ? " thrown" : "")}",
        };
        lines.AddRange(Ducks.Select(d => $"{d.gameObject.name} {d.transform.position} "
            + (d.gameObject.GetComponent<SpriteRenderer>().enabled ? "shown" : "hidden")));
        // The canvas object itself is left out; panels and the pause menu count only while their
        // position equals the canvas's exactly, so parked ones are not listed.
        lines.Add("on canvas: " + string.Join(", ", Engine.Scene.Where(o => o.GetComponent<Canvas>() == null
            && o.transform is RectTransform && o.transform.position.Equals(canvas)).Select(o => o.name)));
        // Prefabs were removed from the scene, so this lists only live effect copies.
        lines.Add("effects: " + string.Join(", ", Engine.Scene.Where(o => o.GetComponent<ParticleComponent>() != null)
            .Select(o => $"{o.name} {o.transform.position}")));
        // Draining the log here means each Screen shows only the lines logged since the previous
        // call.
        lines.AddRange(Debug.Lines.Select(l => "log: " + l));
        Debug.Lines.Clear();
        return string.Join(Environment.NewLine, lines);
    }

    public static void Main()
    {
        var scene = new GameScene();
        // The first screen already reflects one frame of the systems.
        scene.Frame();
        Console.WriteLine(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            bool running = scene.Run(line);
            Console.WriteLine($"> {line}{Environment.NewLine}{scene.Screen()}");
            // The screen after quit is still printed before the loop stops; the end of input also
            // ends the loop.
            if (!running) break;
        }
    }
}
