// Stands in for Unity's cameras and renderers: the camera's projection is computed, nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine {
    public class Material {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class MeshRenderer : Component {
        public Material material = new Material();

        /// <summary>Seen while the object's position is in front of the main camera and on screen.</summary>
        public bool isVisible {
            get {
                Camera cam = Camera.main;
                Vector3 p = cam == null ? default : cam.WorldToScreenPoint(transform.position);
                return gameObject.activeInHierarchy && p.z > 0 && p.x >= 0 && p.x <= cam.pixelWidth && p.y >= 0 && p.y <= cam.pixelHeight;
            }
        }

        internal override Component Clone() {
            MeshRenderer copy = (MeshRenderer)base.Clone();
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class Camera : Behaviour {
        public float fieldOfView = 60;
        public int pixelWidth = 800, pixelHeight = 600;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position, transform.rotation * View(pos, 1));
        public Vector3 ScreenToWorldPoint(Vector3 pos) => transform.position + transform.rotation * View(pos, pos.z);

        public Vector3 WorldToScreenPoint(Vector3 pos) {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (pos - transform.position);
            float h = HalfHeight(), w = h * pixelWidth / pixelHeight;
            return new Vector3((v.x / (v.z * w) + 1) * pixelWidth / 2, (v.y / (v.z * h) + 1) * pixelHeight / 2, v.z);
        }

        /// <summary>The point in the camera's own space at the given depth under a screen position.</summary>
        Vector3 View(Vector3 pos, float depth) {
            float h = HalfHeight(), w = h * pixelWidth / pixelHeight;
            return new Vector3((pos.x / pixelWidth * 2 - 1) * w * depth, (pos.y / pixelHeight * 2 - 1) * h * depth, depth);
        }

        float HalfHeight() => MathF.Tan(fieldOfView * MathF.PI / 360);
    }
}
