// Stand-in for Siccity's GLTFUtility Importer (written for this project from its callers; not the
// library's code). Reads the file with SharpGLTF and builds the hierarchy in the engine stand-in.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharpGLTF.Schema2;
using UnityEngine;
using GMesh = SharpGLTF.Schema2.Mesh;
using Mesh = UnityEngine.Mesh;
using Material = UnityEngine.Material;

namespace Siccity.GLTFUtility
{
    public enum Format { AUTO, GLTF, GLB }

    /// <summary>
    /// ImportSettings has no fields in this stub, unlike GLTFUtility's, which carries material,
    /// shader and animation options; the importer below reads no settings at all.
    /// </summary>
    public class ImportSettings { }

    public static class Importer
    {
        // A root named after the file holds the default scene's nodes; glTF's right-handed axes
        // become Unity's left-handed ones by mirroring x. A file that cannot be read throws.
        public static GameObject LoadFromFile(string filepath, ImportSettings importSettings, out AnimationClip[] animations, Format format = Format.AUTO)
        {
            // The format argument is ignored and SharpGLTF works out the container itself, whereas
            // GLTFUtility uses it to decide how to parse the file.
            ModelRoot model = ModelRoot.Load(filepath);
            var mats = new Dictionary<SharpGLTF.Schema2.Material, Material>();
            var root = new GameObject(Path.GetFileNameWithoutExtension(filepath));
            foreach (Node n in (model.DefaultScene ?? model.LogicalScenes.First()).VisualChildren) Build(n, root.transform, mats);
            // Each clip here carries only a name and a length with no curves, unlike GLTFUtility,
            // which fills its clips with the file's animation data.
            animations = model.LogicalAnimations.Select(a => new AnimationClip { name = a.Name, length = a.Duration, legacy = true }).ToArray();
            return root;
        }

        static void Build(Node node, Transform parent, Dictionary<SharpGLTF.Schema2.Material, Material> mats)
        {
            var go = new GameObject(node.Name ?? "Node");
            go.transform.SetParent(parent, false);
            var t = node.LocalTransform;
            go.transform.localPosition = Mirror(t.Translation);
            go.transform.localRotation = new Quaternion(t.Rotation.X, -t.Rotation.Y, -t.Rotation.Z, t.Rotation.W);
            go.transform.localScale = new Vector3(t.Scale.X, t.Scale.Y, t.Scale.Z);
            string tag = node.Extras?["tag"]?.ToString();
            if (!string.IsNullOrEmpty(tag)) go.tag = tag;
            if (node.Mesh != null)
            {
                var prims = node.Mesh.Primitives;
                for (int i = 0; i < prims.Count; i++)
                    AddMesh(prims.Count == 1 ? go : Child(go, node.Mesh.Name + "_" + i), node.Mesh, prims[i], mats);
            }
            foreach (Node c in node.VisualChildren) Build(c, go.transform, mats);
        }

        static Vector3 Mirror(System.Numerics.Vector3 v) => new Vector3(-v.X, v.Y, v.Z);

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static void AddMesh(GameObject go, GMesh gm, MeshPrimitive p, Dictionary<SharpGLTF.Schema2.Material, Material> mats)
        {
            var mesh = new Mesh { name = gm.Name ?? go.name };
            mesh.vertices = p.GetVertexAccessor("POSITION").AsVector3Array().Select(Mirror).ToArray();
            var nrm = p.GetVertexAccessor("NORMAL");
            if (nrm != null) mesh.normals = nrm.AsVector3Array().Select(Mirror).ToArray();
            var uv = p.GetVertexAccessor("TEXCOORD_0");
            if (uv != null) mesh.uv = uv.AsVector2Array().Select(v => new Vector2(v.X, 1 - v.Y)).ToArray();
            mesh.triangles = p.GetTriangleIndices().SelectMany(f => new[] { f.A, f.C, f.B }).ToArray();
            if (nrm == null) mesh.RecalculateNormals();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            var r = go.AddComponent<MeshRenderer>();
            if (p.Material == null) { r.sharedMaterial = new Material(Shader.Find("Standard")); return; }
            if (!mats.TryGetValue(p.Material, out Material m))
            {
                m = mats[p.Material] = new Material(Shader.Find("Standard")) { name = p.Material.Name };
                var c = p.Material.FindChannel("BaseColor");
                if (c != null) { var f = c.Value.Color; m.color = new Color(f.X, f.Y, f.Z, f.W); }
            }
            r.sharedMaterial = m;
        }
    }
}
