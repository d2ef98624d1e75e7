/*
 * Loads two demo scenes through text commands and checks what they build: a ring of shadows around
 * a ball, with a camera fade and an overlay that Return toggles, and a cube whose corners each
 * carry one colour. Describe reads the overlay back from the text that a command writes.
 */
using System.Linq;
using LostPolygon.SwiftShadows;
using ProBuilder2.Common;
using UnityEngine;
using Xunit;

public class DemoTests : GameTest
{
    [Fact]
    public void TheShadowDemoRingsTheBallFadesInTogglesItsOverlayAndFadesOutToItsMenu()
    {
        Run("load SS_Discoball");
        Transform ball = GameObject.Find("Discoball").transform;
        SwiftShadow[] shadows = ball.Cast<Transform>().Select(t => t.GetComponent<SwiftShadow>()).ToArray();
        Assert.Equal(12, shadows.Length);
        Assert.All(shadows, s => Assert.Same(ball, s.LightSourceObject));
        Assert.All(shadows, s => Assert.Equal(0.8f, s.InitialColor.a));
        // Each shadow must sit at 4 / |(1,1,1)|, about 2.309, from the ball's centre, compared to
        // three decimal places.
        Assert.All(shadows, s => Assert.Equal(4f / Vector3.one.magnitude, s.transform.localPosition.magnitude, 3));
        Assert.True(Get<SS_CameraFade>("SS_CameraFade").alpha > 0.9f);
        Run("wait 0.6");
        Assert.Equal(0f, Get<SS_CameraFade>("SS_CameraFade").alpha);

        Assert.Contains("gui: Logo", Describe());
        Run("press Return");
        Assert.DoesNotContain("gui:", Describe());
        Run("press Return");
        Assert.Contains("gui: Logo", Describe());
        Run("press Escape", "wait 0.6");
        Assert.Equal("SS_Menu", Engine.activeSceneName);
    }

    /// <summary>
    /// Captures what "show DemoGUI" prints, so the overlay's state can be checked by searching for
    /// "gui:" lines.
    /// </summary>
    static string Describe()
    {
        var output = new System.IO.StringWriter();
        Program.Execute("show DemoGUI", output);
        return output.ToString();
    }

    [Fact]
    public void TheHueCubeGivesEachCornerItsOwnHue()
    {
        Run("load HueCube");
        pb_Object cube = Get<pb_Object>("Cube");
        Assert.Equal(8, cube.sharedIndices.Length);
        // Each shared index group is one corner: all its vertices must have one colour, and the
        // eight corners must have eight different colours.
        Assert.All(cube.sharedIndices, group => Assert.Single(group.array.Select(i => cube.colors[i]).Distinct()));
        Assert.Equal(8, cube.sharedIndices.Select(group => cube.colors[group.array[0]]).Distinct().Count());
        Assert.Equal(new Color(0.5f, 1f, 0f), cube.colors[cube.sharedIndices[2].array[0]]);
    }
}
