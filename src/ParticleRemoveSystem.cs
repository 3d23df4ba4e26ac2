/*
 * Counts down each particle's Lifetime and destroys its GameObject once the value is at or below
 * zero.
 */
using UnityEngine;
using Unity.Entities;
using System.Collections.Generic;

public class ParticleRemoveSystem : ComponentSystem
{
    private struct Particles
    {
        public readonly int Length;
        public GameObjectArray GameObjects;
        public ComponentArray<ParticleComponent> ParticleComponents;
    }

    [Inject] private Particles particles;

    protected override void OnUpdate()
    {
        float dt = Time.deltaTime;

        List<GameObject> toRemove = new List<GameObject>();

        for (int i = 0; i < particles.Length; i++)
        {
            // Removal comes one frame after the countdown crosses zero: 0.01 seconds left with a
            // 0.016 step becomes -0.006, and the next frame removes it. A Lifetime of 0 goes on
            // the first frame.
            if (particles.ParticleComponents[i].Lifetime > 0)
            {
                particles.ParticleComponents[i].Lifetime -= dt;
            }
            else
            {
                toRemove.Add(particles.GameObjects[i]);
            }
        }

        foreach(GameObject obj in toRemove)
        {
            Object.Destroy(obj);
        }
    }

}
