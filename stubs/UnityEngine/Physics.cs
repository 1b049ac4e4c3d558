/*
 * Stand-in for the engine's vectors and physics: balls on a flat table, moved in fixed steps, slowed
 * by a constant rolling friction, bouncing off each other elastically, with OnCollisionEnter sent to
 * both objects' scripts when a contact begins. No cushions, no spin.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        /// <summary>Approximate, as the engine's: vectors closer than 1e-5 are equal.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public struct Quaternion
    {
        float x, y, z, w;

        /// <summary>A rotation of angle degrees around axis.</summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double half = angle * Math.PI / 360;
            Vector3 a = axis * (float)(Math.Sin(half) / axis.magnitude);
            return new Quaternion { x = a.x, y = a.y, z = a.z, w = (float)Math.Cos(half) };
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v + 2w(u x v) + 2u x (u x v), with u the vector part
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Cross(u, v) * 2;
            return v + t * q.w + Cross(u, t);
        }

        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;

        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * (Physics.fixedStep / mass);
        }

        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }
    }

    public class SphereCollider : Component
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics
    {
        public const float fixedStep = 0.02f;
        /// <summary>Rolling friction as a constant slowing, in units per second per second.</summary>
        const float FRICTION = 50f;
        static HashSet<Tuple<GameObject, GameObject>> contacts = new HashSet<Tuple<GameObject, GameObject>>();

        /// <summary>Runs the step in parts short enough that no body moves more than half a unit in one.</summary>
        public static void Simulate(float step)
        {
            float fastest = Active<Rigidbody>().Select(r => r.velocity.magnitude).DefaultIfEmpty(0).Max();
            // Unlike Unity's Simulate, which runs one step of the given length, this stub splits
            // the step into equal parts so that no body moves more than half a unit in any one.
            // For example, with the fastest ball at 100 units per second and a step of 0.02, it
            // moves 2 units, so it takes 4 parts of 0.005 each.
            int parts = Math.Max(1, (int)Math.Ceiling(fastest * step / 0.5f));
            for (int i = 0; i < parts; i++) Move(step / parts);
        }

        static void Move(float step)
        {
            foreach (Rigidbody r in Active<Rigidbody>())
            {
                r.transform.position = r.transform.position + r.velocity * step;
                float speed = r.velocity.magnitude;
                float slow = FRICTION * step;
                r.velocity = speed <= slow ? Vector3.zero : r.velocity * ((speed - slow) / speed);
            }

            SphereCollider[] balls = Active<SphereCollider>();
            var touching = new HashSet<Tuple<GameObject, GameObject>>();
            var begun = new List<Tuple<GameObject, GameObject>>();
            for (int i = 0; i < balls.Length; i++)
            {
                for (int j = i + 1; j < balls.Length; j++)
                {
                    Vector3 d = balls[j].transform.position - balls[i].transform.position;
                    // Contacts are found and reported here for any two overlapping spheres, even
                    // when neither has a Rigidbody, unlike Unity, which sends collision messages
                    // only when a Rigidbody is involved.
                    if (d.magnitude >= balls[i].radius + balls[j].radius) continue;
                    var pair = Tuple.Create(balls[i].gameObject, balls[j].gameObject);
                    touching.Add(pair);
                    if (!contacts.Contains(pair)) begun.Add(pair);
                    Bounce(balls[i].GetComponent<Rigidbody>(), balls[j].GetComponent<Rigidbody>(), d);
                }
            }
            contacts = touching;

            foreach (var pair in begun)
            {
                if (pair.Item1.activeInHierarchy && pair.Item2.activeInHierarchy)
                {
                    Engine.Send(pair.Item1, "OnCollisionEnter", new Collision { gameObject = pair.Item2 });
                    Engine.Send(pair.Item2, "OnCollisionEnter", new Collision { gameObject = pair.Item1 });
                }
            }
        }

        /// <summary>Elastic bounce along the line of centres, while the two bodies approach.</summary>
        static void Bounce(Rigidbody a, Rigidbody b, Vector3 d)
        {
            // A ball touching a collider without a Rigidbody does not bounce in this stub, while
            // in Unity a moving body rebounds off static colliders.
            if (a == null || b == null) return;
            Vector3 n = d * (1 / d.magnitude);
            Vector3 rel = a.velocity - b.velocity;
            float u = rel.x * n.x + rel.y * n.y + rel.z * n.z;
            if (u <= 0) return;
            float total = a.mass + b.mass;
            a.velocity = a.velocity - n * (2 * b.mass / total * u);
            b.velocity = b.velocity + n * (2 * a.mass / total * u);
        }

        static T[] Active<T>()
        {
            return Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>())
                .Where(c => c != null).ToArray();
        }
    }
}
