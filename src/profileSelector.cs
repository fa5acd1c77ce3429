/*
 * Logs the measure and node names when this object's collider is clicked.
 */
using UnityEngine;

public class profileSelector : MonoBehaviour
{
    public NodeController node;
    public MeasureController measure;
    void OnMouseDown()
    {
        Debug.Log("Clicked on measure " + measure.name + " of node " + node.name);
    }
}
