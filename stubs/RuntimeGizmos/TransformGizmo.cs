// Stand-in for RuntimeGizmos' TransformGizmo (written for this project from its callers; not the
// library's code). Nothing is drawn. While enabled, a left-button drag moves the main target over the
// horizontal plane at its height by the pointer's movement in the world, seen through this object's
// Camera; with snapping locked the movement goes in steps of 0.25.
using System.Collections.Generic;
using UnityEngine;

namespace RuntimeGizmos
{
    public class TransformGizmo : MonoBehaviour
    {
        public bool isEnabled = true;
        public bool isSnappingLocked;
        const float movementSnap = 0.25f;

        // The selection, in the order it was added; destroyed objects drop out.
        public List<Transform> targets { get; } = new List<Transform>();

        Transform dragged;
        Vector3 dragStartHit, dragStartPosition;

        public Transform mainTargetRoot => selectedSize() > 0 ? targets[targets.Count - 1] : null;

        public int selectedSize()
        {
            targets.RemoveAll(t => t == null);
            return targets.Count;
        }

        // Adding a target again makes it the main one.
        public void AddTarget(Transform target, bool addCommand = true)
        {
            if (target == null) return;
            targets.Remove(target);
            targets.Add(target);
        }

        public void ClearTargets(bool addCommand = true)
        {
            targets.Clear();
            dragged = null;
        }

        void Update()
        {
            if (!isEnabled)
            {
                dragged = null;
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                dragged = mainTargetRoot;
                if (dragged != null && PointerOnPlane(dragged.position.y, out dragStartHit))
                    dragStartPosition = dragged.position;
                else
                    dragged = null;
            }
            else if (dragged != null && Input.GetMouseButton(0))
            {
                if (PointerOnPlane(dragStartPosition.y, out Vector3 hit))
                {
                    Vector3 move = hit - dragStartHit;
                    if (isSnappingLocked)
                        move = new Vector3(Mathf.Round(move.x / movementSnap) * movementSnap, 0, Mathf.Round(move.z / movementSnap) * movementSnap);
                    dragged.position = new Vector3(dragStartPosition.x + move.x, dragged.position.y, dragStartPosition.z + move.z);
                }
            }
            else
            {
                dragged = null;
            }
        }

        bool PointerOnPlane(float height, out Vector3 point)
        {
            Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            bool hit = new Plane(Vector3.up, new Vector3(0, height, 0)).Raycast(ray, out float enter);
            point = hit ? ray.GetPoint(enter) : Vector3.zero;
            return hit;
        }
    }
}
