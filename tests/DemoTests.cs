using System.Collections.Generic;
using System.Linq;
using WFShaderDemo;
using Xunit;

public class DemoTests
{
    [Fact]
    public void ProjectorSlidesBetweenItsEndsWithTime()
    {
        using var run = new HostRun();
        Assert.Contains("Projector.position = (-2.4341, 2.53, 2)", run.Run("demo", "frame 25\nprint Projector position"));
        var xs = new List<float>();
        for (int i = 0; i < 40; i++)
        {
            run.More("frame 10");
            xs.Add(HostRun.Get<ProjectorMovement>("Projector").transform.position.x);
        }
        Assert.All(xs, x => Assert.InRange(x, -6.001f, 7.701f));
        Assert.True(xs.Max() > 7.5f && xs.Min() < -5.8f, "it reaches both ends");
    }
}
