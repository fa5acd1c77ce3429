/*
 * Declares two choices, All and Solo; All is the default value.
 */
using UnityEngine;

namespace RuntimeGizmos
{
    public enum CenterType { All, Solo }
}
