/*
 * Flies every launched knife straight up while the game state is 1 and scores it when it passes
 * the top. A knife crossing y = 4 goes back to (0, -4, 0) with Sent cleared. It also adds one to
 * every ScoreComponent and spawns an orange-bits effect at the top. In any other state a launched
 * knife stays where it is.
 */
using UnityEngine;
using Unity.Entities;

public class KnifeMoveSystem : ComponentSystem
{
    private struct Knife
    {
        public readonly int Length;
        public ComponentArray<Transform> Transforms;
        public ComponentArray<InputComponent> InputComponents;
    }

    private struct Scores
    {
        public readonly int Length;
        public ComponentArray<ScoreComponent> ScoreComponents;
    }

    private struct Storage
    {
        public readonly int Length;
        public ComponentArray<StorageComponent> StorageComponents;
    }

    private struct GameState
    {
        public readonly int Length;
        public ComponentArray<GameStateComponent> GameStateComponents;
    }

    [Inject] private Knife knife;
    [Inject] private Scores score;
    [Inject] private Storage storage;
    [Inject] private GameState gs;

    /// <summary>
    /// At 15 units per second the climb from -4 to 4 takes about 0.53 seconds.
    /// </summary>
    private float speed = 15f;

    protected override void OnUpdate()
	{
        float dt = Time.deltaTime;
		
		for (int i = 0; i < knife.Length; i++)
        {
            for (int j = 0; j < gs.Length; j++)
            {
                // Time.deltaTime is 0 while the pause menu has time scale 0, so a knife in flight
                // halts during a pause.
                if (knife.InputComponents[i].Sent && gs.GameStateComponents[j].GameState == 1)
                {

                    knife.Transforms[i].position += new Vector3(0, speed * dt, 0);
                    if (knife.Transforms[i].position.y > 4)
                    {
                        knife.Transforms[i].position = new Vector3(0, -4, 0);
                        knife.InputComponents[i].Sent = false;

                        for (int j1 = 0; j1 < score.Length; j1++)
                        {
                            score.ScoreComponents[j1].Score++;
                        }

                        for (int k = 0; k < storage.Length; k++)
                        {
                            var effect = Object.Instantiate(storage.StorageComponents[k].PrefabOrangeBits);
                            effect.transform.position = new Vector3(0f, 4f);
                        }
                    }
                }
            }

        }
    }
}
