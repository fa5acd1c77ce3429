/*
 * Orders the placement points inside a model and lets the user step through them. initialize
 * collects matching child transforms, chains them by nearest neighbour and creates the marker
 * arrow. searchNextPosition then moves the arrow, aims the camera and rebuilds one button per
 * matching wall. exitWallBuilder resets MainController, re-enables the 3D camera controller and
 * hides this object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class wallBuilder : MonoBehaviour
{
    public GameObject camera3d;
    public GameObject buttonWall;
    public GameObject model;
    public List<Elemento3d> walls;
    public List<Transform> locations;
    public int pos;
    public GameObject arrow;
    public GameObject main;
    private List<GameObject> wallButtons = new List<GameObject>();

    public List <Transform> connectedTransforms;

    public Transform referenceTransform;
    /// <summary>
    /// Walks up from child's parent to the nearest ancestor with a ModelController, returning null
    /// at the root.
    /// </summary>
    Transform getModelControllerParent(Transform child)
    {
        Transform parent = child.transform.parent;
        if (parent != null)
        {
            if (parent.GetComponent<ModelController>() != null)
            {
                return parent;
            }
            return getModelControllerParent(parent);
        }
        return null;
    }
    public void initialize(GameObject model, List<Elemento3d> walls)
    {
        this.model = model;
        this.walls = walls;
        this.locations.Clear();  
        Debug.Log("INITIALIZING WALLS");
        // The loop runs backwards so RemoveAt never shifts entries still to be checked; only
        // transforms with a listed name or the localizador_elemento tag remain.
        List<Transform> locations = new List<Transform>(model.GetComponentsInChildren<Transform>());
        for(int i = locations.Count-1; i>=0; i--)
        {
            if(!(locations[i].name == "7" || locations[i].name == "8" || locations[i].name == "10" || locations[i].name == "15" || locations[i].name == "20" || locations[i].CompareTag("localizador_elemento")))
            {
                    locations.RemoveAt(i);
            }
        }
        this.locations = locations;
        Transform closestTransform = null;
        // At least one transform must match, otherwise locations[0] throws; the first match in
        // hierarchy order starts the chain.
        referenceTransform = this.locations[0];
        connectedTransforms.Add(this.locations[0]);
        // Each pass adds the unconnected point nearest to the last one added, e.g. points at x=0,
        // 5, 1 are ordered 0, 1, 5; the loop stops when none remain.
        do
        {
            closestTransform = null;
            float closestDistance = float.MaxValue;
            foreach (Transform currentTransform in this.locations)
            {
                if (!connectedTransforms.Contains(currentTransform))
                {
                    float currentDistance = Vector3.Distance(referenceTransform.position, currentTransform.position);
                    if (currentDistance < closestDistance)
                    {
                        closestDistance = currentDistance;
                        closestTransform = currentTransform;
                    }
                }
            }
            if (closestTransform != null)
            {
                connectedTransforms.Add(closestTransform);
                Debug.Log("Connected " + referenceTransform.name + " to " + closestTransform.name);
                referenceTransform = closestTransform;
            }
        } while (closestTransform != null);
        // locations and connectedTransforms are now the same list, so the Reverse below changes
        // both.
        this.locations = connectedTransforms;
        if (model.GetComponent<ModelController>().elemento.categoria == "Aurora" && model.GetComponentsInChildren<ModelController>().Length > 2)
        {
            this.locations.Reverse();
        }
        // A destroyed arrow compares equal to null in Unity, so a new one is made after
        // exitWallBuilder; it is parked far away until placed.
        if (arrow == null)
        {
            arrow = Instantiate(Resources.Load("Prefabs/Anchor/arrowBaseWall")) as GameObject;
            arrow.transform.parent = model.transform.parent;
            arrow.transform.position = new Vector3(-1000, -1000, -1000);
        }
    }
    public void exitWallBuilder()
    {
        main.GetComponent<MainController>().locateOnce = true;
        main.GetComponent<MainController>().locations = new List<GameObject>();
        Destroy(arrow);
        camera3d.GetComponent<Camera3DController>().enabled = true;
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// pos wraps at both ends: with four locations, 3 plus 1 becomes 0 and 0 minus 1 becomes 3.
    /// </summary>
    public void searchNextPosition(int add)
    {
        pos += add;
        if (pos < 0)
        {
            pos = locations.Count - 1;
        }
        if (pos >= locations.Count)
        {
            pos = 0;
        }

        GameObject movile = locations[pos].gameObject;
        Debug.Log(movile.name);
        Debug.Log(pos);
        arrow.transform.position = movile.transform.position;
        arrow.transform.rotation = movile.transform.rotation;
        // Rotate works in local space here, turning the arrow half a turn about its own up axis.
        arrow.transform.Rotate(Vector3.up, 180);
        // A wall belongs to this point when its ancho, as text, equals the point's name.
        List<Elemento3d> elementosFiltrados = walls.FindAll(n => n.ancho.ToString() == movile.name);
        //Construir los botones de elementos
        camera3d.GetComponent<NavigateToPoint>().lookAtObject = movile;
        foreach (GameObject x in wallButtons)
        {
            Destroy(x);
        }
        wallButtons.Clear();
        foreach (Elemento3d wall in elementosFiltrados)
        {
            GameObject wallButton = Instantiate(buttonWall);
            wallButton.SetActive(true);
            wallButton.name = wall.nombre;
            wallButton.GetComponentInChildren<Text>().text = wall.nombre.ToUpper();
            wallButton.tag = "btn_dynamic";
            wallButton.transform.parent = buttonWall.transform.parent;
            wallButton.transform.localScale = Vector3.one;
            // MainController is pointed at this point only when at least one wall matches; each
            // listener captures its own iteration's wall.
            main.GetComponent<MainController>().locations = new List<GameObject>();
            main.GetComponent<MainController>().locations.Add(movile);
            main.GetComponent<MainController>().locateOnce = false;
            wallButton.GetComponent<Button>().onClick.AddListener(() => main.GetComponent<MainController>().cargarProductoDesdeUrl(wall));
            wallButtons.Add(wallButton);
        }
    }
}
