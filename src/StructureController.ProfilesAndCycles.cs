/*
 * Turns a structure's node pairs into profile objects. Axis-aligned pairs are sorted into runs
 * along z, runs along x or vertical posts, and touching pairs in each horizontal group are chained
 * into one profile whose load is the sum of the plane loads touching it. groupPairs drives this:
 * it rebuilds the profiles container and registry, then calls GetLoadProfile to gather loads and
 * createProfile to build and register each profile. Its X pass must run before its Z pass, because
 * the Z pass reads the nodes the X pass recorded. FilterProfiles folds profiles lying along
 * another profile's line into combined ones, and a second set of helpers builds an adjacency map
 * from pairs, collects node cycles by depth-first search and drops cycles that enclose smaller
 * ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
public partial class StructureController : MonoBehaviour
{
    float fy = 2261;//Mpa
    float young = 700000; //Mpa

    /// <summary>
    /// Tests the closed interval between the two bounds, so their order does not matter:
    /// isInside(5, 10, 2) checks 2 to 10 and returns true, and a target equal to either bound also
    /// counts as inside.
    /// </summary>
    private bool isInside(float target, float bound1, float bound2)
    {
        float lowerBound = Math.Min(bound1, bound2);
        float upperBound = Math.Max(bound1, bound2);
        return (target >= lowerBound && target <= upperBound);
    }

    /// <summary>
    /// Rebuilds every profile from pairs and resets all grouping state, so each call starts from
    /// scratch rather than adding to earlier results. Pairs are grouped by the coordinate they
    /// share, each horizontal group is walked in order to chain touching pairs, and each chain
    /// becomes one profile through createProfile.
    /// </summary>
    void groupPairs()
    {
        // Destroying the old container also removes every profile object parented under it, so
        // profiles from an earlier call disappear; Unity carries out the destroy after the current
        // frame update.
        if (profiles != null)
        {
            Destroy(profiles);
        }
        profiles = new GameObject("profiles");
        profiles.transform.parent = this.transform;
        listProfiles = new Dictionary<int, StructureProfile>();

        mergedInX = new List<NodeController>();
        mergedInZ = new List<NodeController>();
        gruposDePerfilesX = new Dictionary<float, List<Tuple<NodeController, NodeController>>>();
        gruposDePerfilesZ = new Dictionary<float, List<Tuple<NodeController, NodeController>>>();
        gruposDePerfilesUp = new Dictionary<float, List<Tuple<NodeController, NodeController>>>();
        // A pair is kept only when two of its coordinates match exactly. Floats are compared with
        // ==, so a pair slightly off an axis fails all three tests and is skipped. The tests run
        // in order, so a pair with both ends at the same position lands in the first group.
        foreach (var par in pairs)
        {
            string direccion = "x";
            float valorClave = 0;
            bool found = false;
            // Same x and y means the pair runs along z. It is grouped under its x value, so pairs
            // at different heights with the same x share a group.
            if (par.Item1.transform.position.x == par.Item2.transform.position.x && par.Item1.transform.position.y == par.Item2.transform.position.y)
            {
                direccion = "x";
                valorClave = par.Item1.transform.position.x;
                found = true;
            }
            else if (par.Item1.transform.position.z == par.Item2.transform.position.z && par.Item1.transform.position.y == par.Item2.transform.position.y)
            {
                direccion = "z";
                valorClave = par.Item1.transform.position.z;
                found = true;
            }
            else if (par.Item1.transform.position.z == par.Item2.transform.position.z && par.Item1.transform.position.x == par.Item2.transform.position.x)
            {
                direccion = "up";
                valorClave = par.Item1.transform.position.y;
                found = true;
            }
            if (found)
            {
                if (direccion == "x")
                {
                    // Verificar si ya existe una lista para el valor de la clave en el diccionario
                    if (gruposDePerfilesX.ContainsKey(valorClave))
                    {
                        // Si ya existe, simplemente añadir el elemento a la lista existente
                        gruposDePerfilesX[valorClave].Add(par);
                    }
                    else
                    {
                        // Si no existe, crear una nueva lista, añadir el elemento y agregar la lista al diccionario
                        List<Tuple<NodeController, NodeController>> nuevaLista = new List<Tuple<NodeController, NodeController>>();
                        nuevaLista.Add(par);
                        gruposDePerfilesX.Add(valorClave, nuevaLista);
                    }
                }
                else if (direccion == "z")
                {
                    // Verificar si ya existe una lista para el valor de la clave en el diccionario
                    if (gruposDePerfilesZ.ContainsKey(valorClave))
                    {
                        // Si ya existe, simplemente añadir el elemento a la lista existente
                        gruposDePerfilesZ[valorClave].Add(par);
                    }
                    else
                    {
                        // Si no existe, crear una nueva lista, añadir el elemento y agregar la lista al diccionario
                        List<Tuple<NodeController, NodeController>> nuevaLista = new List<Tuple<NodeController, NodeController>>();
                        nuevaLista.Add(par);
                        gruposDePerfilesZ.Add(valorClave, nuevaLista);
                    }
                }
                else if (direccion == "up")
                {
                    // Each vertical pair becomes its own post profile at once, with zero load and
                    // an empty plane list; posts are never chained.
                    createProfile(par.Item1, par.Item2, StructureProfile.direction.post, 0, new List<PlaneForceController>());
                    // Verificar si ya existe una lista para el valor de la clave en el diccionario
                    if (gruposDePerfilesUp.ContainsKey(valorClave))
                    {
                        // Si ya existe, simplemente añadir el elemento a la lista existente
                        gruposDePerfilesUp[valorClave].Add(par);
                    }
                    else
                    {
                        // Si no existe, crear una nueva lista, añadir el elemento y agregar la lista al diccionario
                        List<Tuple<NodeController, NodeController>> nuevaLista = new List<Tuple<NodeController, NodeController>>();
                        nuevaLista.Add(par);
                        gruposDePerfilesUp.Add(valorClave, nuevaLista);
                    }
                }
            }
        }
        // X pass: within each group, pairs are sorted and chained, and a profile is emitted
        // whenever the chain breaks and once more for the group's final chain. start and end mark
        // the current chain, memoryLoad holds its summed load and loadsMerged holds the planes
        // already counted for it.
        foreach (var grupo in gruposDePerfilesX)
        {
            // Pairs are sorted by the z of their midpoint, highest first, so chaining depends on
            // pair orientation. With A at z 2, B at z 1 and C at z 0, pairs (A,B) then (B,C) chain
            // into A to C, but a pair stored as (C,B) breaks the chain.
            var grupoOrdenado = grupo.Value.OrderByDescending(elemento => CalculateCenterPoint(elemento.Item1.transform.position, elemento.Item2.transform.position).z);
            bool first = true;
            NodeController start = null;
            NodeController end = null;
            float memoryLoad = 0;
            float load = 0;
            List<PlaneForceController> loadsMerged = new List<PlaneForceController>();
            foreach (var par in grupoOrdenado)
            {
                if (first)
                {
                    start = par.Item1;
                    end = par.Item2;
                    first = false;
                    mergedInX.Add(par.Item1);
                    load = 0;
                    GetLoadProfile(par.Item1, par.Item2, StructureProfile.direction.x, loadsMerged, out load, out loadsMerged);
                    memoryLoad += load;

                }
                else
                {
                    // Counts the pairs that touch this joint node at either end; the next test
                    // treats four or more as a junction.
                    int number = pairs.Count(e => e.Item1 == par.Item1 || e.Item2 == par.Item1);

                    // The chain grows only if this pair starts where the chain ends, that node's
                    // measurePostDOWN has both mA and mB null, and the node is not a junction of
                    // four or more pairs already merged in the other direction.
                    if ((par.Item1 == end && par.Item1.measurePostDOWN.mA == null && end.measurePostDOWN.mB == null) && (number < 4 || !mergedInZ.Contains(par.Item1)))
                    {
                        end = par.Item2;
                        load = 0;
                        GetLoadProfile(par.Item1, par.Item2, StructureProfile.direction.x, loadsMerged, out load, out loadsMerged);
                        memoryLoad += load;
                    }
                    else
                    {
                        // The chain is broken, so the finished span becomes a profile before this
                        // pair opens a new chain.
                        createProfile(start, end, StructureProfile.direction.x, memoryLoad, loadsMerged);
                        start = par.Item1;
                        end = par.Item2;
                        memoryLoad = 0;
                        // createProfile stores the list object itself as the profile's planes, so
                        // a fresh list is needed here; reusing the old one would add the next
                        // chain's planes to the finished profile.
                        loadsMerged = new List<PlaneForceController>();
                        load = 0;
                        GetLoadProfile(par.Item1, par.Item2, StructureProfile.direction.x, loadsMerged, out load, out loadsMerged);
                        memoryLoad += load;
                    }
                    if (!mergedInX.Contains(par.Item1))
                    {
                        mergedInX.Add(par.Item1);
                    }
                }

            }
            // The last end node is recorded here because the loop only records each pair's first
            // node.
            if (!mergedInX.Contains(end))
            {
                mergedInX.Add(end);
            }
            // Looks for planes touching the chain's two outer end nodes, which no single-segment
            // call can match once the chain has several segments. Planes already in loadsMerged
            // are skipped, so none is counted twice.
            load = 0;
            GetLoadProfile(start, end, StructureProfile.direction.x, loadsMerged, out load, out loadsMerged);
            memoryLoad += load;
            createProfile(start, end, StructureProfile.direction.x, memoryLoad, loadsMerged);
            Debug.Log("organizado");
        }


        //Z
        foreach (var grupo in gruposDePerfilesZ)
        {
            // Z pass: the same walk as the X pass, sorted by midpoint x and using direction z.
            var grupoOrdenado = grupo.Value.OrderByDescending(elemento => CalculateCenterPoint(elemento.Item1.transform.position, elemento.Item2.transform.position).x);
            bool first = true;
            NodeController start = null;
            NodeController end = null;
            float memoryLoad = 0;
            float load = 0;
            List<PlaneForceController> loadsMerged = new List<PlaneForceController>();
            foreach (var par in grupoOrdenado)
            {
                if (first)
                {
                    start = par.Item1;
                    end = par.Item2;
                    first = false;
                    load = 0;
                    GetLoadProfile(par.Item1, par.Item2, StructureProfile.direction.z, loadsMerged, out load, out loadsMerged);
                    memoryLoad += load;
                    if (!mergedInZ.Contains(par.Item1))
                    {
                        mergedInZ.Add(par.Item1);
                    }
                }
                else
                {
                    int number = pairs.Count(e => e.Item1 == par.Item1 || e.Item2 == par.Item1);

                    // Reads mergedInX as filled by the X pass, so the X loop must stay before this
                    // one for X junction nodes to stop Z chains.
                    if ((par.Item1 == end && par.Item1.measurePostDOWN.mA == null && end.measurePostDOWN.mB == null) && (number < 4 || !mergedInX.Contains(par.Item1)))
                    {
                        end = par.Item2;
                        load = 0;
                        GetLoadProfile(par.Item1, par.Item2, StructureProfile.direction.z, loadsMerged, out load, out loadsMerged);
                        memoryLoad += load;

                    }
                    else
                    {
                        createProfile(start, end, StructureProfile.direction.z, memoryLoad, loadsMerged);
                        start = par.Item1;
                        end = par.Item2;
                        memoryLoad = 0;
                        loadsMerged = new List<PlaneForceController>();
                        load = 0;
                        GetLoadProfile(par.Item1, par.Item2, StructureProfile.direction.z, loadsMerged, out load, out loadsMerged);
                        memoryLoad += load;
                    }
                    if (!mergedInZ.Contains(par.Item1))
                    {
                        mergedInZ.Add(par.Item1);
                    }
                }
            }
            if (!mergedInZ.Contains(end))
            {
                mergedInZ.Add(end);
            }
            load = 0;
            GetLoadProfile(start, end, StructureProfile.direction.z, loadsMerged, out load, out loadsMerged);
            memoryLoad += load;
            createProfile(start, end, StructureProfile.direction.z, memoryLoad, loadsMerged);
            Debug.Log("organizado");
        }
    }

    /// <summary>
    /// Sums the loads of planes whose node list holds both start and end and whose load type fits
    /// the direction: All always counts, OnlyY counts only for direction z and OnlyX only for
    /// direction x. Each matched plane is appended to loads, the same list returned through
    /// loadsResult, so one list passed across a chain counts each plane at most once. Example:
    /// touching planes with load 3 (All) and 2 (OnlyX) give 5 for direction x and 3 for direction
    /// z.
    /// </summary>
    void GetLoadProfile(NodeController start, NodeController end, StructureProfile.direction direction, List<PlaneForceController> loads, out float load, out List<PlaneForceController> loadsResult)
    {
        load = 0;
        foreach (PlaneForceController plane in planesCycles)
        {
            // Planes already counted earlier in the chain are skipped here.
            if (!loads.Contains(plane))
            {
                if (plane.nodes.Contains(start.transform) && plane.nodes.Contains(end.transform))
                {
                    if (plane.loadtype == PlaneForceController.loadType.All)
                    {
                        load += plane.load;
                        loads.Add(plane);
                    }
                    else if (plane.loadtype == PlaneForceController.loadType.OnlyY && direction == StructureProfile.direction.z)
                    {
                        load += plane.load;
                        loads.Add(plane);
                    }
                    else if (plane.loadtype == PlaneForceController.loadType.OnlyX && direction == StructureProfile.direction.x)
                    {
                        load += plane.load;
                        loads.Add(plane);
                    }
                }
            }
        }
        // Hands back the same list object that was passed in, now holding the newly matched
        // planes.
        loadsResult = loads;
    }

    Vector3 CalculateCenterPoint(Vector3 point1, Vector3 point2)
    {
        // Calcular el punto central en el plano (x, y, z)
        return Vector3.Lerp(point1, point2, 0.5f);
    }

    /// <summary>
    /// Builds one profile object under the profiles container, which groupPairs must create first,
    /// draws it through paintProfile and registers it in listProfiles. The loads list is stored as
    /// the profile's planes without copying.
    /// </summary>
    void createProfile(NodeController startNode, NodeController endNode, StructureProfile.direction direction, float load, List<PlaneForceController> loads)
    {
        GameObject newObject = new GameObject("perfil:" + startNode.name + " - " + endNode.name);
        newObject.transform.parent = profiles.transform;
        StructureProfile profile = newObject.AddComponent<StructureProfile>();
        profile.start = startNode;
        profile.planes = loads;
        profile.end = endNode;
        profile.profileDirection = direction;
        profile.load = load;
        profile.paintProfile();
        // The registry key is the profile's GetHashCode; a profile whose key is already present is
        // still created and drawn but not registered.
        if (!listProfiles.ContainsKey(profile.GetHashCode()))
        {
            listProfiles.Add(profile.GetHashCode(), profile);
        }
    }

    /// <summary>
    /// Finds the closest points between two infinite lines, A through a1 and a2 and B through b1
    /// and b2. t and u are positions along each direction vector and are not clamped, so the points
    /// may lie beyond the given ends. Example: a1 (0,0,0), a2 (1,0,0), b1 (2,1,0), b2 (2,1,1) give
    /// t 2 and u 0, so joinedPointA is (2,0,0) and joinedPointB is (2,1,0).
    /// </summary>
    private static void JoinLines(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2, out Vector3 joinedPointA, out Vector3 joinedPointB)
    {
        Vector3 aDir = a2 - a1;
        Vector3 bDir = b2 - b1;
        float ab = Vector3.Dot(aDir, aDir);
        float bb = Vector3.Dot(bDir, bDir);
        float ab_bb = Vector3.Dot(aDir, bDir);
        // The shared denominator is zero for parallel lines or a zero-length direction, and the
        // float division then gives infinity or NaN.
        float t = (ab_bb * Vector3.Dot(bDir, a1 - b1) + Vector3.Dot(aDir, b1 - a1) * bb) / (ab * bb - ab_bb * ab_bb);
        float u = (ab * Vector3.Dot(bDir, a1 - b1) + ab_bb * Vector3.Dot(aDir, b1 - a1)) / (ab * bb - ab_bb * ab_bb);
        joinedPointA = a1 + t * aDir;
        joinedPointB = b1 + u * bDir;
    }

    /// <summary>
    /// Folds each profile lying along another profile's line into that other one, editing and
    /// returning the same dictionary. When the two share a node, a new profile replaces the
    /// container; otherwise the container is kept with the added load. In both cases the contained
    /// profile is destroyed. Combined profiles are added only after the loops, so they are not
    /// checked again in this call.
    /// </summary>
    public Dictionary<int, StructureProfile> FilterProfiles(Dictionary<int, StructureProfile> profiles)
    {
        Dictionary<int, StructureProfile> delete = new Dictionary<int, StructureProfile>();
        List<StructureProfile> merged = new List<StructureProfile>();
        foreach (StructureProfile x in profiles.Values)
        {
            bool found = false;
            // A profile already replaced by a combined one is not folded again.
            if (delete.ContainsKey(x.GetHashCode()))
                continue;
            foreach (StructureProfile y in profiles.Values)
            {
                // Skips comparing a profile with itself, and profiles already folded or replaced.
                if (x.GetHashCode() != y.GetHashCode() && !delete.ContainsKey(y.GetHashCode()))
                {
                    // Asks whether x's segment lies inside y's line, with y as the container.
                    if (IsLineContained(y.start.transform.position, y.end.transform.position, x.start.transform.position, x.end.transform.position))
                    {
                        Debug.Log(x.name + " is contained in " + y.name);
                        // y gains x's load even when y is then replaced, because the new profile
                        // copies y.load.
                        y.load += x.load;
                        NodeController start = null;
                        NodeController end = null;
                        // The four checks are not exclusive, so when several match, the last one
                        // decides start and end. Example: x.start == y.end alone gives x.end to
                        // y.start.
                        if (x.start == y.end)
                        {
                            start = x.end;
                            end = y.start;
                        }
                        if (x.end == y.start)
                        {
                            start = x.start;
                            end = y.end;
                        }
                        // Shared start: the combined profile runs from it to the far end of
                        // whichever profile is longer.
                        if (x.start == y.start)
                        {
                            start = x.start;
                            if (Vector3.Distance(x.start.transform.position, x.end.transform.position) > Vector3.Distance(y.start.transform.position, y.end.transform.position))
                            {
                                end = x.end;
                            }
                            else
                            {
                                end = y.end;
                            }

                        }
                        // Shared end: the combined profile runs from it back to the start of
                        // whichever profile is longer.
                        if (x.end == y.end)
                        {
                            start = x.end;
                            if (Vector3.Distance(x.start.transform.position, x.end.transform.position) > Vector3.Distance(y.start.transform.position, y.end.transform.position))
                            {
                                end = x.start;
                            }
                            else
                            {
                                end = y.start;
                            }
                        }
                        // With no shared node both stay null, so no new profile is made, and y
                        // remains with x's load added but without x's planes.
                        if (start != null && end != null)
                        {
                            GameObject newObject = new GameObject("perfil:" + start.name + " - " + end.name);
                            newObject.transform.parent = this.profiles.transform;
                            StructureProfile profile = newObject.AddComponent<StructureProfile>();
                            profile.start = start;
                            profile.end = end;
                            profile.profileDirection = x.profileDirection;
                            profile.load = y.load;
                            // Union drops duplicates, so a plane found in both lists appears once.
                            profile.planes = x.planes.Union(y.planes).ToList();
                            profile.paintProfile();
                            // The combined profile takes y's place.
                            merged.Add(profile);
                            delete.Add(y.GetHashCode(), y);
                        }
                        found = true;
                        break;
                    }
                }
            }
            // Of two profiles with the same ends, only the first is folded into the other.
            if (found)
            {
                delete.Add(x.GetHashCode(), x);
            }
        }
        // Removals and destroys wait until the loops end, because the dictionary cannot change
        // while it is being enumerated.
        foreach (KeyValuePair<int, StructureProfile> elemento in delete)
        {
            profiles.Remove(elemento.Key);
            Destroy(elemento.Value.gameObject);
        }
        // Combined profiles enter under their own hash key; Add throws if that key is already
        // present.
        foreach (StructureProfile profile in merged)
        {
            profiles.Add(profile.GetHashCode(), profile);
        }

        return profiles;
    }

    /// <summary>
    /// True when line2 lies within line1. Both lines must sit in one plane of constant x or
    /// constant z and be parallel, and both ends of line2, projected on line1's direction, must
    /// fall between line1's ends. Example: line1 (0,0,0) to (0,0,4) and line2 (0,0,1) to (0,0,3)
    /// project to 1 and 3, both within 0 to 4, so it returns true. Each call writes all four points
    /// to the log.
    /// </summary>
    private static bool IsLineContained(Vector3 line1StartPoint, Vector3 line1EndPoint, Vector3 line2StartPoint, Vector3 line2EndPoint)
    {
        Debug.Log(line1StartPoint);
        Debug.Log(line1EndPoint);
        Debug.Log(line2StartPoint);
        Debug.Log(line2EndPoint);
        // Both lines having constant x, plus line1StartPoint.x == line2EndPoint.x, puts all four
        // points in one x plane; the second clause does the same for z.
        if ((line1StartPoint.x == line1EndPoint.x && line2StartPoint.x == line2EndPoint.x && line1StartPoint.x == line2EndPoint.x) || (line1StartPoint.z == line1EndPoint.z && line2StartPoint.z == line2EndPoint.z && line1StartPoint.z == line2EndPoint.z))
        {
            Vector3 line1Direction = (line1EndPoint - line1StartPoint).normalized;
            Vector3 line2Direction = (line2EndPoint - line2StartPoint).normalized;
            Vector3 crossProduct1 = Vector3.Cross(line1Direction, line2Direction);
            Vector3 crossProduct2 = Vector3.Cross(line2Direction, line1Direction);

            // A near-zero cross product means the directions are parallel or opposite, so line2
            // may run either way.
            if (Mathf.Approximately(crossProduct1.sqrMagnitude, 0) && Mathf.Approximately(crossProduct2.sqrMagnitude, 0))
            {
                Vector3 line2ToLine1Start = line2StartPoint - line1StartPoint;
                Vector3 line2ToLine1End = line2EndPoint - line1StartPoint;

                // Both ends of line2 must lie between line1's start and end along its direction. A
                // zero-length line1 normalizes to zero, so every test here passes.
                if (Vector3.Dot(line2ToLine1Start, line1Direction) >= 0 &&
                    Vector3.Dot(line2ToLine1End, line1Direction) >= 0 &&
                    Vector3.Dot(line2ToLine1Start, line1Direction) <= Vector3.Distance(line1StartPoint, line1EndPoint) &&
                    Vector3.Dot(line2ToLine1End, line1Direction) <= Vector3.Distance(line1StartPoint, line1EndPoint))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Compares only x and z of the end nodes and ignores height. It is true when profile1's start
    /// has x at least and z at most those of profile2's start, and profile1's end has x and z at
    /// least those of profile2's end.
    /// </summary>
    public static bool IsProfileContained(StructureProfile profile1, StructureProfile profile2)
    {
        // Verificar si el perfil1 está contenido en el perfil2
        return profile1.start.transform.position.x >= profile2.start.transform.position.x &&
               profile1.start.transform.position.z <= profile2.start.transform.position.z &&
               profile1.end.transform.position.x >= profile2.end.transform.position.x &&
               profile1.end.transform.position.z >= profile2.end.transform.position.z;
    }

    /// <summary>
    /// Keeps, in input order, the cycles that IsParentofCycles does not flag. For a square A B C D
    /// with diagonal A C, the cycles A B C, A C D and A B C D reduce to the two triangles, because
    /// the square holds the smaller cycle A B C.
    /// </summary>
    static List<List<NodeController>> RemoveParentcycles(List<List<NodeController>> cycles)
    {
        List<List<NodeController>> resultcycles = new List<List<NodeController>>();

        foreach (var cycle in cycles)
        {
            if (!IsParentofCycles(cycle, cycles))
            {
                resultcycles.Add(cycle);
            }
        }

        return resultcycles;
    }

    /// <summary>
    /// Flags a cycle as a parent when it holds every node of some shorter cycle, or when shorter
    /// cycles together cover all its nodes. Cycles of equal or greater length are ignored, so a
    /// cycle never flags itself or copies of itself.
    /// </summary>
    static bool IsParentofCycles(List<NodeController> parentCheckcycle, List<List<NodeController>> cycles)
    {
        List<NodeController> parentClone = new List<NodeController>(parentCheckcycle);

        foreach (var cycle in cycles)
        {
            if (cycle.Count < parentCheckcycle.Count)
            {
                if (IsSubCycle(cycle, parentCheckcycle))
                {
                    return true;
                }
                // A shorter cycle that is not fully inside still strikes off the nodes it shares;
                // the work is done on a copy, so the caller's list is untouched.
                foreach (var node in parentCheckcycle)
                {
                    if (cycle.Contains(node))
                    {
                        parentClone.Remove(node);
                    }
                }
            }
        }
        // An empty copy means shorter cycles cover every node; an empty input cycle also ends here
        // and is flagged.
        if (parentClone.Count == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Two cycles match when they have the same length and the same node set, so order and
    /// direction do not matter: A B C matches C A B and C B A.
    /// </summary>
    static bool AreCyclesEquivalent(List<NodeController> cycleA, List<NodeController> cycleB)
    {
        if (cycleA.Count != cycleB.Count)
        {
            return false;
        }

        HashSet<NodeController> setA = new HashSet<NodeController>(cycleA);
        HashSet<NodeController> setB = new HashSet<NodeController>(cycleB);

        return setA.SetEquals(setB);
    }

    /// <summary>
    /// True when every node of cycle also appears in parentCheckcycle, in any order; an empty cycle
    /// always counts as a sub-cycle.
    /// </summary>
    static bool IsSubCycle(List<NodeController> cycle, List<NodeController> parentCheckcycle)
    {
        foreach (var element in cycle)
        {
            if (!parentCheckcycle.Contains(element))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Runs a depth-first search from every node over the graph built from pairs and returns every
    /// closed path it records; no chord test is applied here. The same cycle can appear several
    /// times, from different start nodes and in both directions, while AreCyclesEquivalent compares
    /// cycles as node sets.
    /// </summary>
    public List<List<NodeController>> FindChordlessCycles(List<NodeController> nodes, List<Tuple<NodeController, NodeController>> pairs)
    {
        BuildGraph(nodes, pairs);
        List<List<NodeController>> chordlessCycles = new List<List<NodeController>>();
        foreach (var node in nodes)
        {
            List<NodeController> cycle = new List<NodeController> { node };
            DFS(node, node, cycle, chordlessCycles);
        }
        return chordlessCycles;
    }
    /// <summary>
    /// Replaces the shared graph field with an undirected adjacency list in which each pair adds
    /// each node to the other's list. Every pair node must be in nodes, or the indexer throws
    /// KeyNotFoundException; a repeated pair gives repeated neighbours.
    /// </summary>
    private void BuildGraph(List<NodeController> nodes, List<Tuple<NodeController, NodeController>> pairs)
    {
        graph = new Dictionary<NodeController, List<NodeController>>();
        foreach (var node in nodes)
        {
            graph[node] = new List<NodeController>();
        }
        foreach (var pair in pairs)
        {
            NodeController u = pair.Item1;
            NodeController v = pair.Item2;
            graph[u].Add(v);
            graph[v].Add(u);
        }
    }
    /// <summary>
    /// Extends the current path, held in cycle, one unvisited neighbour at a time, and removes each
    /// step after the recursive call returns so the same list can be reused.
    /// </summary>
    private void DFS(NodeController startNode, NodeController currentNode, List<NodeController> cycle, List<List<NodeController>> chordlessCycles)
    {
        foreach (var neighbor in graph[currentNode])
        {
            // Reaching the start again with at least three nodes closes a cycle. A copy is stored
            // because cycle keeps changing, and returning here leaves this node's remaining
            // neighbours unexplored on this path.
            if (neighbor == startNode && cycle.Count > 2)
            {
                chordlessCycles.Add(new List<NodeController>(cycle));
                return;
            }
            if (!cycle.Contains(neighbor))
            {
                cycle.Add(neighbor);
                DFS(startNode, neighbor, cycle, chordlessCycles);
                cycle.Remove(neighbor);
            }

        }
    }
    /// <summary>
    /// Advances the shared counter nodeNo before reading it, so a counter at 4 returns "5".
    /// </summary>
    public string getNextNode()
    {
        nodeNo += 1;
        return nodeNo + "";
    }

    /// <summary>
    /// Converts a positive number to spreadsheet-style column letters: 1 gives A, 26 gives Z and 27
    /// gives AA.
    /// </summary>
    private static string ConvertNumberToLetter(int number)
    {
        string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        // Shifting to zero-based lets each digit index letters directly. Example: 28 becomes 27,
        // with quotient 1 and remainder 1, so the recursion gives A and the remainder gives B,
        // returning AB. Zero or a negative number leaves a negative remainder, and indexing
        // letters with it throws IndexOutOfRangeException.
        number--;
        int quotient = number / 26;
        int remainder = number % 26;
        string result = string.Empty;
        if (quotient > 0)
        {
            result += ConvertNumberToLetter(quotient);
        }
        result += letters[remainder].ToString();
        return result;
    }
    /// <summary>
    /// Section tables kept as anonymous objects, each holding area, inertia about X and Y, section
    /// modulus about X and Y, a display name and a min and max. The fields are typed object, so
    /// these members can only be read through reflection or dynamic.
    /// </summary>
    private object perfil6x6 = new { area = 37.1, inertiaX = 203.3, inertiaY = 203.3, name = "6x6", modulusX = 1321.28, modulusY = 1321.28, min = 0, max = 1750 }; //1321.28 cm3
    private object perfil8x6 = new { area = 43.547, inertiaX = 305.43, inertiaY = 250.41, name = "6x8", modulusX = 2607.22, modulusY = 1665.52, min = 0, max = 1750 }; //2607.22 cm3
    private object perfil10x6 = new { area = 50, inertiaX = 424.53, inertiaY = 297.53, name = "6x10", modulusX = 4455.519, modulusY = 2009.83, min = 0, max = 1750 };
    private object perfil12x6 = new { area = 56.451, inertiaX = 559.72, inertiaY = 344.64, name = "6x12", modulusX = 6948.25, modulusY = 2354.09, min = 0, max = 1750 }; //6948.25 cm3
}
