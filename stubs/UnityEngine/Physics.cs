// Stand-in of the Unity engine: plain rigid body physics over a flat ground, and picking of switches on the screen.
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        Vector3 acceleration, torque;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            acceleration += mode == ForceMode.Force ? force / mass : force;
        }

        public void AddTorque(Vector3 torque)
        {
            this.torque += torque;
        }

        /// <summary>
        /// One step: forces and gravity, torque over a fixed inertia of mass x 100 m2, drag, then
        /// motion. The ground plane stops the body from sinking below it; resting on its wheels, the
        /// body keeps its wings level and its nose from dipping below the horizon, and a nose that no
        /// torque raises settles back to the horizon under the weight the wings don't carry.
        /// </summary>
        internal void Step(float dt)
        {
            bool raised = Vector3.Dot(torque, transform.right) < 0;
            velocity += (acceleration + Physics.gravity) * dt;
            angularVelocity += torque / (mass * 100f) * dt;
            acceleration = torque = Vector3.zero;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);

            Vector3 p = transform.position + velocity * dt;
            transform.position = p;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0) rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * rotation;
            if (p.y < Physics.groundHeight)
            {
                transform.position = new Vector3(p.x, Physics.groundHeight, p.z);
                float sink = -velocity.y;
                if (velocity.y < 0) velocity = new Vector3(velocity.x, 0, velocity.z);
                Vector3 e = rotation.eulerAngles;
                bool noseDown = e.x < 180;
                rotation = Quaternion.Euler(noseDown ? 0 : e.x, e.y, 0);
                angularVelocity -= Vector3.Dot(angularVelocity, transform.forward) * transform.forward;
                float pitchDown = Vector3.Dot(angularVelocity, transform.right);
                if (noseDown && pitchDown > 0) angularVelocity -= pitchDown * transform.right;
                if (!noseDown && !raised) angularVelocity += sink * 0.01f * transform.right;
            }
        }

        internal bool onGround => transform.position.y <= Physics.groundHeight + 0.1f;
    }

    /// <summary>
    /// screenMin and screenMax (host side) are the corners of the screen rectangle where the collider shows.
    /// </summary>
    public class Collider : Component
    {
        public Vector2 screenMin, screenMax;
    }

    public class WheelCollider : Collider
    {
        public float steerAngle { get; set; }

        /// <summary>
        /// True while the body that carries the wheel rests on the ground.
        /// </summary>
        public bool isGrounded
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb.onGround;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// A ray from the camera through a point of the screen.
    /// </summary>
    public struct Ray
    {
        internal Vector2 screenPoint;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        /// <summary>
        /// Host side: the height of the scene's flat ground.
        /// </summary>
        public static float groundHeight;

        /// <summary>
        /// Hits the first active collider whose screen rectangle holds the ray's screen point.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            Collider hit = GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>())
                .FirstOrDefault(c => ray.screenPoint.x >= c.screenMin.x && ray.screenPoint.x <= c.screenMax.x && ray.screenPoint.y >= c.screenMin.y && ray.screenPoint.y <= c.screenMax.y && c.screenMax.x > c.screenMin.x);
            hitInfo = new RaycastHit { collider = hit };
            return hit != null;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList()) rb.Step(dt);
        }
    }
}
