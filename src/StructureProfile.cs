using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A beam or post of the structure between two nodes, with the panels it carries and the results
/// of its calculation (StructureController.CalcProfile).
/// </summary>
public class StructureProfile : MonoBehaviour
{
    // x: a beam whose nodes share x (it runs along z); z: one whose nodes share z; post: vertical.
    public enum direction { none, x, z, post }

    public NodeController start;
    public NodeController end;
    public List<PlaneForceController> planes;
    public float load;
    public direction profileDirection;
    public StructureProfile startPost;
    public StructureProfile endPost;
    public List<StructureProfile> startProfiles;
    public List<StructureProfile> endProfiles;
    public string profileName;
    public float SSIx, SSIy, SSIt, Wy, Alimit, AuDl, Ise1, react, velViento;
    public string check;
    LineRenderer line;
    Text label;

    public float getLenght()
    {
        return Vector3.Distance(start.transform.position, end.transform.position);
    }

    // How far its panels reach across it: an edge beam of 2 m deep panels gives 2, one between two 4.
    public float getSupportingLenght()
    {
        float min = float.MaxValue, max = float.MinValue;
        foreach (PlaneForceController plane in planes)
        {
            foreach (Transform node in plane.nodes)
            {
                float across = profileDirection == direction.x ? node.position.x : node.position.z;
                min = Mathf.Min(min, across);
                max = Mathf.Max(max, across);
            }
        }
        return max > min ? max - min : 0;
    }

    public void paintProfile()
    {
        line = gameObject.AddComponent<LineRenderer>();
        line.startWidth = line.endWidth = 0.1f;
        line.positionCount = 2;
        line.SetPosition(0, start.transform.position);
        line.SetPosition(1, end.transform.position);
    }

    public void setColorProfile(Color color)
    {
        line.startColor = color;
        line.endColor = color;
    }

    // Labels the profile with the chosen section and its check, at its middle.
    public void setProfile(string name)
    {
        profileName = name;
        if (label == null)
        {
            label = new GameObject(gameObject.name).AddComponent<Text>();
            label.transform.SetParent(transform);
            label.transform.position = (start.transform.position + end.transform.position) / 2;
        }
        label.text = name + " " + check;
    }
}
