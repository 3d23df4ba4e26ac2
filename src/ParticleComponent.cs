/*
 * Seconds left before ParticleRemoveSystem destroys this object.
 */
using UnityEngine;

public class ParticleComponent : MonoBehaviour
{
    public float Lifetime;
}
