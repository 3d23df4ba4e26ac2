/*
 * Turns a Fire1 press into game-state changes, ignoring it while the first pause menu is paused.
 * In state 1 it launches each knife and plays its throw sound, and in state 2 it starts play. In
 * state 0 it asks DuckMoveSystem for a restart by setting 3.
 */
using UnityEngine;
using Unity.Entities;

public class InputSystem : ComponentSystem
{
    private float pitchVar = 0.1f, pitch = 1;
    /// <summary>
    /// Throw sound volume ranges from 0.19 to 0.21 and pitch from 0.95 to 1.05.
    /// </summary>
    private float volumeVar = 0.1f, volume = 0.2f;

    private struct Knife
    {
        public readonly int Length;
        public ComponentArray<InputComponent> InputComponents;
        public ComponentArray<AudioSource> Sources;
    }

    [Inject] private Knife knife;

    private struct GameState
    {
        public readonly int Length;
        public ComponentArray<GameStateComponent> GameStateComponents;
    }

    [Inject] private GameState gs;

    private struct Pause
    {
        public readonly int Length;
        public ComponentArray<PauseMenuUIComponent> PauseMenuUIComponents;
    }

    [Inject] private Pause pause;

    protected override void OnUpdate()
    {
        // This reads PauseMenuUIComponents[0], so at least one pause menu component must exist.
        if (Input.GetButtonDown("Fire1") && !pause.PauseMenuUIComponents[0].Paused)
        {
            for (int j = 0; j < gs.Length; j++)
            {
                if(gs.GameStateComponents[j].GameState == 1)
                {
                    for (int i = 0; i < knife.Length; i++)
                    {
                        // The sound only plays for a knife not already in flight, so pressing
                        // again mid-flight is silent and does not restart the throw.
                        if (!knife.InputComponents[i].Sent)
                        {
                            AudioSource source = knife.Sources[i];
                            source.volume = volume * (1 + Random.Range(-volumeVar / 2, volumeVar / 2));
                            source.pitch = pitch * (1 + Random.Range(-pitchVar / 2, pitchVar / 2));
                            source.Play();
                        }
                        knife.InputComponents[i].Sent = true;
                    }
                }else if(gs.GameStateComponents[j].GameState == 2)
                {
                    gs.GameStateComponents[j].GameState = 1;
                }else if(gs.GameStateComponents[j].GameState == 0){
                    gs.GameStateComponents[j].GameState = 3;//restart from game over
                }

            }

        }
    }
}
