/*
 * Drives the sample scene through the same commands: sliders, clicks, the mouse and the toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SampleTests : Play
{
    public SampleTests() => Program.Start("samples");

    private static Color CubeColor => GameObject.Find("Cube").GetComponent<Renderer>().material.color;
    private static Color LightColor => GameObject.Find("Light").GetComponent<Light>().color;

    [Fact]
    public void SlidersSetAChannelOnTheRendererOrElseTheLightAndAClickGivesARandomOpaqueColor()
    {
        // Green stays at 1, so red 0.25 and blue 0.5 give (0.25, 1, 0.5, 1) on both the cube and
        // the light.
        Run("slide Red 0.25", "slide Blue 0.5");
        Assert.Equal(new Color(0.25f, 1f, 0.5f, 1f), CubeColor);
        Assert.Equal(new Color(0.25f, 1f, 0.5f, 1f), LightColor);
        Run("click Cube", "click Light");
        Assert.NotEqual(new Color(0.25f, 1f, 0.5f, 1f), CubeColor);
        Assert.NotEqual(new Color(0.25f, 1f, 0.5f, 1f), LightColor);
        Assert.Equal(1f, CubeColor.a);
        Assert.Equal(1f, LightColor.a);
    }

    [Fact]
    public void SliderLabelShowsThePercentage()
    {
        // The label shows 0.333 as a whole percentage: 33%.
        Run("slide Green 0.333");
        Assert.Equal("33%", GameObject.Find("GreenValue").GetComponent<Text>().text);
    }

    [Fact]
    public void WindowTiltsTowardTheMouseByAtMostFiveAndThreeDegrees()
    {
        // Mouse at (1920, 1080), given three seconds to settle. The window tilts to an x of 357,
        // which is -3 degrees, and a y of 5 degrees.
        Run("mouse 1920 1080", "wait 3");
        var tilt = GameObject.Find("Window").transform.localRotation.eulerAngles;
        Assert.Equal(357f, tilt.x, 0.05f);
        Assert.Equal(5f, tilt.y, 0.05f);
    }

    [Fact]
    public void ToggleHidesThePanelAndTogglingAgainRestoresIt()
    {
        Run("click Toggle");
        Assert.Null(GameObject.Find("Panel"));
        Run("click Toggle");
        Assert.NotNull(GameObject.Find("Panel"));
    }

    [Fact]
    public void ExitQuits()
    {
        Run("click Exit");
        Assert.True(Engine.HasQuit);
    }
}
