// One test for each thing that cleAR_UI_Control does, then the rules they rest on, all through
// the scene and the commands of the start.
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

// The script keeps static fields and the stand-ins one scene: the tests run one after another
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// xUnit builds a new JobTests for each test, so every test gets a fresh cleAR_Start, which
    /// means an empty scene, reset statics and new camera objects.
    /// </summary>
    cleAR_Start start = new cleAR_Start();

    void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Every command must print nothing, so any error, usage or unknown-command message
            // fails the test at that command.
            Assert.Equal("", start.Run(command));
        }
    }

    // Chooses the slot's object and types its vectors, three numbers each, then confirms them
    void Enter(int ID, string select, params string[] numbers)
    {
        Run("ID " + ID, select);
        for (int k = 0; k < numbers.Length; k++)
        {
            // k % 3 picks the coordinate and k / 3 the vector. With a plane's nine numbers, k=4
            // types into Vector11_ID, the y of the second vector.
            Run("type Vector" + k % 3 + k / 3 + "_" + ID + " " + numbers[k]);
        }
        // ActivateDone first tidies the typed texts, then DoneButton builds the slot's object from
        // them.
        Run("ActivateDone", "DoneButton");
    }

    static string Field(string name)
    {
        // Works only while the field's panel is shown, because Find skips inactive objects.
        return GameObject.Find(name).GetComponentInChildren<Text>().text;
    }

    string Label
    {
        // The fourth scale label, where the script writes an intersection point or line.
        get { return start.control.scaleSphere[3].text; }
    }

    [Fact]
    public void StartHidesThePanelsAndStartsTheCamera()
    {
        Assert.False(start.control.inputEquation.activeSelf);
        Assert.False(start.control.intersectButton.activeSelf);
        Assert.False(start.control.intersectObjectPoint.activeSelf);
        Assert.False(start.control.intersectObjectLine.activeSelf);
        Assert.False(start.control.playAndPauseButton.transform.GetChild(1).gameObject.activeSelf);
        // The panels start inactive, so none of their fields can be found.
        Assert.Null(GameObject.Find("Vector00_0"));
        Assert.Null(GameObject.Find("Vector00_1"));
        Assert.Equal("x = 100", start.control.scaleSphere[0].text);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.focusMode);
        // A one-pixel frame is enough to show that Start enabled the grayscale format:
        // GetCameraImage returns the frame only for a format that was asked for.
        CameraDevice.Instance.frame = new Vuforia.Image(new byte[1], 1, 1);
        Assert.NotNull(CameraDevice.Instance.GetCameraImage(PIXEL_FORMAT.GRAYSCALE));
    }

    [Fact]
    public void ChoosingAnObjectShowsOnlyItsPanel()
    {
        Run("ID 1", "DefaultPlane");
        Assert.Null(GameObject.Find("GameObject_add_1"));
        Assert.NotNull(GameObject.Find("PlanePanel_GameObject_1"));
        Run("SelectPoint");
        Assert.Null(GameObject.Find("PlanePanel_GameObject_1"));
        Assert.NotNull(GameObject.Find("PointPanel_GameObject_1"));
        Assert.Equal(3, cleAR_UI_Control.panelVectors[1].Length);
        // panelVectors[1] holds the point panel's three fields in coordinate order, so its third
        // entry is Vector20_1, the z field in row PointVector0_Panel_1.
        Assert.Same(GameObject.Find("Vector20_1"), cleAR_UI_Control.panelVectors[1][2]);
        Assert.Same(GameObject.Find("PointVector0_Panel_1").transform, cleAR_UI_Control.panelVectors[1][2].transform.parent);
    }

    [Fact]
    public void DoneButtonBuildsTheObjectFromFractionsAndDecimals()
    {
        Enter(0, "SelectPoint", "3/4", "0.5", "2");
        GameObject point = GameObject.Find("GeometricObject0");
        // (0.75, 0.5, 2) in Unity axes (0.5, 2, -0.75), lifted by 120
        Assert.Equal(new Vector3(0.5f, 122f, -0.75f), point.transform.position);
        Assert.Same(start.control.imageTarget.transform, point.transform.parent);
        // Built while the image target is not tracked, so its renderer starts disabled.
        Assert.False(point.GetComponent<Renderer>().enabled);
        // The field keeps the fraction as typed; only the built object uses its value.
        Assert.Equal("3/4", Field("Vector00_0"));
    }

    [Fact]
    public void ActivateDoneDropsUnfinishedEndings()
    {
        Enter(0, "SelectPoint", "2/", "5.", "1/0");
        Assert.Equal("2", Field("Vector00_0"));
        Assert.Equal("5", Field("Vector10_0"));
        Assert.Equal("1", Field("Vector20_0"));
        // The texts become "2", "5" and "1", so P = (2, 5, 1). In Unity axes that is (5, 1, -2),
        // lifted by 120 on y to (5, 121, -2).
        Assert.Equal(new Vector3(5f, 121f, -2f), GameObject.Find("GeometricObject0").transform.position);
    }

    [Fact]
    public void PlanesTakeTheColourOfTheirSlot()
    {
        // Plane z = 1: P = (0,0,1), u = (1,0,0), v = (0,1,0), so the normal is (0,0,1) and d = 1.
        // Slot 1 is z = -1, with the same normal and d = -1.
        Enter(0, "DefaultPlane", "0", "0", "1", "1", "0", "0", "0", "1", "0");
        Enter(1, "DefaultPlane", "0", "0", "-1", "1", "0", "0", "0", "1", "0");
        Assert.Equal(start.control.colorplane1, GameObject.Find("GeometricObject0").GetComponent<Renderer>().material.color);
        Assert.Equal(start.control.colorplane2, GameObject.Find("GeometricObject1").GetComponent<Renderer>().material.color);
        // Parallel planes have no intersection
        Assert.False(start.control.intersectButton.activeSelf);
    }

    [Fact]
    public void DoubleDoneConfirmsEverySlotInUse()
    {
        Run("ID 0", "SelectPoint", "type Vector00_0 1", "type Vector10_0 2", "type Vector20_0 3");
        Run("DoubleDone");
        // With only slot 0 chosen, DoubleDone builds nothing.
        Assert.Null(GameObject.Find("GeometricObject0"));
        Run("ID 1", "DefaultPlane", "SelectPoint", "type Vector00_1 4", "type Vector10_1 5", "type Vector20_1 6");
        Run("ID 0", "DefaultPlane", "SelectPoint", "type Vector00_0 1", "type Vector10_0 2", "type Vector20_0 3");
        Run("DoubleDone");
        Assert.Equal(new Vector3(2f, 123f, -1f), GameObject.Find("GeometricObject0").transform.position);
        // (1,2,3) becomes Unity (2,3,-1) and then (2,123,-1); (4,5,6) becomes (5,6,-4) and then
        // (5,126,-4).
        Assert.Equal(new Vector3(5f, 126f, -4f), GameObject.Find("GeometricObject1").transform.position);
    }

    [Fact]
    public void LineAndPlaneMeetInAPoint()
    {
        // Line (1,2,1) + t(0,0,1) against plane z = 3: t = 2 gives (1,2,3). In Unity axes that is
        // (2,3,-1), lifted to (2,123,-1).
        Enter(0, "SelectLine", "1", "2", "1", "0", "0", "1");
        Enter(1, "DefaultPlane", "0", "0", "3", "1", "0", "0", "0", "1", "0");
        Assert.Equal("(1,2,3)", Label);
        Assert.True(start.control.intersectButton.activeSelf);
        Assert.Equal(new Vector3(2f, 123f, -1f), start.control.intersectObjectPoint.transform.position);

        // The same with the plane in slot 0
        Run("ID 0", "DestroyObject");
        Enter(0, "DefaultPlane", "0", "0", "-4", "1", "0", "0", "0", "1", "0");
        Run("ID 1", "DestroyObject");
        Enter(1, "SelectLine", "1", "2", "1", "0", "0", "1");
        Assert.Equal("(1,2,-4)", Label);
        // Entering the slot again replaces its line without DestroyObject; the label prints 1/2 as
        // 0.5.
        Enter(1, "SelectLine", "1", "1/2", "1", "0", "0", "1");
        Assert.Equal("(1,0.5,-4)", Label);
    }

    [Fact]
    public void LineParallelToPlaneHasNoIntersection()
    {
        // The direction (1,0,0) is at right angles to the plane's normal (0,0,1), and z = 0
        // differs from 3, so the two never meet.
        Enter(0, "SelectLine", "1", "2", "0", "1", "0", "0");
        Enter(1, "DefaultPlane", "0", "0", "3", "1", "0", "0", "0", "1", "0");
        Assert.False(start.control.intersectButton.activeSelf);
    }

    [Fact]
    public void LinesMeetOnlyWhenNeitherParallelNorSkew()
    {
        // The line y = 1, z = 0 along x meets the y-axis at (0,1,0), which is Unity (1,0,0),
        // lifted to (1,120,0).
        Enter(0, "SelectLine", "1", "1", "0", "1", "0", "0");
        Enter(1, "SelectLine", "0", "0", "0", "0", "1", "0");
        Assert.Equal("(0,1,0)", Label);
        Assert.True(start.control.intersectButton.activeSelf);
        Assert.Equal(new Vector3(1f, 120f, 0f), start.control.intersectObjectPoint.transform.position);

        // At z = 5 the second line passes over the first (skew). Next it is given direction
        // (2,0,0), parallel to the first, and the label keeps its last point.
        Enter(1, "SelectLine", "0", "0", "5", "0", "1", "0");
        Assert.False(start.control.intersectButton.activeSelf);
        Enter(1, "SelectLine", "0", "0", "0", "2", "0", "0");
        Assert.False(start.control.intersectButton.activeSelf);
        Assert.Equal("(0,1,0)", Label);
        Enter(1, "SelectLine", "1/2", "0", "0", "0", "0.5", "0");
        Assert.Equal("(0.5,1,0)", Label);
    }

    [Fact]
    public void PlanesMeetInALine()
    {
        Enter(0, "DefaultPlane", "0", "0", "2", "1", "0", "0", "0", "1", "0");
        // Plane z = 2 and plane x = 1 (normal (1,0,0), d = 1) share the line x = 1, z = 2 along y.
        // Its point (1,0,2) is Unity (0,2,-1), lifted to (0,122,-1).
        Enter(1, "DefaultPlane", "1", "0", "0", "0", "1", "0", "0", "0", "1");
        Assert.Equal("s: (1,0,2) + u * (0,1,0)", Label);
        Assert.True(start.control.intersectButton.activeSelf);
        Transform line = start.control.intersectObjectLine.transform;
        Assert.Equal(new Vector3(0f, 122f, -1f), line.position);
        // A length of 200, the width of the cube.
        Assert.Equal(new Vector3(1f, 1f, 200f), line.localScale);

        // Fractions, and a base point outside the cube of a line that crosses it
        Enter(0, "DefaultPlane", "0", "0", "0", "1/2", "0", "0", "0", "0.5", "0");
        // Planes z = 0 and x = 0 meet along the y-axis. The label takes its base point (0,500,0)
        // from slot 1's point, yet the drawn line is still centred where the axis crosses the
        // cube.
        Enter(1, "DefaultPlane", "0", "500", "5", "0", "1/2", "0", "0", "0", "1/2");
        Assert.Equal("s: (0,500,0) + u * (0,1,0)", Label);
        Assert.True(start.control.intersectButton.activeSelf);
        Assert.Equal(new Vector3(0f, 120f, 0f), line.position);
    }

    [Fact]
    public void IntersectionOutsideTheCubeIsNotOffered()
    {
        // From the default 100 to 10, so each coordinate is multiplied by 10 on screen.
        Run("ZoomIn");
        Enter(0, "SelectLine", "1", "2", "0", "0", "0", "1");
        Enter(1, "DefaultPlane", "0", "0", "30", "1", "0", "0", "0", "1", "0");
        Assert.Equal("(1,2,30)", Label);
        Assert.False(start.control.intersectButton.activeSelf);
        Enter(1, "DefaultPlane", "0", "0", "10", "1", "0", "0", "0", "1", "0");
        Assert.True(start.control.intersectButton.activeSelf);
        // Scaled by 100/10
        Assert.Equal(new Vector3(20f, 220f, -10f), start.control.intersectObjectPoint.transform.position);
    }

    [Fact]
    public void IntersectionStepsMarkerLabelHidden()
    {
        Enter(0, "SelectLine", "1", "2", "0", "0", "0", "1");
        Enter(1, "DefaultPlane", "0", "0", "3", "1", "0", "0", "0", "1", "0");
        // Three presses cycle: first the marker is shown with the label hidden, then the label is
        // shown too, then both are hidden.
        Run("ShowAndHideIntersect intersectObjectPoint");
        Assert.True(start.control.intersectObjectPoint.activeSelf);
        Assert.False(start.control.scaleSphere[3].enabled);
        Run("ShowAndHideIntersect intersectObjectPoint");
        Assert.True(start.control.scaleSphere[3].enabled);
        Run("ShowAndHideIntersect intersectObjectPoint");
        Assert.False(start.control.intersectObjectPoint.activeSelf);
        Assert.False(start.control.scaleSphere[3].enabled);

        // Slot 0 becomes the plane x = 1, which meets slot 1's plane z = 3 in a line, so the line
        // marker cycles the same way.
        Enter(0, "DefaultPlane", "1", "0", "0", "0", "1", "0", "0", "0", "1");
        Run("ShowAndHideIntersect3 intersectObjectLine");
        Assert.True(start.control.intersectObjectLine.activeSelf);
        Run("ShowAndHideIntersect3 intersectObjectLine");
        Assert.True(start.control.scaleSphere[3].enabled);
        Run("ShowAndHideIntersect3 intersectObjectLine");
        Assert.False(start.control.intersectObjectLine.activeSelf);
        Assert.False(start.control.scaleSphere[3].enabled);
    }

    [Fact]
    public void DestroyObjectClearsTheSlot()
    {
        Enter(0, "SelectLine", "1", "2", "0", "0", "0", "1");
        Enter(1, "DefaultPlane", "0", "0", "3", "1", "0", "0", "0", "1", "0");
        // ID is still 1 from the last Enter, so DestroyObject removes the plane and the shown
        // point marker goes with it.
        Run("ShowAndHideIntersect intersectObjectPoint", "DestroyObject");
        Assert.Null(GameObject.Find("GeometricObject1"));
        Assert.NotNull(GameObject.Find("GeometricObject0"));
        Assert.NotNull(GameObject.Find("GameObject_add_1"));
        Assert.Null(GameObject.Find("PlanePanel_GameObject_1"));
        Assert.False(start.control.intersectButton.activeSelf);
        Assert.False(start.control.intersectObjectPoint.activeSelf);
        // The removed plane no longer meets the line
        Run("ID 0", "DoneButton");
        Assert.False(start.control.intersectButton.activeSelf);
    }

    [Fact]
    public void CloseInputEquationHidesIt()
    {
        // Set directly; the test only checks that closing hides it.
        start.control.inputEquation.SetActive(true);
        Run("CloseInputEquation");
        Assert.False(start.control.inputEquation.activeSelf);
    }

    [Fact]
    public void ZoomStepsByTenBetweenOneAndThousand()
    {
        // From 100, ZoomOut gives 1000, the largest step, and its button hides. Three ZoomIns go
        // 100, 10, 1, after which the zoom-in button hides.
        Run("ZoomOut");
        Assert.Equal("y = 1000", start.control.scaleSphere[1].text);
        Assert.False(start.control.ZoomOutButton.activeSelf);
        Run("ZoomIn");
        Assert.True(start.control.ZoomOutButton.activeSelf);
        Run("ZoomIn", "ZoomIn");
        Assert.Equal("z = 1", start.control.scaleSphere[2].text);
        Assert.False(start.control.ZoomInButton.activeSelf);
        Run("ZoomOut");
        Assert.Equal("x = 10", start.control.scaleSphere[0].text);
        Assert.True(start.control.ZoomInButton.activeSelf);
    }

    [Fact]
    public void PlayAndPauseSwapsIconsAndPausesTheCamera()
    {
        Transform icons = start.control.playAndPauseButton.transform;
        // Each press swaps which icon is active and flips the camera picture's pause flag.
        Run("PlayAndPause");
        Assert.False(icons.GetChild(0).gameObject.activeSelf);
        Assert.True(icons.GetChild(1).gameObject.activeSelf);
        Assert.True(VuforiaRenderer.Instance.paused);
        Run("PlayAndPause");
        Assert.True(icons.GetChild(0).gameObject.activeSelf);
        Assert.False(icons.GetChild(1).gameObject.activeSelf);
        Assert.False(VuforiaRenderer.Instance.paused);
    }

    [Fact]
    public void ScannedCodeFillsBothSlots()
    {
        Run("ToggleScanCode");
        // Scanning dims the main canvas to 0.3 and tints the scan button.
        Assert.Equal(0.3f, start.canvas.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(new Color(1f, 0.4f, 0.4f), start.scanButton.GetComponent<UnityEngine.UI.Image>().color);
        // The frame after the scan command reads the code and fills one slot from each part around
        // the '+'.
        Run("scan 4;0;0;2;1;0;0;0;1;0+6;0;0;0;0;0;1");
        Assert.Equal("2", Field("Vector20_0"));
        Assert.Equal("1", Field("Vector21_1"));
        Assert.NotNull(GameObject.Find("GeometricObject0"));
        Assert.NotNull(GameObject.Find("GeometricObject1"));
        Assert.Equal("(0,0,2)", Label);
        Assert.True(start.control.intersectButton.activeSelf);
        // Scanning stops
        Assert.Equal(1f, start.canvas.GetComponent<CanvasGroup>().alpha);
        Assert.True(start.canvas.GetComponent<CanvasGroup>().interactable);
        Assert.Equal(Color.white, start.scanButton.GetComponent<UnityEngine.UI.Image>().color);

        // A code in another form stops scanning too
        Run("scan x;1;2;3");
        Assert.StartsWith("error: FormatException", start.Run("ToggleScanCode"));
        Assert.Equal(1f, start.canvas.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void ScannedCodeWithOneObjectLeavesTheOtherSlot()
    {
        Enter(1, "SelectPoint", "4", "5", "6");
        // The one object goes to slot 0; slot 1's point (4,5,6) stays at Unity (5,126,-4).
        Run("scan 7;1;2;3", "ToggleScanCode");
        Assert.Equal(new Vector3(2f, 123f, -1f), GameObject.Find("GeometricObject0").transform.position);
        Assert.Equal(new Vector3(5f, 126f, -4f), GameObject.Find("GeometricObject1").transform.position);
    }

    [Fact]
    public void TrackingShowsLabelsAndObjects()
    {
        Enter(0, "SelectPoint", "1", "2", "3");
        Renderer point = GameObject.Find("GeometricObject0").GetComponent<Renderer>();
        Assert.False(point.enabled);
        Assert.False(start.control.scaleSphereParent.transform.GetChild(0).gameObject.activeSelf);
        // Tracking enables the renderers under the image target and shows the scale labels.
        Run("track on");
        Assert.True(point.enabled);
        Assert.True(start.control.scaleSphereParent.transform.GetChild(0).gameObject.activeSelf);
        Enter(1, "SelectPoint", "4", "5", "6");
        // An object built while the target is tracked starts with its renderer enabled.
        Assert.True(GameObject.Find("GeometricObject1").GetComponent<Renderer>().enabled);
        Run("track off");
        Assert.False(point.enabled);
        Assert.False(start.control.scaleSphereParent.transform.GetChild(0).gameObject.activeSelf);
    }
}
