/*
 * Checks three helpers directly, without a scene: Path editing and sampling, the ftp uploader
 * against a local FtpServer, and LineSmoother's output. A Path is built from a start position and
 * grown by AddSegment and SplitSegment. Its points follow an anchor, control, control, anchor
 * layout, with neighbouring segments sharing anchors. Each test builds its own objects, and the
 * ftp test removes its temporary file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;
using Xunit;

/// <summary>The rules the project's own missing classes rest on: Path, ftp, LineSmoother.</summary>
public class MissingClassesTests
{
    /// <summary>
    /// Compares 2D points within 1e-4 and prints both on failure.
    /// </summary>
    static void AssertNear(Vector2 expected, Vector2 actual) => Assert.True(Vector2.Distance(expected, actual) < 1e-4f, $"{expected.x},{expected.y} vs {actual.x},{actual.y}");

    [Fact]
    public void PathEditsKeepAnchorControlLayoutAndAnchorZero()
    {
        var path = new Path(new Vector3(1, 2, 0));
        path.AddSegment(new Vector2(6, 2));
        // Splitting segment 0 at (3, 4) inserts a new anchor, so three segments take 3·3+1 = 10
        // points.
        path.SplitSegment(new Vector2(3, 4), 0);
        Assert.Equal(3, path.NumSegments);
        Assert.Equal(10, path.NumPoints);
        // Neighbouring segments share their anchors: 0, the split one, the added one.
        AssertNear(new Vector2(3, 4), path.GetPointsInSegment(0)[3]);
        AssertNear(new Vector2(3, 4), path.GetPointsInSegment(1)[0]);
        AssertNear(new Vector2(6, 2), path.GetPointsInSegment(2)[3]);

        // DeleteSegment takes an anchor's point index. 3 is the split anchor, and once it is gone
        // the added end (6, 2) ends segment 1.
        path.DeleteSegment(3);
        AssertNear(new Vector2(6, 2), path.GetPointsInSegment(1)[3]);
        // The remaining deletes, one at the start and two at the end, leave one segment of four
        // points with its start anchor still at (1, 2).
        path.DeleteSegment(0);
        path.DeleteSegment(path.NumPoints - 1);
        path.DeleteSegment(path.NumPoints - 1);
        Assert.Equal(4, path.NumPoints);
        AssertNear(new Vector2(1, 2), path.GetPointsInSegment(0)[0]);
    }

    [Fact]
    public void EvenlySpacedPointsLieSpacingApartOnTheCurve()
    {
        var path = new Path(Vector3.zero);
        path.AddSegment(new Vector2(5, 3));
        // Samples at spacing 0.5 with resolution 1. The curve is then sampled at 1001 points per
        // segment to check that each result lies on it.
        Vector2[] even = path.CalculateEvenlySpacedPoints(0.5f, 1);
        var curve = Enumerable.Range(0, path.NumSegments).SelectMany(s => Enumerable.Range(0, 1001).Select(k =>
        {
            Vector2[] p = path.GetPointsInSegment(s);
            return Bezier.EvaluateCubic(p[0], p[1], p[2], p[3], k / 1000f);
        })).ToList();
        Assert.True(even.Length > 15);
        AssertNear(Vector2.zero, even[0]);
        for (int i = 1; i < even.Length; i++)
        {
            // Points are spaced along the curve but measured in a straight line, so a gap can fall
            // short of 0.5; 0.47 is the floor allowed.
            Assert.InRange(Vector2.Distance(even[i - 1], even[i]), 0.47f, 0.5001f);
            Assert.True(curve.Min(c => Vector2.Distance(c, even[i])) < 0.02f);
        }
    }

    [Fact]
    public void SavedPointsLoadBackInPlaceWhereverThePartIsRebuilt()
    {
        // Saved at (4, 2) with its end dragged; loaded at the editor's origin, then moved back to (4, 2).
        var saved = new Path(new Vector3(4, 2, 0));
        saved.MovePoint(3, new Vector2(6, 1));
        // The loaded path is built from the saved point list with the editor's origin as offset.
        var loaded = new Path(saved.GetAllPoints().ToList(), Vector3.zero);
        loaded.Position = new Vector2(4, 2);
        // Setting Position and calling OffsetByCenter must together put every point back at its
        // saved world place.
        loaded.OffsetByCenter(new Vector2(4, 2));
        for (int i = 0; i < saved.NumPoints; i++)
            AssertNear(saved[i], loaded[i]);
        // Anchor 0 on the part, and the dragged end where the marker (point less Position) shows it.
        AssertNear(new Vector2(4, 2), loaded.GetPointsInSegment(0)[0]);
        // The marker position, point less Position, gives back the dragged offset (6, 1).
        AssertNear(new Vector2(6, 1), (Vector2)loaded[3] - loaded.Position);
    }

    [Fact]
    public void FtpUploadsTheFileWithEitherHostFormAndReportsFailure()
    {
        using var server = new FtpServer();
        string local = System.IO.Path.GetTempFileName();
        File.WriteAllText(local, "2\n0\n1.5\n");
        try
        {
            new ftp("ftp://" + server.Address + "/", FtpServer.User, FtpServer.Pass).upload("route.txt", local);
            new ftp(server.Address, FtpServer.User, FtpServer.Pass).upload("typed.txt", local);
            Assert.Equal("2\n0\n1.5\n", File.ReadAllText(System.IO.Path.Combine(server.Dir, "route.txt")));
            Assert.Equal("2\n0\n1.5\n", File.ReadAllText(System.IO.Path.Combine(server.Dir, "typed.txt")));
            // A rejected login surfaces from upload as a WebException.
            Assert.Throws<WebException>(() => new ftp(server.Address, FtpServer.User, "wrong").upload("no.txt", local));
        }
        finally
        {
            // Runs whether or not an assertion failed.
            File.Delete(local);
        }
    }

    [Fact]
    public void LineSmootherKeepsEveryInputPointInOrder()
    {
        Vector3[] input = { new Vector3(0, 0), new Vector3(0.2f, 1), new Vector3(3, 1.2f), new Vector3(3.1f, -2), new Vector3(-1, -1) };
        List<Vector3> smooth = LineSmoother.SmoothLine(input, 0.15f).ToList();
        int at = -1;
        foreach (var p in input)
        {
            // The search starts after the previous match, so an input point not found after it
            // gives -1 and fails the check.
            int next = smooth.FindIndex(at + 1, s => Vector3.Distance(s, p) < 1e-4f);
            Assert.True(next > at, "point " + p.x + "," + p.y + " in order");
            at = next;
        }
        for (int i = 1; i < smooth.Count; i++)
            Assert.InRange(Vector3.Distance(smooth[i - 1], smooth[i]), 0, 0.2f);
        // The 2D input keeps z at zero throughout.
        Assert.All(smooth, s => Assert.Equal(0, s.z));
    }
}
