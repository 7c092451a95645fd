/*
 * Stores an object reference, flag, number and index, with no behavior.
 */
using UnityEngine;

public class GameObjectHandler : MonoBehaviour {
	public GameObject obj;
	public bool flag;
	public float val;
	public int index;
}
