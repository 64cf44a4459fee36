using System.IO;
using UnityEngine;
using Xunit;

public class EditorTests : SceneTest
{
    [Fact]
    public void DrawnLineIsSavedDeletedAndCarriesLight()
    {
        Start(editor: true);
        Player.Run("tap 2 2");
        Player.Run("tap 2 2.5");
        Player.Run("rtap 2 3");
        Assert.True(Shown("Drawing Line"));
        Assert.Equal(2.5f, GameObject.Find("Drawing Line").GetComponent<MeshFilter>().mesh.vertices[2].y, 3);
        Player.Run("key Q");
        Assert.False(Shown("Drawing Line"));

        // From the conductor's free end, round, to the finish's end.
        Player.Run("tap 0 -1");
        Player.Run("tap 0.5 -1");
        Player.Run("tap 1 0");
        Assert.StartsWith("63.43", Player.drawLine.labAngle.text);
        Player.Run("rtap 0 0");
        GameObject line = GameObject.Find("Drawing Line");
        PathLine pathLine = line.GetComponent<PathLine>();
        Assert.Equal(8, line.GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.Equal(0.5f + (float)System.Math.Sqrt(1.25) + 1, pathLine.length, 4);
        Assert.Equal(new Vector2(0, -1), (Vector2)pathLine.outputs[0].transform.position);
        Assert.Same(pathLine.outputs[1], pathLine.outputs[0].boundPoint);
        Assert.Same(pathLine.outputs[0], pathLine.outputs[1].boundPoint);

        if (Directory.Exists("Assets")) Directory.Delete("Assets", true);
        Player.Run("key S");
        Assert.StartsWith("vertices: (0.00, -0.95, 0.00) (-0.00, -1.05, 0.00) (0.47, -0.95, 0.00)", File.ReadAllText("Assets/level1.asset"));

        Play();
        TapOn("Starter");
        Assert.True(Until(() => pathLine.outputs[1].isAssigned, 1));
        Assert.True(Until(() => Get<NodeFinish>("Finish").activated, 0.5f));
    }

    [Fact]
    public void SnapGridSnapsMovedAndTurnedPieces()
    {
        Start();
        Play();
        var piece = new GameObject("Bridge", typeof(SnapGrid));
        var wire = new GameObject("Wire");
        wire.transform.parent = piece.transform;
        End(wire, 0, 0);
        End(wire, 0, 0);
        SnapGrid snap = piece.GetComponent<SnapGrid>();
        snap.rotate = true;
        snap.snapAngle = 45;

        piece.transform.position = new Vector3(0.1f, 0.7f, 0);
        Player.Frame();
        Assert.Equal(new Vector2(0, 0.75f), (Vector2)piece.transform.position);
        Assert.Equal(270, piece.transform.eulerAngles.z, 3);

        piece.transform.eulerAngles = new Vector3(0, 0, 100);
        Player.Frame();
        Assert.Equal(90, piece.transform.eulerAngles.z, 3);
        Assert.Equal(new Vector2(0, 0.75f), (Vector2)piece.transform.position);
    }

    [Fact]
    public void RefreshLinksNewEndsAndTConductorsReadTheirEnds()
    {
        Start();
        Play();
        var extra = new GameObject("Extra");
        extra.transform.parent = Level;
        Output free = Get<LConductor>("Conductor").outputs[1];
        Output end = End(extra, free.transform.position.x, free.transform.position.y);

        OutputController.Refresh();
        Player.Frame();
        Assert.Equal(new[] { free }, end.assignedInput);

        var t = new GameObject("TConductor", typeof(TConductor), typeof(Button), typeof(AudioSource));
        t.GetComponent<TConductor>().button = t.GetComponent<Button>();
        for (int i = 0; i < 3; i++) End(t, 0, 0);
        Globals.outc.RefreshTConductors();
        Assert.Equal(3, t.GetComponent<TConductor>().outputs.Length);
    }

    [Fact]
    public void EndsLinkByDistancePreferPiecesAndStopAtDeadends()
    {
        Start();
        Output a = End(new GameObject("A"), 5, 5), b = End(new GameObject("B"), 5.1f, 5), c = End(new GameObject("C"), 5.3f, 5);
        Output[] line = Line(new Vector2(5, 5), new Vector2(8, 8));
        Output d = End(new GameObject("D"), 7, 7);
        Output[] litLine = Line(new Vector2(7, 7), new Vector2(7, 9));
        Globals.outc.RefreshBounds(true);

        Assert.Equal(new[] { b }, a.assignedInput);
        Assert.Null(c.assignedInput);
        Assert.Equal(new[] { a, b }, line[0].assignedInput);

        Globals.gameState = State.game;
        litLine[1].isInput = true;
        d.AssignNext();
        Assert.False(litLine[0].isAssigned);
        Assert.False(Shown("Deadend"));
        c.AssignNext();
        Assert.Equal(new Vector2(5.3f, 5), (Vector2)GameObject.Find("Deadend").transform.position);
    }

    // An end at the world point x y, under the given piece.
    private static Output End(GameObject piece, float x, float y)
    {
        var end = new GameObject("Output", typeof(Output));
        end.transform.parent = piece.transform;
        end.transform.position = new Vector3(x, y, 0);
        return end.GetComponent<Output>();
    }

    private static Output[] Line(Vector2 from, Vector2 to)
    {
        var go = new GameObject("Line", typeof(PathLine));
        Output p0 = End(go, from.x, from.y), p1 = End(go, to.x, to.y);
        p0.boundPoint = p1;
        p1.boundPoint = p0;
        return go.GetComponent<PathLine>().outputs = new[] { p0, p1 };
    }
}
