/*
 * Tuning for one wheel; each Vector2 holds a min and max that CameraFixed blends by upgrade level.
 */
using UnityEngine;

[System.Serializable]
public class carWheels
{
    public bool useMotor;
    public float speed = -2000;
    public float power = 200;
    public Vector2 anchors = new Vector2(-0.34f, -0.3f);
    public Vector2 damping = new Vector2(0.5f, 0.83f);
    public Vector2 frequency = new Vector2(3.7f, 8f);
}
