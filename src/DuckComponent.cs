/*
 * Per-duck movement state read and written by DuckMoveSystem, with FreezeTime also set by
 * DuckCollisionSystem.
 */
using UnityEngine;

public class DuckComponent : MonoBehaviour
{
    public float Speed;
    public int JoinValue;
    public Vector3 Target;
    public int Layer;
    public bool InTrack;
    public bool MovingToTrack;
    public Transform IdleSpot;
    public float SpeedMultiplier;
    public float IdleWait;
    public float FreezeTime;

}
