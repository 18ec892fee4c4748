// Stand-in for Unity's renderers, MeshFilter and Light: keep their values (enabled, materials, sprite...), bounds from the transform, draw nothing; written from this project's callers.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool enabledFlag = true;
        Material[] shared = new Material[0];
        [NonSerialized] bool instanced;
        public int sortingOrder;

        public bool enabled
        {
            get { return enabledFlag; }
            set { enabledFlag = value; }
        }

        /// <summary>
        /// Unlike Unity, where this is true only while some camera sees the renderer, this stub
        /// makes it true whenever the renderer is enabled, not destroyed and on an object active in
        /// the hierarchy.
        /// </summary>
        public bool isVisible
        {
            get { return enabledFlag && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0)
                    shared = new Material[1];
                else
                    shared = (Material[])shared.Clone();
                shared[0] = value;
                instanced = false;
            }
        }

        // As in Unity, reading material(s) gives this renderer its own copies of the shared materials.
        void Instance()
        {
            if (instanced)
                return;
            if (shared.Length == 0)
                shared = new Material[] { null };
            var own = new Material[shared.Length];
            for (int i = 0; i < shared.Length; i++)
            {
                own[i] = shared[i] != null ? new Material(shared[i]) : new Material();
                own[i].name = (shared[i] != null ? shared[i].name : "Default-Material") + " (Instance)";
            }
            shared = own;
            instanced = true;
        }

        public Material material
        {
            get
            {
                Instance();
                return shared[0];
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }

        protected virtual Bounds LocalBounds()
        {
            return new Bounds(Vector3.zero, Vector3.one);
        }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Vector3 min = local.min, max = local.max;
                Transform t = transform;
                var b = new Bounds(t.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        protected override Bounds LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter != null ? filter.sharedMesh : null;
            return mesh != null && mesh.vertexCount > 0 ? mesh.bounds : base.LocalBounds();
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;

        protected override Bounds LocalBounds()
        {
            return sharedMesh != null && sharedMesh.vertexCount > 0 ? sharedMesh.bounds : base.LocalBounds();
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        protected override Bounds LocalBounds()
        {
            return sprite != null ? sprite.bounds : base.LocalBounds();
        }
    }

    public class MeshFilter : Component
    {
        Mesh meshRef;
        [NonSerialized] bool instanced;

        public Mesh sharedMesh
        {
            get { return meshRef; }
            set
            {
                meshRef = value;
                instanced = false;
            }
        }

        // As in Unity, reading mesh gives this filter its own copy of a shared mesh (or a new empty one).
        public Mesh mesh
        {
            get
            {
                if (!instanced)
                {
                    meshRef = meshRef != null ? Mesh.Copy(meshRef) : new Mesh();
                    instanced = true;
                }
                return meshRef;
            }
            set
            {
                meshRef = value;
                instanced = true;
            }
        }
    }

    public enum LightType
    {
        Spot,
        Directional,
        Point
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
    }
}
