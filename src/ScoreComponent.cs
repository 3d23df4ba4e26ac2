/*
 * Round score, raised by KnifeMoveSystem and zeroed on restart.
 */
using UnityEngine;

public class ScoreComponent : MonoBehaviour
{
    public int Score;
}
