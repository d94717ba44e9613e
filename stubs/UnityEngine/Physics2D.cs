// Part of the plain stand-in for the Unity engine: 2D physics without simulation (bodies keep their values,
// box overlaps are read from the colliders' boxes, rays find nothing, contacts come from the host).
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7,
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool useFullKinematicContacts;

        public Vector2 position => transform.position;

        // A force acts for one physics step; an impulse changes the velocity at once.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class EdgeCollider2D : Collider2D
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    // What a collider is told about a contact with another one. Its gameObject and transform are the other
    // body's (its Rigidbody2D's object when it has one); the contact normal points from the other to this one.
    public class Collision2D
    {
        public readonly Collider2D collider;
        public readonly Rigidbody2D rigidbody;
        public readonly GameObject gameObject;
        public readonly ContactPoint2D[] contacts;

        public Collision2D(GameObject self, GameObject other)
        {
            collider = other.GetComponent<Collider2D>();
            rigidbody = other.transform.GetComponentInParent<Rigidbody2D>();
            gameObject = rigidbody != null ? rigidbody.gameObject : other;
            Vector2 normal = ((Vector2)self.transform.position - (Vector2)other.transform.position).normalized;
            contacts = new[] { new ContactPoint2D { normal = normal } };
        }

        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        // No colliders are simulated, so nothing is ever hit.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return default;
        }

        // The first enabled collider of an active object on the mask's layers whose box (its offset and size
        // scaled by the object's, rotation and angle ignored) meets the given box: what stands where.
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            foreach (GameObject g in UnityHost.AllObjects())
            {
                if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider2D c in g.GetComponents<Collider2D>())
                {
                    if (!c.enabled || !(c is BoxCollider2D || c is CircleCollider2D))
                    {
                        continue;
                    }
                    Vector2 extent = c is BoxCollider2D box ? box.size : Vector2.one * ((CircleCollider2D)c).radius * 2;
                    Vector3 scale = g.transform.lossyScale;
                    Vector2 centre = (Vector2)g.transform.position + new Vector2(c.offset.x * scale.x, c.offset.y * scale.y);
                    if (Math.Abs(centre.x - point.x) <= (Math.Abs(extent.x * scale.x) + size.x) / 2
                        && Math.Abs(centre.y - point.y) <= (Math.Abs(extent.y * scale.y) + size.y) / 2)
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }
}
