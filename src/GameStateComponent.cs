/*
 * Game-state number shared by the systems; 0 ends play, 1 runs it.
 */
using UnityEngine;

public class GameStateComponent : MonoBehaviour
{
    public int GameState;
}
