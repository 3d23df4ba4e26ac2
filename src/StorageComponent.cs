/*
 * Shared prefab references that the systems spawn as effects, plus the canvas whose position UI
 * elements are moved to.
 */
using UnityEngine;

public class StorageComponent : MonoBehaviour
{
	public GameObject PrefabGreenFeather;
	public GameObject PrefabBrownFeather;
	public GameObject PrefabExclamationPoint;
	public GameObject PrefabOrangeBits;
	public GameObject PrefabSmoke;
	public Canvas Canvas;
}
