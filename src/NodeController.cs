/*
 * Links one node of an editable structure to its nearest aligned neighbours with measure objects.
 * relatedAxisNodes scans structureController.nodes and keeps the closest exactly aligned node per
 * direction. It points this node's measure at that node and hides the neighbour's opposite
 * measure, so each link is drawn once. While the gizmo holds one target and the mouse is down,
 * Update snaps the position and sets a flag, and LateUpdate then relinks. cloneNode builds a new
 * node from a prefab, registers it and offsets it by 2 in a given direction.
 */
using RuntimeGizmos;
using System.Collections.Generic;
using UnityEngine;


public class NodeController : MonoBehaviour
{
    public StructureController structure;
    public Dictionary<string, NodeController> conections;
    public string nodeName;
    public string clonedirection;
    public MeasureController measureUP;
    public MeasureController measurePostUP;
    public MeasureController measurePostDOWN;
    public MeasureController measureDOWN;
    public MeasureController measureLEFT;
    public MeasureController measureRIGHT;
    public GameObject postUPBTN;
    public GameObject postDownBTN;

    /// <summary>
    /// Keyed by direction name for relatedAxisNodes; the post-up measure is not included, so it is
    /// never linked there.
    /// </summary>
    public Dictionary<string, MeasureController> measures;
    public StructureController structureController;
    /// <summary>
    /// Set by Update during a drag and cleared by LateUpdate, so relinking happens once per frame
    /// after the move.
    /// </summary>
    bool locatenodes;

    // Start is called before the first frame update
    void Start()
    {
        init();
    }

    /// <summary>
    /// True while the post-down measure is active, which relatedAxisNodes leaves so only when it
    /// found a node directly below.
    /// </summary>
    public bool hasPost() {
        return measurePostDOWN.gameObject.activeSelf;    
    }

    /// <summary>
    /// Must run before relatedAxisNodes reads measures. cloneNode calls it at once because the new
    /// instance's Start has not run yet; Start then builds both dictionaries anew, so the Adds do
    /// not collide.
    /// </summary>
    void init() {
        conections = new Dictionary<string, NodeController>();
        measures = new Dictionary<string, MeasureController>();
        measures.Add("up", measureUP);
        measures.Add("down", measureDOWN);
        measures.Add("postdown", measurePostDOWN);
        measures.Add("left", measureLEFT);
        measures.Add("right", measureRIGHT);
    }

    void OnDestroy()
    {
        //DESTROY
        structureController.nodes.Remove(this);
    }

    public void relatedAxisNodes() {
        
        //Locate Conection Nodes
        
        Dictionary<string, NodeController> conections = new Dictionary<string, NodeController>();
        // Every direction starts at infinity, so the first candidate found in it is always
        // accepted.
        Dictionary<string, float> conectionsDistances = new Dictionary<string, float>();
        conectionsDistances.Add("up", float.PositiveInfinity);
        conectionsDistances.Add("down", float.PositiveInfinity);
        conectionsDistances.Add("postdown", float.PositiveInfinity);
        conectionsDistances.Add("left", float.PositiveInfinity);
        conectionsDistances.Add("right", float.PositiveInfinity);

        foreach (NodeController nc in structureController.nodes) {

            if (nc.transform.position == transform.position)
                continue;

            string dir = getConectionDirection(nc);
            if (dir != "none") {
                // Candidates at ground height y == 0 are ignored for horizontal directions and
                // accepted only as postdown, so a node can hang its post measure on a ground node
                // but does not link sideways to it.
                if (nc.transform.position.y != 0 || (nc.transform.position.y == 0 && (dir == "postup" || dir == "postdown")))
                {
                    float distance = Vector3.Distance(transform.position, nc.transform.position);
                    // Keeps the nearest node per direction; because the comparison is strict, an
                    // equal distance keeps the earlier node. Example: from (0,1,0), nodes at
                    // (4,1,0) and then (2,1,0) give right distances of 4 and then 2, so (2,1,0)
                    // wins.
                    if (distance < conectionsDistances[dir])
                    {
                        if (conections.ContainsKey(dir))
                        {
                            conections[dir] = nc;
                        }
                        else
                        {
                            conections.Add(dir, nc);
                        }
                        conectionsDistances[dir] = distance;
                    }
                }
            }
        }

        //Update Conetors
        foreach (KeyValuePair<string, MeasureController> kp in measures)
        {
            if (conections.ContainsKey(kp.Key))
            {
                //Definir posicion inversa en NCConetor y eliminarla
                NodeController nc = conections[kp.Key];
                // For postdown the inverse is none, which no measures dictionary holds, so the
                // node below keeps its own measures.
                string inverseDir = opositeConection(kp.Key);
                if (nc.measures.ContainsKey(inverseDir))
                {
                    nc.measures[inverseDir].mB = null;
                    nc.measures[inverseDir].gameObject.SetActive(false);
                }
                //Crear Measure y Guardar en NewConcetor
                MeasureController measureController = kp.Value;
                measureController.mA = this.gameObject;
                measureController.mB = nc.gameObject;
                measureController.gameObject.SetActive(true);

            }
            else {
                //Buscar Measure por direccion y desactivar
                kp.Value.gameObject.SetActive(false);
                kp.Value.mB = null;
            }
        }
        



    }


    //Get Direction
    string getConectionDirection(NodeController node) {
        // Positions must match exactly on the two other axes; +x is right, -x left, -z down, +z up
        // and -y postdown, while a node above yields none.
        if (node.transform.position.x > transform.position.x && node.transform.position.z == transform.position.z && node.transform.position.y == transform.position.y)
            return "right";
        else if (node.transform.position.x < transform.position.x && node.transform.position.z == transform.position.z && node.transform.position.y == transform.position.y)
            return "left";
        else if (node.transform.position.z < transform.position.z && node.transform.position.x == transform.position.x && node.transform.position.y == transform.position.y)
            return "down";
        else if (node.transform.position.z > transform.position.z && node.transform.position.x == transform.position.x && node.transform.position.y == transform.position.y)
            return "up";
        else if (node.transform.position.y < transform.position.y && node.transform.position.x == transform.position.x && node.transform.position.z == transform.position.z)
            return "postdown";

        return "none";
    }

    //Get OpositeDirection
    string opositeConection(string direction) {
        // Only horizontal pairs are mapped; postdown and any other string give none.
        switch (direction) {
            case "up":
                return "down";
            case "down":
                return "up";
            case "left":
                return "right";
            case "right":
                return "left";
        }

        return "none";
    }

    public void cloneNode(string direction) {

        //Deseleccionar
        TransformGizmo gizmos = structureController.cameraController.currentCamera.GetComponent<TransformGizmo>();
        // This node is selected before the clone is made, and the selection moves to the clone at
        // the end.
        gizmos.ClearTargets();
        gizmos.AddTarget(transform);

        //Crear objeto
        GameObject go = Instantiate(Resources.Load("Prefabs/Structure/structure")) as GameObject;
        // The node is the prefab's first child; it is reparented beside this node before the
        // prefab root is destroyed, so it survives.
        GameObject cube = go.transform.GetChild(0).gameObject;
        cube.name = "Node" + structureController.getNextNode();

        //Posicion
        cube.transform.parent = transform.parent;
        cube.transform.position = transform.position;

        //Destruir
        Destroy(go);

        //Init
        NodeController nodeController = cube.GetComponent<NodeController>();
        nodeController.init();

        //Añadir Nuevo Node
        structureController.nodes.Add(nodeController);
        nodeController.structureController = structureController;

        //CLONE MOVE INCREMENT
        float inc = 2;
        
        //Clone besed in Dir
        if (direction == "front")
            cube.transform.Translate(new Vector3(-inc, 0, 0));
        // Translate moves along the clone's local axes: front and back step along x, left and
        // right along z, and the post directions along y. Any other string leaves the clone on top
        // of this node.
        if (direction == "back")
            cube.transform.Translate(new Vector3(inc, 0, 0));
        if (direction == "left")
            cube.transform.Translate(new Vector3(0, 0, -inc));
        if (direction == "right")
            cube.transform.Translate(new Vector3(0, 0, inc));
        if (direction == "postup")
            cube.transform.Translate(new Vector3(0, inc, 0));
        if (direction == "postdown")
            cube.transform.Translate(new Vector3(0, -inc, 0));

        nodeController.clonedirection = direction;


        //Seleccionar
        gizmos.ClearTargets();
        gizmos.AddTarget(nodeController.transform);

    }

    private Vector3 positionStart = Vector3.zero;
    private Vector3 touchStart = Vector3.zero;
    private void LateUpdate()
    {
        if (locatenodes) {
            relatedAxisNodes();
            locatenodes = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs only while the gizmo holds exactly one target; a zero touchStart means no drag is
        // in progress, and it is reset on mouse release.
        if (structureController.cameraController.currentCamera.GetComponent<TransformGizmo>().selectedSize() == 1)
        {
            //Capturar posicion inicial
            if (Input.GetMouseButtonDown(0))
            {
                positionStart = transform.position;
                touchStart = Input.mousePosition;
            }


            // While dragging, each frame rounds every coordinate to one decimal, so x = 1.234
            // gives round(12.34)/10 = 1.2, which helps the exact equality tests in
            // getConectionDirection hold.
            if (touchStart != Vector3.zero)
            {

                //Mover en Eje unico
                float x = Mathf.Abs(Input.mousePosition.x - touchStart.x);
                float y = Mathf.Abs(Input.mousePosition.y - touchStart.y);

                //En 0'1
                transform.position = new Vector3(Mathf.Round(transform.position.x * 10) / 10, Mathf.Round(transform.position.y * 10) / 10, Mathf.Round(transform.position.z * 10) / 10);

                //Eixos
                if (structureController.cameraController.currentCamera.gameObject == structureController.cameraController.top)
                {
                    // In the top camera the move is locked to the axis of larger on-screen mouse
                    // travel: more horizontal travel restores z from the drag start, otherwise x
                    // is restored.
                    if (x > y)
                        transform.position = new Vector3(transform.position.x, transform.position.y, positionStart.z);
                    else
                        transform.position = new Vector3(positionStart.x, transform.position.y, transform.position.z);
                }
                else
                {
                    //Medidas
                    if (measurePostUP.mA != null && measurePostUP.mB != null)
                        measurePostUP.gameObject.transform.GetChild(1).gameObject.SetActive(true);

                    // In other views, child 1 of each post measure is shown once both of its ends
                    // are set.
                    if (measurePostDOWN.mA != null && measurePostDOWN.mB != null)
                        measurePostDOWN.gameObject.transform.GetChild(1).gameObject.SetActive(true);
                }
                

                locatenodes = true;
                
            }


            if (Input.GetMouseButtonUp(0)) {
                touchStart = Vector3.zero;
            }
        }
    }

    public void addConection(string direction, StructureProfile profile) { }
}
