/*
 * Declares Pivot and Center; an unset TransformPivot field holds Pivot.
 */
using UnityEngine;

namespace RuntimeGizmos
{
    public enum TransformPivot { Pivot, Center }
}
