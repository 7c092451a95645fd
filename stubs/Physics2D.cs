// Stand-in for the Unity engine's 2D physics types: data only, no simulation (the host moves bodies and sends collisions).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public Vector2 centerOfMass;
        public float angularDrag = 0.05f;
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public struct JointSuspension2D
    {
        public float dampingRatio;
        public float frequency;
    }

    public class WheelJoint2D : Component
    {
        public Rigidbody2D connectedBody;
        public Vector2 anchor;
        public JointMotor2D motor = new JointMotor2D { maxMotorTorque = 10000 };
        public JointSuspension2D suspension = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2 };
        public bool useMotor;
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
    }

    public class Collider2D : Component
    {
        public PhysicsMaterial2D sharedMaterial;
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class EdgeCollider2D : Collider2D
    {
        // Local to the transform.
        public Vector2[] points = new Vector2[0];
    }

    // Built by the host when it reports a collision.
    public class Collision2D
    {
        public GameObject gameObject;
        public Vector2 relativeVelocity;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public float distance;
        public Collider2D collider;
    }

    public struct LayerMask
    {
        // Filled by the host: layer name -> layer number.
        internal static Dictionary<string, int> layers = new Dictionary<string, int>();

        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out int l) ? l : -1;
    }

    public static class Physics2D
    {
        // Edge points are offset by transform.position only (rotation and scale ignored).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = default;
            Vector2 d = direction.normalized;
            if (d == Vector2.zero) return best;
            float bestT = float.PositiveInfinity;
            // Only edge colliders are searched, so circle and other colliders are never hit in
            // this stub, unlike Unity, whose Physics2D.Raycast tests every 2D collider on the
            // layers in the mask.
            foreach (EdgeCollider2D c in Object.FindObjectsOfType<EdgeCollider2D>())
            {
                int layer = c.gameObject.layer;
                if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) continue;
                Vector2 offset = c.transform.position;
                Vector2[] pts = c.points;
                for (int i = 0; i + 1 < pts.Length; i++)
                {
                    Vector2 p = pts[i] + offset, s = pts[i + 1] + offset - p, op = p - origin;
                    float denom = Cross(d, s);
                    if (Math.Abs(denom) < 1e-9f) continue;
                    float t = Cross(op, s) / denom, u = Cross(op, d) / denom;
                    if (t < 0 || t > distance || u < 0 || u > 1 || t >= bestT) continue;
                    bestT = t;
                    best = new RaycastHit2D { point = origin + d * t, distance = t, collider = c };
                }
            }
            return best;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
    }
}
