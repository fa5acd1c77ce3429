// Stand-in for Lean Touch's LeanTouch component (written for this project from its callers; not the
// library's code). Only the switch CameraController sets: touch input is read by other stand-ins.
using UnityEngine;

namespace Lean.Touch
{
    public class LeanTouch : MonoBehaviour
    {
        public bool UseTouch = true;
    }
}
