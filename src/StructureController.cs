/*
 * Keeps a structure of nodes joined by measures and recalculates it whenever the left mouse button
 * is released while the active gizmo's target is a direct child of this object. The calculation
 * names posts and beams, builds ordered node pairs, finds chordless cycles, removes equivalent and
 * parent cycles, and places one uniformly loaded plane on each remaining cycle. It then calls
 * groupPairs and afferenceCalc. afferenceCalc links every profile in listProfiles to its posts and
 * to crossing profiles, then picks a standard section for each non-post profile. The fields nodes,
 * pairs, listProfiles, standardProfilesList and planesCycles carry state from one step to the
 * next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine.SceneManagement;
using RuntimeGizmos;
using System;
using Newtonsoft.Json.Linq;
using System.Numerics;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;
using Event = UnityEngine.Event;
using Random = System.Random;
public partial class StructureController : MonoBehaviour
{
    public CameraController cameraController;
    public NodeController firstNode;
    public List<NodeController> nodes;
    /// <summary>
    /// Rebuilt on every calculation. For beams the first node is the end with the larger x, or the
    /// larger z when both x values are equal; for posts it keeps the measure's mA, mB order.
    /// </summary>
    List<Tuple<NodeController, NodeController>> pairs;
    List<PlaneForceController> planes = new List<PlaneForceController>();
    public TransformGizmo gz;
    public int postNo, beamNo, nodeNo;
    GameObject cyclesPlanes;
    List<dynamic> standardProfilesList;
    List<NodeController> mergedInX = new List<NodeController>();
    List<NodeController> mergedInZ = new List<NodeController>();
    Dictionary<float, List<Tuple<NodeController, NodeController>>> gruposDePerfilesX;//una lista hace más facil identificar los extremos de la viga
    Dictionary<float, List<Tuple<NodeController, NodeController>>> gruposDePerfilesZ;
    Dictionary<float, List<Tuple<NodeController, NodeController>>> gruposDePerfilesUp;

    List<PlaneForceController> planesCycles = new List<PlaneForceController>();
    GameObject profiles;
    /// <summary>
    /// afferenceCalc iterates this without a null check, so it must be filled before that call
    /// runs.
    /// </summary>
    Dictionary<int, StructureProfile> listProfiles;
    private Dictionary<NodeController, List<NodeController>> graph;

    // Start is called before the first frame update
    void Start()
    {
        // The list is replaced here, so the first node is always registered as "Node1" and
        // anything assigned in the inspector is discarded.
        nodeNo = 1;
        nodes = new List<NodeController>();
        firstNode.name = "Node" + nodeNo;
        nodes.Add(firstNode);
        tag = "Untagged";
        // Needs a scene object named "UIController" with a CameraController; if it is missing,
        // Find returns null and the GetComponent call throws.
        cameraController = GameObject.Find("UIController").GetComponent<CameraController>();
        gz = cameraController.top.GetComponent<TransformGizmo>();
        planes = new List<PlaneForceController>();
        
 }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // The gizmo is read again from the current camera on each release, because the camera
            // in use may have changed since Start.
            gz = cameraController.currentCamera.GetComponent<TransformGizmo>();
            Transform mainTargetRoot = gz.mainTargetRoot;
            // Recalculation runs only when the selected root is parented directly to this
            // structure, so manipulating unrelated objects triggers nothing.
            if (mainTargetRoot != null && mainTargetRoot.parent == transform)
            {
                calculateStructure();
            }


        }

    }
    void calculateStructure()
    {

        // Rebuilt on each run in a fixed order, and afferenceCalc assigns the first entry that
        // passes, so this order decides which section wins.
        standardProfilesList = new List<dynamic>();
        standardProfilesList.Add(perfil6x6);
        standardProfilesList.Add(perfil8x6);
        standardProfilesList.Add(perfil10x6);
        standardProfilesList.Add(perfil12x6);
        pairs = new List<Tuple<NodeController, NodeController>>();
        Debug.Log("Calculando vigas");
        // Counters restart on each run, so every active measure is renamed from scratch: posts as
        // letters from 1 upward, beams as 1, 2, 3 and so on.
        postNo = 1;
        beamNo = 1;

        foreach (var nodo in nodes)
        {
            foreach (var med in nodo.measures.Values)
            {
                if (med.gameObject.activeSelf)
                {
                    if (med.gameObject.name.Contains("Post"))
                    {
                        med.name = ConvertNumberToLetter(postNo);
                        postNo++;
                        Tuple<NodeController, NodeController> tuple = Tuple.Create(med.mA.GetComponent<NodeController>(), med.mB.GetComponent<NodeController>());
                        pairs.Add(tuple);
                    }
                    else
                    {
                        med.name = beamNo.ToString();
                        Tuple<NodeController, NodeController> tuple = Tuple.Create(new NodeController(), new NodeController());

                        // Orients each beam pair so its larger coordinate comes first. Example: mA
                        // at x=2 and mB at x=5 gives (mB, mA). With both at x=3 and z values of 7
                        // and 1, the node at z=7 comes first.
                        if (med.mA.transform.position.x == med.mB.transform.position.x)
                        {
                            if (med.mA.transform.position.z > med.mB.transform.position.z)
                            {
                                tuple = Tuple.Create(med.mA.GetComponent<NodeController>(), med.mB.GetComponent<NodeController>());
                            }
                            else
                            {
                                tuple = Tuple.Create(med.mB.GetComponent<NodeController>(), med.mA.GetComponent<NodeController>());

                            }
                        }
                        else
                        {
                            if (med.mA.transform.position.x > med.mB.transform.position.x)
                            {
                                tuple = Tuple.Create(med.mA.GetComponent<NodeController>(), med.mB.GetComponent<NodeController>());
                            }
                            else
                            {
                                tuple = Tuple.Create(med.mB.GetComponent<NodeController>(), med.mA.GetComponent<NodeController>());

                            }
                        }
                        pairs.Add(tuple);

                        beamNo++;
                    }
                }
            }
        }

        // Encuentra todos los ciclos
        List<List<NodeController>> chordlessCycles = FindChordlessCycles(nodes, pairs);

        // Muestra los ciclos encontrados
        Debug.Log("Chordless Cycles:");
        foreach (var cycle in chordlessCycles)
        {
            Debug.Log(string.Join(" -> ", cycle.Select(node => node.name)));
        }
        // Keeps the first cycle from each group that AreCyclesEquivalent matches and drops later
        // equivalent ones. Every new cycle is compared against all cycles kept so far.
        List<List<NodeController>> uniqueChordlessCycles = new List<List<NodeController>>();

        foreach (var cycle in chordlessCycles)
        {
            bool isEquivalent = false;
            foreach (var existingCycle in uniqueChordlessCycles)
            {
                if (AreCyclesEquivalent(cycle, existingCycle))
                {
                    isEquivalent = true;
                    break;
                }
            }

            if (!isEquivalent)
            {
                uniqueChordlessCycles.Add(cycle);
            }
        }

        Debug.Log("Smaller Cycles:");
        foreach (var cycle in uniqueChordlessCycles)
        {
            Debug.Log(string.Join(" -> ", cycle.Select(node => node.name)));
        }
        Debug.Log("Inner Cycles:");


        // The previous planes container is destroyed before a new one is created, so repeated
        // calculations do not pile up duplicate planes.
        if (cyclesPlanes != null)
        {
            GameObject.Destroy(cyclesPlanes);
        }
        cyclesPlanes = new GameObject("CyclePlanes");
        cyclesPlanes.transform.parent = transform;

        planes = new List<PlaneForceController>();
        List<List<NodeController>> filteredCycles = RemoveParentcycles(uniqueChordlessCycles);
        planesCycles = new List<PlaneForceController>();

        // Recorre y muestra los ciclos filtrados
        foreach (var cycle in filteredCycles)
        {
            string outputBuilder = string.Join(" -> ", cycle.Select(node => node.name));
            Debug.Log(outputBuilder);
            // Each plane object is named after its node chain and placed under CyclePlanes, so the
            // whole group is removed together on the next run.
            PlaneForceController pfc = new GameObject(outputBuilder) { transform = { parent = cyclesPlanes.transform } }.AddComponent<PlaneForceController>();
            pfc.nodes = cycle.Select(x => x.transform).ToList();
            pfc.CreatePlane();
            // Each cycle plane receives a fixed uniform load of 13.
            pfc.load = 13;
            pfc.loadtype = PlaneForceController.loadType.Uniform;
            planesCycles.Add(pfc);

        }
        // This order matters: afferenceCalc reads listProfiles and relies on standardProfilesList
        // having been filled at the start of this method.
        groupPairs();
        afferenceCalc();




    }

    private void afferenceCalc()
    {


        // Every profile is compared against every other profile, so the work grows with the square
        // of the profile count.
        foreach (var x in listProfiles.Values)
        {
            List<StructureProfile> startProfiles = new List<StructureProfile>();
            List<StructureProfile> endProfiles = new List<StructureProfile>();
            foreach (var y in listProfiles.Values)
            {
                if (y != x)
                {//Comparada siempre con una diferente

                    if (y.profileDirection != StructureProfile.direction.none)
                    {
                        if (y.profileDirection == StructureProfile.direction.post)
                        {
                            // A post whose start matches x's start in both x and z becomes
                            // startPost. Otherwise, a post whose start x equals x's end x and
                            // whose end z equals x's end z becomes endPost. A later match
                            // overwrites an earlier one.
                            if ((y.start.transform.position.x == x.start.transform.position.x) && (y.start.transform.position.z == x.start.transform.position.z))
                            {
                                x.startPost = y;
                            }
                            else if ((y.profileDirection == StructureProfile.direction.post) && (y.start.transform.position.x == x.end.transform.position.x) && (y.end.transform.position.z == x.end.transform.position.z))
                            {
                                x.endPost = y;

                            }
                        }
                        else if (x.profileDirection != y.profileDirection)
                        {
                            // A non-post profile y is attached at x's start when x's start shares
                            // y's x and its z is tested against y's start and end z, or when the
                            // same holds with x and z swapped. Example: x starting at (3,0,4) and
                            // y running from (3,0,0) to (3,0,8) sends z=4 to isInside with 0 and
                            // 8.
                            if ((x.start.transform.position.x == y.start.transform.position.x && isInside(x.start.transform.position.z, y.start.transform.position.z, y.end.transform.position.z)) ||
                                (x.start.transform.position.z == y.start.transform.position.z && isInside(x.start.transform.position.x, y.start.transform.position.x, y.end.transform.position.x)))
                            {
                                startProfiles.Add(y);

                            }
                            if ((x.end.transform.position.x == y.start.transform.position.x && isInside(x.end.transform.position.z, y.start.transform.position.z, y.end.transform.position.z)) ||
                                (x.end.transform.position.z == y.start.transform.position.z && isInside(x.end.transform.position.x, y.start.transform.position.x, y.end.transform.position.x)))
                            {
                                endProfiles.Add(y);

                            }
                        }

                    }
                }

            }
            // Both lists are replaced on every run, not appended to.
            x.startProfiles = startProfiles;
            x.endProfiles = endProfiles;
            // The wind value is fixed at 100 for every profile.
            float viento = 100;
            // Posts are linked to other profiles but never get a section chosen here.
            if (x.profileDirection != StructureProfile.direction.post)
            {

                for (int i = 0; i < standardProfilesList.Count(); i++)
                {
                    dynamic perfil = CalcProfile(viento, x, standardProfilesList[i]);
                    // A profile passes only if its vwind exceeds the wind value and its C
                    // stays below 1; if none passes, profileName is left unchanged.
                    if (perfil.vwind > viento)
                    {
                        if (perfil.C < 1)
                        {
                            x.profileName = standardProfilesList[i].name;
                            x.setProfile(standardProfilesList[i].name);
                            // Setting i to the list count ends the loop, so the first standard
                            // profile that passes is kept and the larger ones are not tried.
                            i = standardProfilesList.Count();
                        }
                    }
                }

            }
        }

    }






}
