/*
 * Set while the knife is in flight, and cleared when it returns to its start.
 */
using UnityEngine;

public class InputComponent : MonoBehaviour
{
    public bool Sent;
}
