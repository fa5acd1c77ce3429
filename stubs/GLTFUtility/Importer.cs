// Stand-in for Siccity's GLTFUtility Importer (written for this project from its callers; not the
// library's code). For now it only compiles: loading throws until it is written.
using System;
using UnityEngine;

namespace Siccity.GLTFUtility
{
    public enum Format { AUTO, GLTF, GLB }

    public class ImportSettings { }

    public static class Importer
    {
        public static GameObject LoadFromFile(string filepath, ImportSettings importSettings, out AnimationClip[] animations, Format format = Format.AUTO)
        {
            throw new NotSupportedException("GLTFUtility stand-in: Importer.LoadFromFile is not written yet");
        }
    }
}
