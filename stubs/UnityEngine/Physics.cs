// Stand-in for Unity's 2D physics and camera as the game uses them: colliders, Rigidbody2D position,
// Camera.ScreenPointToRay and Physics2D.Raycast. There is no simulation; a raycast hit-tests the
// enabled 2D colliders on the layer mask at the ray's origin. World units are screen pixels: the
// host places the canvas so that a point of the canvas sits at the same screen pixel.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public virtual bool OverlapPoint(Vector2 point) => false;

        protected Vector2 WorldCenter => transform.TransformPoint(offset);

        protected float WorldScale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        public override bool OverlapPoint(Vector2 point) => Vector2.Distance(point, WorldCenter) <= radius * WorldScale;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position
        {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }

        public void MovePosition(Vector2 position) { this.position = position; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector2 point { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Collider2D c = OverlapPoint(origin, layerMask);
            return new RaycastHit2D { collider = c, point = origin };
        }

        static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
                    continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c.enabled && c.OverlapPoint(point))
                        return c;
                }
            }
            return null;
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
        public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(position.x, position.y, position.z - transform.position.z);
    }
}
