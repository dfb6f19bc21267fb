/*
 * Drives the level-test scene through Session commands and checks the designers' tools by what
 * they log or hold afterwards: the level generator's layer lists, the layer search across level
 * files, a chain's hanging, cutting and coiling, and ClipperHelper's polygon intersection. Two
 * private helpers turn a command log into layer names and a polygon into its area, so assertions
 * compare plain arrays and numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delaunay;
using UnityEngine;
using Xunit;

// The level designers' tools in the level-test scene, the chains, and polygon clipping.
public class DesignTests
{
    /// <summary>
    /// Keeps only the log lines that begin with "[log] Layer" and drops their first six characters,
    /// the "[log] " prefix, so "[log] Layer3" becomes "Layer3"; log order is kept, which matters
    /// because whole arrays are compared. A log with no such line gives an empty array.
    /// </summary>
    private static string[] Layers(string log)
    {
        return log.Split('\n').Where(l => l.StartsWith("[log] Layer")).Select(l => l.Substring(6)).ToArray();
    }

    [Fact]
    public void LevelGeneratorBuildsClearsAndListsTheLayersOfAFileOrItsLists()
    {
        Session s = new Session();
        s.Play("scene LevelTest", "wait 0.2");
        // Before any Generate, Refresh reports the three layers the scene starts with, in exactly
        // this order.
        Assert.Equal(new[] { "Layer1", "Layer3", "Layer2" }, Layers(s.Play("click LevelGenerator Refresh")));
        s.Play("click LevelGenerator Generate level1");
        // Generating level1 replaces the starting layers with seven; Layer5 ends up at y -5 and
        // Layer4, listed last, at y -65.
        Assert.Equal(new[] { "Layer5", "Layer7", "Layer8", "Layer9", "Layer10", "Layer11", "Layer4" }, Layers(s.Play("click LevelGenerator Refresh")));
        Assert.Equal(-5f, GameObject.Find("LevelLoader/Layer5").transform.position.y);
        Assert.Equal(-65f, GameObject.Find("LevelLoader/Layer4").transform.position.y);
        s.Play("click LevelGenerator Clear");
        Assert.Empty(Layers(s.Play("click LevelGenerator Refresh")));
        s.Play("set LevelGenerator layersInstantiated 2,3", "click LevelGenerator GenerateWithCurrentList");
        Assert.Equal(new[] { "Layer2", "Layer3" }, Layers(s.Play("click LevelGenerator Refresh")));
        // The endless list text mixes commas and a semicolon; the expected layers 1, 2 and 4 come
        // from both sides of the semicolon, in order.
        s.Play("set LevelGenerator endlessList 1,2;4", "click LevelGenerator GenerateEndlessWithCurrentList");
        Assert.Equal(new[] { "Layer1", "Layer2", "Layer4" }, Layers(s.Play("click LevelGenerator Refresh")));
    }

    [Fact]
    public void LevelSearchListsTheFilesThatUseEachLayer()
    {
        Session s = new Session();
        string found = s.Play("scene LevelTest", "set LevelSearch layersToSearch 6,11", "click LevelSearch SearchInFiles", "inspect LevelSearch");
        Assert.Contains("LevelSearch.outFiles = [{layer = \"6\", levels = [\"ThreePointLimit_1\", \"ThreePointLimit_2\", \"ThreePointLimit_3\", \"FlappyPlayer_1\", "
            + "\"FlappyPlayer_2\", \"FlappyPlayer_3\"], endless = [\"ThreePointLimit_endless\", \"FlappyPlayer_endless\"]}, "
            + "{layer = \"11\", levels = [\"level1\"], endless = [\"endless1\", \"endless2\", \"endless3\"]}]", found);
        Assert.Contains("LevelSearch.outFiles = []", s.Play("click LevelSearch ClearFiles", "inspect LevelSearch"));

        // A listed file that is not there is reported and passed over.
        string log = s.Play("set LevelSearch levelFiles level9,level1", "set LevelSearch endlessFiles endless1", "click LevelSearch SearchInFiles", "inspect LevelSearch");
        // The missing level9 is logged as an error, yet the search still reads level1 and
        // endless1, so layer 11 is found in both and layer 6 in neither.
        Assert.Contains("[error] The level input is wrong!", log);
        Assert.Contains("LevelSearch.outFiles = [{layer = \"6\", levels = [], endless = []}, {layer = \"11\", levels = [\"level1\"], endless = [\"endless1\"]}]", log);
    }

    [Fact]
    public void AChainHangsBetweenItsAnchorsCutsUnderTheMouseSnapsOffAndCoils()
    {
        Session s = new Session();
        s.Play("scene LevelTest", "wait 0.2", "click LevelGenerator Generate level1", "wait 1");
        Chain chain = UnityEngine.Object.FindObjectOfType<Chain>();
        Assert.Equal(6, chain.links.Count);
        Assert.InRange(Vector2.Distance(chain.links[0].obj.transform.position, chain.anchorA.position), 0f, 0.8f);
        Assert.InRange(Vector2.Distance(chain.links[5].obj.transform.position, chain.anchorB.position), 0f, 0.8f);

        GameObject cut = chain.links[2].obj;
        Vector3 at = cut.transform.position;
        // The drag crosses link 2 at its own height, 0.3 units each side; {1} appears twice in the
        // format, so the y is reused, and the invariant culture writes the numbers with a dot.
        s.Play(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {1}", at.x - 0.3f, at.y, at.x + 0.3f));
        // Unity's boolean conversion of a destroyed object is false, so this proves the cut link's
        // GameObject was destroyed.
        Assert.False(cut);
        Assert.Equal(5, chain.links.Count);
        Assert.False(chain.links[2].hingleJoint_1.enabled, "the link below the cut hangs free of it");

        ChainController controller = new ChainController(chain);
        controller.snapOffA();
        Assert.False(chain.links[0].hingleJoint_1.enabled);
        s.Play("wait 1");
        Assert.True(chain.links[0].obj.transform.position.y < chain.anchorA.position.y - 1, "snapped off, the end falls");
        // A positive coilBSpeed for one second takes the chain from five links to three; a
        // negative one for one more second brings it back to five.
        controller.coilBSpeed = 1f;
        s.Play("wait 1");
        Assert.Equal(3, chain.links.Count);
        controller.coilBSpeed = -1f;
        s.Play("wait 1");
        Assert.Equal(5, chain.links.Count);
    }

    /// <summary>
    /// Shoelace formula: each vertex is paired with the next, the modulo wrapping the last back to
    /// the first, and the absolute value removes the winding's sign. For the 2 by 2 square the
    /// terms are 0, 4, 4, 0, so 8 / 2 = 4. An empty list gives 0.
    /// </summary>
    private static float Area(List<Vector2> polygon)
    {
        float sum = 0;
        for (int i = 0; i < polygon.Count; i++) sum += polygon[i].x * polygon[(i + 1) % polygon.Count].y - polygon[(i + 1) % polygon.Count].x * polygon[i].y;
        return Math.Abs(sum) / 2;
    }

    [Fact]
    public void ClipperHelperIntersectsABoundaryWithATriangleOrARegion()
    {
        List<Vector2> square = new List<Vector2> { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2) };
        // Inside the square, the triangle's edges y = x - 2 and y = 4 - x stay below y = 0 and
        // above y = 2 for x from 1 to 2, so only its edge x = 1 cuts: the result is the 1 by 2
        // rectangle, area 2. The 3 is the decimal places compared.
        List<List<Vector2>> withTriangle = ClipperHelper.clip(square, new Triangle(new Vector2(1, -1), new Vector2(3, 1), new Vector2(1, 3)));
        Assert.Single(withTriangle);
        Assert.Equal(2f, Area(withTriangle[0]), 3);
        Assert.All(withTriangle[0], p => Assert.InRange(p.x, 1f, 2f));

        // Shifted by (1, 1) the copy overlaps the square only in the unit square from (1, 1) to
        // (2, 2), area 1; shifted 5 along x it does not overlap at all.
        List<Vector2> region = square.Select(p => p + new Vector2(1, 1)).ToList();
        List<List<Vector2>> withRegion = ClipperHelper.clip(square, region);
        Assert.Equal(1f, Area(withRegion.Single()), 3);
        Assert.Empty(ClipperHelper.clip(square, square.Select(p => p + new Vector2(5, 0)).ToList()));
    }
}
