/*
 * Ends the round when a thrown knife touches a duck. Every frame it checks each duck against each
 * knife by 2D distance. On a hit it freezes and hides the duck and spawns feather effects. It also
 * puts the knife back at its start with Sent cleared and sets every GameStateComponent to 0, the
 * state that InputSystem turns into a restart on the next Fire1 press.
 */
using UnityEngine;
using Unity.Entities;

public class DuckCollisionSystem : ComponentSystem
{
    /// <summary>
    /// Compared against Vector2.Distance, so z is ignored: a duck at (0.3, 2) and a knife at (0,
    /// 2.5) are about 0.58 apart and count as a hit.
    /// </summary>
    private float hitBoxRadius = 0.6f;

    public struct Ducks
    {
        public readonly int Length;
        public ComponentArray<Transform> Transforms;
        public ComponentArray<SpriteRenderer> Sprites;
        public ComponentArray<DuckComponent> DuckComponents;
    }

    private struct GameState
    {
        public readonly int Length;
        public ComponentArray<GameStateComponent> GameStateComponents;
    }

    private struct Knife
    {
        public readonly int Length;
        public ComponentArray<InputComponent> InputComponents;
        public ComponentArray<Transform> Transforms;
    }

    private struct Storage
    {
        public readonly int Length;
        public ComponentArray<StorageComponent> StorageComponents;
    }

    [Inject] private Ducks ducks;
    [Inject] private Knife knife;
    [Inject] private Storage storage;
    [Inject] private GameState gs;

    protected override void OnUpdate()
    {
        for (int i = 0; i < ducks.Length; i++)
        {
            for (int j = 0; j < knife.Length; j++)
            {
                if (Vector2.Distance(ducks.Transforms[i].position, knife.Transforms[j].position) < hitBoxRadius)
                {
                    // Infinity keeps the hit duck frozen until the restart resets FreezeTime to
                    // 0.
                    ducks.DuckComponents[i].FreezeTime = float.PositiveInfinity;
                    ducks.Sprites[i].enabled = false;

                    for (int k = 0; k < storage.Length; k++)
                    {
                        var effect = Object.Instantiate(storage.StorageComponents[k].PrefabGreenFeather);
                        effect.transform.position = ducks.DuckComponents[i].transform.position;
                    }

                    // This is the same rest position and cleared Sent that KnifeMoveSystem uses
                    // when the knife passes the top, but this path never reaches the score
                    // increment.
                    knife.Transforms[j].position = new Vector3(0, -4, 0);
                    knife.InputComponents[j].Sent = false;

                    for (int i1 = 0; i1 < gs.Length; i1++)
                    {
                        gs.GameStateComponents[i1].GameState = 0;
                    }
                    Debug.Log("game over!");
                }
            }
        }
    }
}
