/*
 * Toggles pause on Escape and places the pause menu. Pausing sets Paused and ShouldRender and
 * stops time with timeScale 0, which zeroes Time.deltaTime for the move systems. A second Escape
 * reverses it. Each frame the menu moves onto the first StorageComponent's canvas or to x =
 * -10000.
 */
using UnityEngine;
using Unity.Entities;

public class PauseMenuSystem : ComponentSystem
{
    private struct UIs
    {
        public readonly int Length;
        public ComponentArray<PauseMenuUIComponent> PauseMenuUIComponents;
        public ComponentArray<RectTransform> Transforms;
    }

    private struct Storage
    {
        public readonly int Length;
        public ComponentArray<StorageComponent> StorageComponents;
    }

    [Inject] private UIs uis;
    [Inject] private Storage storage;

    protected override void OnUpdate()
    {
        for (int i = 0; i < uis.Length; i++)
        {
            // The key check sits inside the loop, so every pause menu component toggles on the
            // same press.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.Log(uis.PauseMenuUIComponents[i].ShouldRender);
                if (!uis.PauseMenuUIComponents[i].Paused)
                {
                    uis.PauseMenuUIComponents[i].Paused = true;
                    uis.PauseMenuUIComponents[i].ShouldRender = true;
                    Time.timeScale = 0f;
                    Debug.Log("pausing");
                }
                else
                {
                    uis.PauseMenuUIComponents[i].Paused = false;
                    uis.PauseMenuUIComponents[i].ShouldRender = false;
                    Time.timeScale = 1f;
                }

            }

            if (uis.PauseMenuUIComponents[i].ShouldRender)
            {
                uis.Transforms[i].position = storage.StorageComponents[0].Canvas.transform.position;
            }
            else
            {
                uis.Transforms[i].position = new Vector3(-10000, 0, 0);
            }
        }
    }
}
