using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RuntimeGizmos;
using UnityEngine;
using Xunit;

public class StructureTests : SceneTest
{
    // Node1 is on the floor at the origin; "postup" goes +y, "right" +z, "back" +x, 2 m each.
    static readonly string[] Bay = { "click Node1", "call Node1 NodeController.cloneNode postup",
        "call Node2 NodeController.cloneNode right", "call Node3 NodeController.cloneNode right" };

    static NodeController Node(string name) { return Named(name).GetComponent<NodeController>(); }

    static object Run(object target, string method, params object[] args)
    {
        return (target?.GetType() ?? typeof(StructureController)).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance).Invoke(target, args);
    }

    static object Section(StructureController sc, string field)
    {
        return typeof(StructureController).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sc);
    }

    // A square panel of four nodes at 2 m height, linked and calculated.
    static StructureController Ring(float span)
    {
        var sc = new GameObject("S").AddComponent<StructureController>();
        sc.nodes = new List<NodeController>();
        foreach (var (x, z) in new[] { (0f, 0f), (span, 0f), (span, span), (0f, span) })
        {
            var n = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Structure/structure"))).transform.GetChild(0).GetComponent<NodeController>();
            n.transform.position = new Vector3(x, 2, z);
            n.structureController = sc;
            Run(n, "init");
            sc.nodes.Add(n);
        }
        sc.nodes.ForEach(n => n.relatedAxisNodes());
        Run(sc, "calculateStructure");
        return sc;
    }

    static StructureProfile[] Beams(StructureController sc) { return sc.GetComponentsInChildren<StructureProfile>(); }

    [Fact]
    public void CloningAndDraggingOnTheTopCameraLinksNodesAndShowsTheirMeasures()
    {
        Start();
        Do(Bay);
        Assert.Equal(Named("Node4").transform, Named("top").GetComponent<TransformGizmo>().mainTargetRoot);
        Assert.Equal(new Vector3(0, 2, 4), Named("Node4").transform.position); // 2 up, then 2 + 2 along z
        // 41 px up and 5 px right at 18 m / 720 px: 1.025 m along z, 0.125 m along x.
        Do("mouse down 640 360", "mouse move 645 401", "mouse up 645 401", "mouse down 640 360");
        Assert.Equal(new Vector3(0, 2, 5), Named("Node4").transform.position); // z snapped to 5.0, x kept
        NodeController n2 = Node("Node2"), n3 = Node("Node3"), n4 = Node("Node4");
        Assert.Equal(n3.gameObject, n4.measureDOWN.mB);
        Assert.False(n3.measureUP.gameObject.activeSelf); // a linked pair shows one measure
        Assert.Equal("(A) 2", n2.measurePostDOWN.label.text); // first post, 2 m
        Assert.Equal("(1) 2", n3.measureDOWN.label.text); // first beam, 2 m
        Assert.Equal("(2) 3", n4.measureDOWN.label.text); // second beam, 5 - 2 m
        Config.MEASURE_SYSTEM = 1;
        try { Do("frames 1"); } finally { Config.MEASURE_SYSTEM = 0; }
        Assert.Equal("(2) 9' 10\" ", n4.measureDOWN.label.text); // 3 m = 118.1 in = 9 ft 10 in
        Assert.Equal("(A) 6' 6\" ", n2.measurePostDOWN.label.text); // 2 m = 78.7 in = 6 ft 6 in
        Do("click boundaries", "mouse down 640 360", "mouse up 640 360"); // released on a root object
        Assert.Equal(Named("boundaries").transform, Named("top").GetComponent<TransformGizmo>().mainTargetRoot);
        Assert.DoesNotContain("NullReferenceException", Output);
    }

    [Fact]
    public void ReleasingOverTheFrameFindsItsPanelsAndSizesItsBeams()
    {
        Start();
        // Bays z 0..2 and 2..5 (Node4 dragged 1 m), x 0..2; posts under Node2, Node4, Node6, Node9.
        Do(Bay);
        Do("mouse down 640 360", "mouse move 640 400", "mouse up 640 400",
            "call Node4 NodeController.cloneNode postdown", "call Node4 NodeController.cloneNode back",
            "call Node6 NodeController.cloneNode postdown", "call Node3 NodeController.cloneNode back",
            "call Node2 NodeController.cloneNode back", "call Node9 NodeController.cloneNode postdown",
            "mouse down 640 360", "mouse up 640 360");
        var panels = Named("CyclePlanes").GetComponentsInChildren<PlaneForceController>();
        Assert.Equal(new[] { "Node2 -> Node3 -> Node8 -> Node9", "Node3 -> Node4 -> Node6 -> Node8" }, panels.Select(p => p.name));
        Assert.All(panels, p => Assert.Equal(13f, p.load));
        Assert.Contains("Node3 -> Node4 -> Node6 -> Node8", Output);
        var profiles = Beams(Named("Structure").GetComponent<StructureController>());
        Assert.Equal(4, profiles.Count(p => p.profileDirection == StructureProfile.direction.post));
        var beams = profiles.Where(p => p.profileDirection != StructureProfile.direction.post).ToDictionary(p => p.name);
        // z 5 to 0 and x 2: both bays (13 + 13); 5 m, 2 m carried: deflection 6x6 4.19, 6x8 2.79, 6x10 2.01 cm, limit 500/240 = 2.08
        foreach (string name in new[] { "perfil:Node4 - Node2", "perfil:Node6 - Node9" })
            Assert.Equal((26f, "6x10", "CHECKS"), (beams[name].load, beams[name].profileName, beams[name].check));
        // the beam between the bays: 26 over 2 m, 5 m carried: 0.27 cm of 0.83 on 6x6
        Assert.Equal((26f, "6x6", "CHECKS"), (beams["perfil:Node8 - Node3"].load, beams["perfil:Node8 - Node3"].profileName, beams["perfil:Node8 - Node3"].check));
        Assert.Equal(13f, beams["perfil:Node6 - Node4"].load); // the 3 m bay alone
        Assert.Equal(13f, beams["perfil:Node9 - Node2"].load); // the 2 m bay alone
        Assert.Equal("6x6", beams["perfil:Node9 - Node2"].profileName);
        Assert.Equal(Color.yellow, beams["perfil:Node4 - Node2"].GetComponent<LineRenderer>().startColor); // 2.01 between 0.9 x 2.08 and 2.08
        Assert.Equal(Color.green, beams["perfil:Node8 - Node3"].GetComponent<LineRenderer>().startColor); // 0.27 under 0.9 x 0.83
        var lng = beams["perfil:Node4 - Node2"];
        // Factored 1.2 x 26 + 1.5 x wind 47.3 = 102.15 on half the 2 m carried; its moment 102.15 x 5² / 8
        // over 6x10's φMn 0.9 x 4455.5 x 2261 / 100. The beam between the bays carries 5 m: 2.5 x 102.15.
        Assert.Equal((102.15, 0.00352, 255.37), (Math.Round(lng.Wy, 2), Math.Round(lng.SSIx, 5), Math.Round(beams["perfil:Node8 - Node3"].Wy, 2)));
        Assert.Equal((Node("Node5"), Node("Node1")), (lng.startPost.end, lng.endPost.end));
        Assert.Equal(new[] { beams["perfil:Node6 - Node4"] }, lng.startProfiles);
        Assert.Equal(new[] { beams["perfil:Node9 - Node2"] }, lng.endProfiles);
        Assert.Contains("perfil:Node4 - Node2: 6x10 CHECKS", Screen());
        Assert.Contains("perfil:Node8 - Node3: 6x6 CHECKS", Screen());
    }

    [Theory]
    [InlineData(1, "A")]
    [InlineData(26, "Z")]
    [InlineData(27, "AA")]
    [InlineData(53, "BA")]
    public void PostsAreLetteredAsSpreadsheetColumns(int number, string letters)
    {
        Assert.Equal(letters, Run(null, "ConvertNumberToLetter", number));
    }

    [Fact]
    public void ATwoBayFrameGivesTwoPanels()
    {
        var sc = new GameObject("S").AddComponent<StructureController>();
        var n = Enumerable.Range(0, 6).Select(i => new GameObject("N" + i).AddComponent<NodeController>()).ToList();
        // n0 n1 n2 over n3 n4 n5
        var pairs = new[] { (0, 1), (1, 2), (3, 4), (4, 5), (0, 3), (1, 4), (2, 5) }.Select(p => Tuple.Create(n[p.Item1], n[p.Item2])).ToList();
        var unique = new List<List<NodeController>>();
        foreach (var c in sc.FindChordlessCycles(n, pairs))
            if (!unique.Any(u => (bool)Run(null, "AreCyclesEquivalent", c, u))) unique.Add(c);
        Assert.Equal(3, unique.Count); // the outer ring and the two bays
        Assert.True((bool)Run(null, "AreCyclesEquivalent", new List<NodeController> { n[0], n[1], n[4], n[3] }, new List<NodeController> { n[4], n[1], n[0], n[3] }));
        var bays = (List<List<NodeController>>)Run(null, "RemoveParentcycles", unique);
        Assert.Equal(new[] { "N0 N1 N3 N4", "N1 N2 N4 N5" }, bays.Select(b => string.Join(" ", b.Select(x => x.name).OrderBy(s => s))).OrderBy(s => s));
    }

    [Fact]
    public void AUniformPanelLoadsBothDirectionsOnce()
    {
        var sc = Ring(2);
        var n = sc.nodes;
        foreach (var d in new[] { StructureProfile.direction.x, StructureProfile.direction.z })
        {
            object[] a = { n[0], n[1], d, new List<PlaneForceController>(), null, null };
            Run(sc, "GetLoadProfile", a);
            Assert.Equal(13f, a[4]);
            a = new[] { n[1], n[2], d, a[5], null, null };
            Run(sc, "GetLoadProfile", a);
            Assert.Equal(0f, a[4]); // already counted in that list
        }
    }

    [Fact]
    public void CalcProfileChecksStrengthFirstThenDeflection()
    {
        // On 6x6 (Z 1321.28, I 203.3), one panel of 13 plus wind 47.3 as wide as the span:
        // 2 m: deflection 0.09 of 0.83; 4 m: 2.82 of 1.67, strength 0.01; 20 m: moment 43690 over 26887.
        foreach (var (span, check, colour) in new[] { (2f, "CHECKS", Color.green), (4f, "DEFLECTS", Color.red), (20f, "FAIL", Color.red) })
        {
            var sc = Ring(span);
            var beam = Beams(sc)[0];
            sc.CalcProfile(100, beam, Section(sc, "perfil6x6"));
            Assert.Equal((check, colour), (beam.check, beam.GetComponent<LineRenderer>().startColor));
        }
    }

    [Fact]
    public void ALongerSpanNeedsALargerSectionAndOneNoSectionCarriesStaysUnnamed()
    {
        Assert.All(Beams(Ring(2)), b => Assert.Equal("6x6", b.profileName)); // 0.09 of 0.83 cm
        Assert.All(Beams(Ring(4)), b => Assert.Equal("6x10", b.profileName)); // 6x6 2.82, 6x8 1.88, 6x10 1.35 of 1.67
        Assert.All(Beams(Ring(20)), b => Assert.Null(b.profileName)); // 6x12 still far past 8.33
    }
}
