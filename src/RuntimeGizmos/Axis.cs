/*
 * Lists axis choices: None, the single axes X, Y, Z, and Any.
 */
using UnityEngine;

namespace RuntimeGizmos
{
    public enum Axis { None, X, Y, Z, Any}
}
