/*
 * Shows or hides each game-state UI element every frame by moving it onto the first
 * StorageComponent's canvas or far to the left. An element with IdealGameState 0 shows in state 0,
 * 2 shows in state 2, and 4 shows in either. Any other value is hidden.
 */
using UnityEngine;
using Unity.Entities;

public class GameStateUISystem : ComponentSystem
{
    private struct UIs
    {
        public readonly int Length;
        public ComponentArray<GameStateUIComponent> GameStateUIComponents;
        public ComponentArray<RectTransform> Transforms;
    }

    private struct GameState
    {
        public readonly int Length;
        public ComponentArray<GameStateComponent> GameStateComponents;
    }

    private struct Storage
    {
        public readonly int Length;
        public ComponentArray<StorageComponent> StorageComponents;
    }

    [Inject] private UIs uis;
    [Inject] private GameState gs;
    [Inject] private Storage storage;

    protected override void OnUpdate()
    {
        for (int i = 0; i < uis.Length; i++) {
            // With several GameStateComponents the last one decides ShouldRender; with none, the
            // previous value is kept.
            for (int j = 0; j < gs.Length; j++)
            {
                if (uis.GameStateUIComponents[i].IdealGameState == 0 && gs.GameStateComponents[j].GameState == 0)
                {
                	uis.GameStateUIComponents[i].ShouldRender = true;
                }else if(uis.GameStateUIComponents[i].IdealGameState == 2 && gs.GameStateComponents[j].GameState == 2)
                {
                	uis.GameStateUIComponents[i].ShouldRender = true;
                }else if (uis.GameStateUIComponents[i].IdealGameState == 4 && (gs.GameStateComponents[j].GameState == 0 || gs.GameStateComponents[j].GameState == 2))
                {
                	uis.GameStateUIComponents[i].ShouldRender = true;
                }
                else
                {
                    uis.GameStateUIComponents[i].ShouldRender = false;
                }
            }

            if (uis.GameStateUIComponents[i].ShouldRender)
            {
                // At least one StorageComponent is needed, since index 0 is read directly.
                uis.Transforms[i].position = storage.StorageComponents[0].Canvas.transform.position;
            }
            else
            {
                // Moving to x = -1000 puts the element off the canvas instead of disabling it.
                uis.Transforms[i].position = new Vector3(-1000, 0, 0);
            }
        }
    }
}
