// The start: does Unity's part for cleAR_UI_Control. It builds the objects that the script looks up,
// calls Awake and Start, then a frame (Update) after each command typed on standard input: the
// scene's buttons, the on-screen keyboard, the camera and the image target. `show` prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

/// <summary>
/// Each instance owns the whole scene. The constructor unloads what was there, replaces the Vuforia
/// singletons and resets the script's statics, so building a new one starts play over from nothing.
/// </summary>
public class cleAR_Start
{
    /// <summary>
    /// The script itself. By the time the constructor returns, its Awake, Start and a first Update
    /// have run.
    /// </summary>
    public cleAR_UI_Control control;
    /// <summary>
    /// The "track" command drives it; it switches every renderer under the image target on or off.
    /// </summary>
    public DefaultTrackableEventHandler imageTargetHandler;
    /// <summary>
    /// Kept so Show can print the CanvasGroup's alpha and interactable flag, and the scan button's
    /// Image colour, as the script changes them.
    /// </summary>
    public GameObject canvas;
    public GameObject scanButton;

    public cleAR_Start()
    {
        // Clears the stub scene's object list, so objects from an earlier instance can no longer
        // be found by name.
        SceneManager.LoadScene("cleAR");
        // New camera and renderer objects, so enabled frame formats, a scanned frame and the pause
        // flag do not carry over from an earlier instance.
        CameraDevice.Instance = new CameraDevice();
        VuforiaRenderer.Instance = new VuforiaRenderer();
        // Play starts with the script's static fields as they are declared
        cleAR_UI_Control.ID = 0;
        // dimension[ID] of 0 means the slot holds nothing. Show maps 1, 2 and 3 to point, line and
        // plane.
        cleAR_UI_Control.dimension = new int[2];
        cleAR_UI_Control.panelVectors = new GameObject[2][];

        canvas = Make("MainScreenCanvas", null);
        canvas.AddComponent<CanvasGroup>();
        scanButton = Make("ScanButton", null);
        scanButton.AddComponent<UnityEngine.UI.Image>();
        Make("Done_Button", canvas);

        // Each slot's panels; ScreenStartDisplay reads vector i from child 1 of the point panel and
        // child 3 + 2i of the others, and each field Vector{l}{i}_{ID} holds its Text in child 0
        for (int ID = 0; ID < 2; ID++)
        {
            // The slot's add button. Show reports it shown only while it can be found, that is,
            // while it and its parents are active.
            Make("GameObject_add_" + ID, canvas);
            string[] kinds = { "Point", "Line", "Plane" };
            for (int dimension = 1; dimension <= 3; dimension++)
            {
                GameObject panel = Make(kinds[dimension - 1] + "Panel_GameObject_" + ID, canvas);
                for (int i = 0; i < dimension; i++)
                {
                    // Pads the panel with labels so that each vector row lands on the child index
                    // ScreenStartDisplay expects. For a plane: i=0 needs 3 children, so 3 labels
                    // are added and the row becomes child 3; i=1 needs 5, there are 4, so one
                    // label is added and the row becomes child 5; i=2 puts the row at child 7. A
                    // point gets one label, and its row is child 1.
                    while (panel.transform.childCount < (dimension == 1 ? 1 : 3 + i * 2))
                    {
                        Make("Label", panel);
                    }
                    GameObject row = Make(kinds[dimension - 1] + "Vector" + i + "_Panel_" + ID, panel);
                    for (int l = 0; l < 3; l++)
                    {
                        // In Vector{l}{i}_{ID}, l is the coordinate and i the vector: Vector21_1
                        // is z of the second vector in slot 1. The same name appears in all three
                        // panels of a slot. GameObject.Find returns only an active one, so only
                        // the field of the panel on show can be typed into.
                        Make("Text", Make("Vector" + l + i + "_" + ID, row)).AddComponent<Text>();
                    }
                }
            }
        }

        // Geometric objects and the intersection markers are parented here, so the handler's
        // renderer switch reaches them.
        GameObject imageTarget = Make("ImageTarget", null);
        imageTargetHandler = imageTarget.AddComponent<DefaultTrackableEventHandler>();
        GameObject scaleSphereParent = Make("ScaleSphere", null);
        // Show and the tests read these four labels in this order. The tests read the intersection
        // result from the fourth, empty one as scaleSphere[3].
        string[] scaleTexts = { "x = 100", "y = 100", "z = 100", "" };
        foreach (string scaleText in scaleTexts)
        {
            Make("ScaleText", scaleSphereParent).AddComponent<Text>().text = scaleText;
        }
        GameObject playAndPauseButton = Make("PlayAndPauseButton", canvas);
        // Child 0 is the play icon and child 1 the pause icon; Show and the tests look them up by
        // these indices.
        Make("PlayIcon", playAndPauseButton);
        Make("PauseIcon", playAndPauseButton);

        // Every field is set before Awake runs, as the scene would set it, because Awake and Start
        // read them.
        control = Make("cleAR", null).AddComponent<cleAR_UI_Control>();
        control.inputEquation = Make("InputEquation", canvas);
        control.intersectButton = Make("IntersectButton", canvas);
        control.intersectObjectPoint = Make("IntersectPoint", imageTarget);
        // Describe reads the marker's colour through a Renderer, and the tracking switch toggles
        // it. Without one, Show would throw.
        control.intersectObjectPoint.AddComponent<Renderer>();
        control.intersectObjectLine = Make("IntersectLine", imageTarget);
        control.intersectObjectLine.AddComponent<Renderer>();
        control.scaleSphereParent = scaleSphereParent;
        control.ZoomInButton = Make("ZoomInButton", canvas);
        control.ZoomOutButton = Make("ZoomOutButton", canvas);
        control.playAndPauseButton = playAndPauseButton;
        control.imageTarget = imageTarget;

        // Unity's order before the first frame: Awake, then Start, then one Update. Call finds
        // only non-public instance methods, so these must be declared that way on the script.
        Call("Awake");
        Call("Start");
        Call("Update");
    }

    static GameObject Make(string name, GameObject parent)
    {
        GameObject gameObject = new GameObject(name);
        // A null parent leaves the object at the scene root. The GameObject constructor has
        // already added it to the scene list.
        gameObject.transform.SetParent(parent == null ? null : parent.transform);
        return gameObject;
    }

    void Call(string message)
    {
        // Reflection wraps anything the method throws in a TargetInvocationException; Logged
        // unwraps it.
        typeof(cleAR_UI_Control).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, null);
    }

    // Carries out one typed command, then a frame; gives back what it prints
    public string Run(string line)
    {
        // With a count of 3, everything after the second word stays whole, so "type Vector00_0
        // 3/4" keeps the text intact. Blank input prints nothing and runs no frame.
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        string output = Logged(() => Command(words));
        // The frame runs even when the command failed, as in Unity. The command's output comes
        // first, then any error from Update.
        return output + Logged(() => { Call("Update"); return ""; });
    }

    // Unity logs an exception of a script and goes on
    static string Logged(Func<string> step)
    {
        try
        {
            return step();
        }
        catch (Exception e)
        {
            // Unwrapped so the printed name is the script's own exception, for example "error:
            // FormatException: ...".
            Exception error = e is TargetInvocationException ? e.InnerException : e;
            return "error: " + error.GetType().Name + ": " + error.Message + "\n";
        }
    }

    string Command(string[] words)
    {
        string rest = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
        switch (words[0])
        {
            case "show":
                return Show();
            case "ID":
                // A non-number makes int.Parse throw, which Logged prints as an error.
                cleAR_UI_Control.ID = int.Parse(rest);
                return "";
            case "track":
                if (rest != "on" && rest != "off")
                {
                    return "usage: track on|off\n";
                }
                // "on" makes the handler enable every renderer under the image target; "off"
                // disables them.
                imageTargetHandler.OnTrackableStateChanged(rest == "on" ? DefaultTrackableEventHandler.Status.TRACKED : DefaultTrackableEventHandler.Status.NO_POSE);
                return "";
            case "type":
                GameObject field = words.Length > 1 ? GameObject.Find(words[1]) : null;
                // The "Vector" prefix limits typing to the input fields. Find skips inactive
                // objects, so a field in a hidden panel gives this message.
                if (field == null || !field.name.StartsWith("Vector"))
                {
                    return "no field " + (words.Length > 1 ? words[1] : "") + " on the screen\n";
                }
                field.GetComponentInChildren<Text>().text = words.Length > 2 ? words[2] : "";
                return "";
            case "scan":
                // A QR code holding the text, as the camera's grayscale frame
                BitMatrix code = new QRCodeWriter().encode(rest, BarcodeFormat.QR_CODE, 200, 200);
                byte[] pixels = new byte[code.Width * code.Height];
                for (int y = 0; y < code.Height; y++)
                {
                    for (int x = 0; x < code.Width; x++)
                    {
                        // Row-major grayscale: a dark module becomes 0 and a light one 255.
                        // GetCameraImage returns the frame only once the grayscale format has been
                        // enabled.
                        pixels[y * code.Width + x] = code[x, y] ? (byte)0 : (byte)255;
                    }
                }
                CameraDevice.Instance.frame = new Vuforia.Image(pixels, code.Width, code.Height);
                return "";
        }

        // A button: a public method of the script with its arguments
        MethodInfo method = typeof(cleAR_UI_Control).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
        if (method == null)
        {
            return "unknown command " + words[0] + " (show, ID n, type FIELD TEXT, track on/off, scan TEXT, or a method of cleAR_UI_Control)\n";
        }
        ParameterInfo[] parameters = method.GetParameters();
        string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // The argument count must match exactly. "ShowAndHideIntersect" needs one argument, and
        // "DoneButton" none.
        if (args.Length != parameters.Length)
        {
            return "usage: " + method.Name + string.Concat(parameters.Select(p => " " + p.Name)) + "\n";
        }
        object[] values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            if (parameters[i].ParameterType == typeof(GameObject))
            {
                // A GameObject argument is named by a public field of the script, for example
                // intersectObjectPoint; the field's current value is passed.
                FieldInfo objectField = typeof(cleAR_UI_Control).GetField(args[i]);
                values[i] = objectField == null ? null : objectField.GetValue(control) as GameObject;
                if (values[i] == null)
                {
                    return "no object " + args[i] + " (intersectObjectPoint, intersectObjectLine, ...)\n";
                }
            }
            else
            {
                // The invariant culture makes "0.5" parse with a dot whatever the machine's
                // locale.
                values[i] = Convert.ChangeType(args[i], parameters[i].ParameterType, CultureInfo.InvariantCulture);
            }
        }
        object result = method.Invoke(method.IsStatic ? null : control, values);
        // A void method gives null and prints nothing. Any other result is printed on its own
        // line.
        return result == null ? "" : result + "\n";
    }

    static string Shown(GameObject gameObject)
    {
        Renderer renderer = gameObject.GetComponent<Renderer>();
        // An object under an untracked image target is active but its renderer is disabled, so it
        // counts as hidden.
        return gameObject.activeInHierarchy && (renderer == null || renderer.enabled) ? "shown" : "hidden";
    }

    static string Describe(GameObject gameObject)
    {
        Transform transform = gameObject.transform;
        return Shown(gameObject) + " at " + transform.position + ", scale " + transform.localScale + ", facing " + transform.forward
            + ", colour " + gameObject.GetComponent<Renderer>().material.color + "\n";
    }

    public string Show()
    {
        StringBuilder screen = new StringBuilder();
        string[] kinds = { "", "point", "line", "plane" };
        for (int ID = 0; ID < 2; ID++)
        {
            screen.Append("slot " + ID + ": add button " + (GameObject.Find("GameObject_add_" + ID) != null ? "shown" : "hidden") + "\n");
            foreach (string kind in new[] { "Point", "Line", "Plane" })
            {
                GameObject panel = GameObject.Find(kind + "Panel_GameObject_" + ID);
                if (panel != null)
                {
                    screen.Append("  " + panel.name + ":");
                    for (int j = 0; j < panel.transform.childCount; j++)
                    {
                        Transform row = panel.transform.GetChild(j);
                        // Only the vector rows have exactly three children (the fields); the
                        // padding labels have none.
                        if (row.childCount == 3)
                        {
                            screen.Append(" (" + string.Join(", ", Enumerable.Range(0, 3).Select(l => row.GetChild(l).gameObject.GetComponentInChildren<Text>().text)) + ")");
                        }
                    }
                    screen.Append("\n");
                }
            }
            GameObject geometricObject = GameObject.Find("GeometricObject" + ID);
            if (geometricObject != null)
            {
                // Indexes kinds by the slot's dimension, so a slot still at 0 would print an empty
                // kind.
                screen.Append("  GeometricObject" + ID + " (" + kinds[cleAR_UI_Control.dimension[ID]] + "): " + Describe(geometricObject));
            }
        }
        screen.Append("scale labels:");
        for (int i = 0; i < 4; i++)
        {
            Transform label = control.scaleSphereParent.transform.GetChild(i);
            screen.Append(" \"" + label.gameObject.GetComponent<Text>().text + "\" "
                + (label.gameObject.activeInHierarchy && label.gameObject.GetComponent<Text>().enabled ? "shown" : "hidden"));
        }
        screen.Append("\nintersect button: " + Shown(control.intersectButton) + "\n");
        screen.Append("intersectObjectPoint: " + Describe(control.intersectObjectPoint));
        screen.Append("intersectObjectLine: " + Describe(control.intersectObjectLine));
        screen.Append("zoom in: " + Shown(control.ZoomInButton) + ", zoom out: " + Shown(control.ZoomOutButton) + "\n");
        screen.Append("play icon: " + Shown(control.playAndPauseButton.transform.GetChild(0).gameObject)
            + ", pause icon: " + Shown(control.playAndPauseButton.transform.GetChild(1).gameObject)
            + ", camera picture: " + (VuforiaRenderer.Instance.paused ? "paused" : "running") + "\n");
        CanvasGroup mainView = canvas.GetComponent<CanvasGroup>();
        screen.Append("scan button: " + scanButton.GetComponent<UnityEngine.UI.Image>().color + ", main canvas: alpha " + mainView.alpha
            + (mainView.interactable ? ", interactable" : ", not interactable") + "\n");
        screen.Append("input equation: " + Shown(control.inputEquation) + "\n");
        return screen.ToString();
    }

    public static void Main()
    {
        cleAR_Start start = new cleAR_Start();
        string line;
        // Reads until standard input ends. Each line's output, errors included, goes to standard
        // output.
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(start.Run(line));
        }
    }
}
