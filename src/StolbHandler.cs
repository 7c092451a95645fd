using UnityEngine;

/// <summary>
/// A pole; MeshGen strings its two wires to the previous pole.
/// </summary>
public class StolbHandler : MonoBehaviour {
	public LineRenderer wire1;
	public LineRenderer wire2;
}
