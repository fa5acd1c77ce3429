/*
 * Declares Move, Rotate, Scale and All, with Move as the default.
 */
using UnityEngine;

namespace RuntimeGizmos
{
    public enum TransformType { Move, Rotate, Scale, All }
}
