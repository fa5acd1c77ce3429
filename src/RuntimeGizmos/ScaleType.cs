/*
 * Declares FromPoint and FromPointOffset; FromPoint is the zero default.
 */
using UnityEngine;

namespace RuntimeGizmos
{
    public enum ScaleType { FromPoint, FromPointOffset }
}
