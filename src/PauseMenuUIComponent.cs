/*
 * Pause flag read by InputSystem, and whether the menu is placed on the canvas.
 */
using UnityEngine;

public class PauseMenuUIComponent : MonoBehaviour
{
    public bool Paused;
    public bool ShouldRender;
}
