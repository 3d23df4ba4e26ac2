/*
 * Game state a UI element belongs to, and whether GameStateUISystem shows it.
 */
using UnityEngine;

public class GameStateUIComponent : MonoBehaviour
{
    public int IdealGameState;
    public bool ShouldRender;
}
