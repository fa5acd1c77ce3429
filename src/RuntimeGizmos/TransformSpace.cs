/*
 * Declares Global and Local choices, and the default value is Global.
 */
using UnityEngine;

namespace RuntimeGizmos
{
    public enum TransformSpace { Global, Local }
}
