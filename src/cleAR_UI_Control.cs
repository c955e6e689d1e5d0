/*
 * Runs the AR geometry screen: two slots (0 and 1) each hold a point, line or plane, entered by
 * hand in panels or read from a scanned code. DoneButton parses the slot's text fields, builds the
 * object and, when both slots hold lines or planes, works out their intersection. Intersections
 * are found inside a cube of half-size controlScale and moved into the scene by scaling with
 * 100/controlScale and adding 120 to y; ZoomIn and ZoomOut change that half-size. The static ID
 * picks which slot every panel method works on, so callers set it before calling them. Scan mode
 * decodes the grayscale Vuforia camera image each frame until a code is read, then fills both
 * slots from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;
using UnityEngine.UI;
using System.Linq;
using ZXing;

public class cleAR_UI_Control : MonoBehaviour {
    /*  
        ID=0 ... the First Point, Line or Plane;
        ID=1 ... the Second Point, Line or Plane;
        ID=2 ... DoubleDone (only for Test-Buttons)
        Dimension=1 ... Point 
        Dimension=2 ... Line
        Dimension=3 ... Plane
    */

    public GameObject inputEquation;
    public GameObject activeButton;
    /// <summary>
    /// Static, so scripts without a reference to this component can reach it; Awake fills it by
    /// name.
    /// </summary>
    public static GameObject doneButton;
    public GameObject intersectButton;
    public GameObject intersectObjectPoint;
    public GameObject intersectObjectLine;
    /// <summary>
    /// Scratch point written by SetBeginAndEndPoint on each trial; LinePlaneIntersect declares its
    /// own local of the same name and leaves this field alone.
    /// </summary>
    Vector3 intersect;

    /// <summary>
    /// Slot that the selection, fill and DoneButton methods act on; FillInputField and DoubleDone
    /// move it while looping, so it does not keep its earlier value.
    /// </summary>
    public static int ID;
    public GameObject scaleSphereParent;
    /// <summary>
    /// Start rebuilds this from the first four children of scaleSphereParent: entries 0–2 carry the
    /// scale labels, entry 3 the intersection text.
    /// </summary>
    public Text[] scaleSphere;
    public GameObject ZoomInButton;
    public GameObject ZoomOutButton;

    public GameObject playAndPauseButton;
    /// <summary>
    /// True while the Vuforia renderer is paused; Awake hides child 1 of the button so the icon
    /// matches the false start value.
    /// </summary>
    public bool playAndPause;
    public int numScreenshot; //Anzahl der Screenshots in dem Ordner cleAR-Screenshots

    bool cameraInitialized;
    BarcodeReader barCodeReader;
    /// <summary>
    /// Lets CameraScan decode only until the first code is read; ToggleScanCode sets it back to
    /// true when scanning stops.
    /// </summary>
    bool noCodeScanned;
    /// <summary>
    /// Set by ToggleScanCode; Update calls CameraScan only while it is true.
    /// </summary>
    bool scanCode;

    public GameObject imageTarget;
    DefaultTrackableEventHandler imageTargetScript;
    /// <summary>
    /// Refreshed every frame by DrawScaleText; DoneButton reads it to call the handler's
    /// tracking-lost routine when the target is not in view.
    /// </summary>
    bool tracked;

    string codeData;

    //For Plane Modus
    GameObject[] planePanel = new GameObject[2];
    GameObject[] linePanel = new GameObject[2];
    GameObject[] pointPanel = new GameObject[2];
    GameObject[] add = new GameObject[2];
    public GameObject[] equationField = new GameObject[2];

    //Plane color
    [Header("Plane-Color")]
    public Color colorplane1 = Color.cyan ;
    public Color colorplane2 = Color.green;

    /// <summary>
    /// Per slot, the field objects of the active panel stored as dimension × 3 entries, three
    /// coordinates per vector (0–2 first vector, 3–5 second, 6–8 third).
    /// </summary>
    public static GameObject[][] panelVectors = new GameObject[2][]; //Sammlung der Vektor GameObjects eines Panels

    /// <summary>
    /// Per slot: 1 point, 2 line, 3 plane; 0 means the slot is empty, which is the start value and
    /// what DestroyObject sets.
    /// </summary>
    public static int[] dimension = new int[2];
    /// <summary>
    /// One object per slot; only the array matching dimension[ID] is written by DoneButton, the
    /// others keep what they held before.
    /// </summary>
    cleAR_Plane[] geomObjectPlane = new cleAR_Plane [2];
    cleAR_Line[] geomObjectLine = new cleAR_Line[2];
    cleAR_Point[] geomObjectPoint = new cleAR_Point[2];

    /// <summary>
    /// Half the edge of the visible cube in math units; begins at 100 and moves by factors of ten
    /// between 1 and 1000.
    /// </summary>
    float controlScale = 100f;

    /// <summary>
    /// GameObject.Find only returns active objects, so the panels are looked up here while the
    /// scene still has them active, and Start hides them afterwards.
    /// </summary>
    private void Awake()
    {
        // Panels, Lines, Points und Add-Button werden GameObjects zugewiesen
        for (int i = 0;i<2; i++)
        {
            pointPanel[i] = GameObject.Find("PointPanel_GameObject_" + i);
            linePanel[i] = GameObject.Find("LinePanel_GameObject_" + i);
            planePanel[i] = GameObject.Find("PlanePanel_GameObject_" + i);
            add[i] = GameObject.Find("GameObject_add_" + i);
        }

        doneButton = GameObject.Find("Done_Button");

        playAndPause = false;

        playAndPauseButton.transform.GetChild(1).gameObject.SetActive(false);
        Screen.orientation = ScreenOrientation.Portrait;
    }

    void Start()
    {
        // Disable input field panel and intersection buttons
        inputEquation.SetActive(false);
        intersectButton.SetActive(false);
        intersectObjectPoint.SetActive(false);
        intersectObjectLine.SetActive(false);

        // Deactivate Inputpanels
        for (int i = 0; i < 2; i++)
        {
            // Hides both slots' panels; Awake already holds the references, so hiding does not
            // break later lookups.
            SetInactive(i);
        }

        // Scale Sphere: size 4
        scaleSphere = new Text[4]; 
        for (int i = 0; i < scaleSphere.Length; i++)
        {
            scaleSphere[i] = scaleSphereParent.transform.GetChild(i).gameObject.GetComponent<Text>();
        }

        barCodeReader = new BarcodeReader();
        // The coroutine sets cameraInitialized after a delay, so CameraScan does nothing during
        // the first frames.
        StartCoroutine(InitializeCamera());
        noCodeScanned = true;

        imageTargetScript = imageTarget.GetComponent<DefaultTrackableEventHandler>();
        Debug.Log(imageTargetScript);

    }

    void Update() {
        // Runs before scanning so tracked is current for anything called later in the frame.
        DrawScaleText();
        
        // scan code from image
        if (scanCode)
            CameraScan();
    }

    /// <summary>
    /// Used by the add button: hides it for the current slot and opens the plane panel as the
    /// default choice.
    /// </summary>
    public void DefaultPlane() {
        add[ID].SetActive(false);
        SelectPlane();
    }

    // Deactivate every Inputpanel 
    public void SetInactive(int num)
    { 
        pointPanel[num].SetActive(false);
        linePanel[num].SetActive(false);
        planePanel[num].SetActive(false);
    }

    // Go into Pointmodus
    public void SelectPoint()
    {
        // SetInactive runs before the new panel is shown so a slot never has two panels visible;
        // HelpSelect then looks up the fields by name, which only works once the panel is active.
        dimension[ID] = 1;
        SetInactive(ID);
        pointPanel[ID].SetActive(true);
        HelpSelect(dimension[ID]);
    }

    // Go into Linemodus
    public void SelectLine()
    {
        dimension[ID] = 2;
        SetInactive(ID);
        linePanel[ID].SetActive(true);
        HelpSelect(dimension[ID]);
    }

    // Go into Planemodus
    public void SelectPlane()
    {
        dimension[ID] = 3;
        SetInactive(ID);
        planePanel[ID].SetActive(true);
        HelpSelect(dimension[ID]);
    }

    /// <summary>
    /// Collects the field objects for dim vectors of slot ID. Names are "Vector" + coordinate +
    /// vector + "_" + slot, so slot 1, second vector, z is "Vector21_1" and lands at index 2 + 1*3
    /// = 5.
    /// </summary>
    public void HelpSelect(int dim)
    {
        panelVectors[ID] = new GameObject [dim * 3];
        for (int i = 0; i < dim; i++) 
        {
            for (int l=0;l<3;l++)
            {
                panelVectors[ID][l+i*3] = GameObject.Find("Vector" + l + i + "_" + ID);
            }
        }

        activeButton = null;
    }

    // All input fields were filled in properly
    // Conversion from strings to floats
    public static void ActivateDone() { 
        Debug.Log("ActivateDone - dimension[ID]: " + dimension[ID]);
        for (int l = 0; l < 3*dimension[ID]; l++)
        {
            if (panelVectors[ID][l].GetComponentInChildren<Text>().text != "") {
                // if letzte = -> löschen f.* -> f.
                if (panelVectors[ID][l].GetComponentInChildren<Text>().text.Length > 0 )
                {
                    string s = panelVectors[ID][l].GetComponentInChildren<Text>().text.Substring(panelVectors[ID][l].GetComponentInChildren<Text>().text.Length - 1);
                    if ( (s == ".") || (s == "/") )
                    { 
                       panelVectors[ID][l].GetComponentInChildren<Text>().text = panelVectors[ID][l].GetComponentInChildren<Text>().text.Substring(0, panelVectors[ID][l].GetComponentInChildren<Text>().text.Length - 1);
                    }
                }

                //if letztzeichnen /0 -> /0 löschen 
                if ((panelVectors[ID][l].GetComponentInChildren<Text>().text.Length > 1) && (panelVectors[ID][l].GetComponentInChildren<Text>().text.Substring(panelVectors[ID][l].GetComponentInChildren<Text>().text.Length - 2) == "/0"))
                {
                    panelVectors[ID][l].GetComponentInChildren<Text>().text = panelVectors[ID][l].GetComponentInChildren<Text>().text.Substring(0, panelVectors[ID][l].GetComponentInChildren<Text>().text.Length - 2);
                }
            }
        }
    }

    // Calls DoneButton one to many times. (Important for MousePointTest)
    public void DoubleDone()
    {
        // Runs DoneButton for every slot whose add button is hidden, meaning it holds an object;
        // ID is left at the last slot handled.
        for (int i=0; i<2; i++)
        {
            if (add[i].activeSelf==false)
            {
                Debug.Log("DoubleDone: " + i);
                ID = i;
                DoneButton();
            }
        }
    }

    public void DoneButton()
    {

        // Removes the object this slot made earlier, so pressing Done again replaces it instead of
        // adding a second one.
        Destroy(GameObject.Find("GeometricObject" + ID)); // Destroys Plane, which was created by the add-button

        // Create equation panel
        CreateEquationField(ID, dimension[ID]);

        // Create ID field and scale sphere
        // Zahlenfeld wird erzeugt
        Vector3[] vectors = ScreenStartDisplay(dimension[ID]);
        // ScreenStartDisplay must run after CreateEquationField, because it writes the parsed
        // texts into equationField[ID].
        Debug.Log("vectors[0][0]: " + vectors[0][0]);
        // Geometric objects Point, Line, Plane (with Vectors and Color) are created
        if (dimension[ID]==1)
        {
            geomObjectPoint[ID] = new cleAR_Point(ID, dimension[ID], vectors, controlScale);
        }
        else if (dimension[ID] == 2)
        {
            geomObjectLine[ID] = new cleAR_Line(ID, dimension[ID], vectors, controlScale);
        }
        else if (dimension[ID] == 3)
        {
            // The other slot: 0 gives 1 and 1 gives 0.
            int otherID = Mathf.Abs(ID - 1);
            // Both branches choose the colour only by ID: slot 0 gets colorplane1, slot 1 gets
            // colorplane2, whatever the other slot holds.
            if (dimension[otherID] == 3)
            {
                if (ID == 0)
                {
                    geomObjectPlane[ID] = new cleAR_Plane(ID, dimension[ID], vectors, controlScale, colorplane1);
                }
                else
                {
                    geomObjectPlane[ID] = new cleAR_Plane(ID, dimension[ID], vectors, controlScale, colorplane2);
                }
            }
            else
            {
                if (ID == 0)
                {
                    geomObjectPlane[ID] = new cleAR_Plane(ID, dimension[ID], vectors, controlScale, colorplane1);
                }
                else
                {
                    geomObjectPlane[ID] = new cleAR_Plane(ID, dimension[ID], vectors, controlScale, colorplane2);
                }
            }
        } 

        if (!tracked)
        {
            // Runs the handler's tracking-lost routine on the target after the new object exists,
            // so it follows the same state as the rest of the untracked target.
            imageTargetScript.OnTrackingLost();
        }
        
        // disable scale sphere
        scaleSphere[3].enabled = false;
        
        // disable intersect-mode
        intersectButton.SetActive(false);
        intersectObjectPoint.SetActive(false);
        intersectObjectLine.SetActive(false);

        // Intersections are only worked out when neither slot is empty (0) or a point (1), which
        // leaves line–line, line–plane and plane–plane.
        if (dimension[0] != 0 && dimension[1] != 0 && dimension[0] != 1 && dimension[1] != 1)
        {
            CheckExistenceIntersect();
        }
    }

    public void CloseInputEquation() {
        inputEquation.SetActive(false);
    }

    /// <summary>
    /// Frees slot ID: removes its object, shows the add button again and hides the intersection
    /// controls, since any earlier intersection no longer applies.
    /// </summary>
    public void DestroyObject() {
        Destroy(GameObject.Find("GeometricObject"+ID));
        add[ID].SetActive(true);

        intersectButton.SetActive(false);
        intersectObjectPoint.SetActive(false);
        intersectObjectLine.SetActive(false);

        SetInactive(ID);
        // The slot is empty again, so no later intersection counts its old object.
        dimension[ID] = 0;

    }

    /// <summary>
    /// The parameters hide the fields ID and dimension; a dimension outside 1–3 leaves the slot's
    /// previous panel in place.
    /// </summary>
    public void CreateEquationField(int ID, int dimension) {
        if (dimension == 1)
        {
            equationField[ID] = pointPanel[ID];
        }
        else if (dimension == 2)
        {
            equationField[ID] = linePanel[ID];
        }
        else if (dimension == 3)
        {
            equationField[ID] = planePanel[ID];
        }
    }

    /// <summary>
    /// Parses every field of slot ID into one Vector3 per input vector and copies the text into the
    /// equation panel. A field with a slash is split at the first one: "3/4" gives 3 / 4 = 0.75.
    /// Parsing goes through float.Parse, so text it cannot read throws and stops DoneButton.
    /// </summary>
    public Vector3[] ScreenStartDisplay(int dimension)
    {
        Vector3[] vectors = new Vector3[dimension];
        Text panelNumber;

        bool convert = false;
        for (int i=0; i<dimension;i++)
        {
            for (int j = 0; j < 3; j++)
            {

                //Panelvektor --> ID-(Inputvektor aus SetVector 
                Text panelVector = GameObject.Find("Vector" + j + i + "_" + ID).GetComponentInChildren<Text>();

                // Fall keine Bruch
                int length = panelVector.text.Length;
                for (int k = 0; k < length; k++)
                {
                    string s = panelVector.text[k].ToString();
                    if (s== "/")
                    {
                        float number = float.Parse(panelVector.text.Substring(0, k));
                        float denominator = float.Parse(panelVector.text.Substring(k+1, length -(k+1) )) ;
                        vectors[i][j] = number / ( denominator ) ;
                        convert = true;
                        break;
                    }
                }

                if (convert == false)
                {
                    vectors[i][j] = float.Parse(panelVector.text);
                }

                // Reset for every field so a fraction in one field does not skip parsing of the
                // next.
                convert = false;

                // Input anzeigen

                if (dimension == 1)
                {
                    panelNumber = equationField[ID].transform.GetChild(1).GetChild(j).gameObject.GetComponentInChildren<Text>();
                }
                else
                {
                    panelNumber = equationField[ID].transform.GetChild(3 + i * 2).GetChild(j).gameObject.GetComponentInChildren<Text>();
                }
                panelNumber.text = panelVector.text;
            }

        }

        return vectors;
    }

    // Reads a field as ScreenStartDisplay does: "3/4" gives 0.75, other text a plain float.
    static float ParseNumber(string text)
    {
        int slash = text.IndexOf('/');
        if (slash >= 0)
        {
            return float.Parse(text.Substring(0, slash)) / float.Parse(text.Substring(slash + 1));
        }
        return float.Parse(text);
    }

    /// <summary>
    /// Each press steps through a cycle for line–line and line–plane results: marker hidden →
    /// marker shown → coordinate text shown → both hidden. Both blocks cannot match at once, so at
    /// most one block acts per press.
    /// </summary>
    public void ShowAndHideIntersect(GameObject intersectSphere)
    {
        if( dimension[0] == 2 && dimension[1] == 3 || dimension[0] == 3 && dimension[1] == 2)
        {
            if (intersectSphere.activeSelf)
            {

                if (scaleSphere[3].enabled == false)
                {
                    scaleSphere[3].enabled = true;
                }
                else if (scaleSphere[3].enabled == true)
                {
                    intersectSphere.SetActive(false);
                    scaleSphere[3].enabled = false;
                }
                
            }
            else if (!intersectSphere.activeSelf && scaleSphere[3].enabled == false)
            {
                intersectSphere.SetActive(true);
            }
            
        }

        if (dimension[0] == 2 && dimension[1] == 2)
        {

            if (intersectSphere.activeSelf)
            {

                if (scaleSphere[3].enabled == false)
                {
                    scaleSphere[3].enabled = true;
                    return;
                }
                else if (scaleSphere[3].enabled == true)
                {
                    intersectSphere.SetActive(false);
                    scaleSphere[3].enabled = false;
                    return;
                }

            }
            else if (!intersectSphere.activeSelf && scaleSphere[3].enabled == false)
            {
                intersectSphere.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Same three-step cycle as ShowAndHideIntersect, but for the cylinder of a plane–plane
    /// intersection.
    /// </summary>
    public void ShowAndHideIntersect3(GameObject intersectCylinder)
    {
        if (dimension[0] == 3 && dimension[1] == 3)
        {
            if (intersectCylinder.activeSelf)
            {

                if (scaleSphere[3].enabled == false)
                {
                    scaleSphere[3].enabled = true;
                    return;
                }
                else if (scaleSphere[3].enabled == true)
                {
                    intersectCylinder.SetActive(false);
                    scaleSphere[3].enabled = false;
                    return;
                }
            }
            else if (!intersectCylinder.activeSelf && scaleSphere[3].enabled == false)
            {
                intersectCylinder.SetActive(true);
            }

        }
    }


    /// <summary>
    /// Picks the solver for the current pair of dimensions. Each solver turns intersectButton off
    /// first and on only for a usable result.
    /// </summary>
    public void CheckExistenceIntersect()
    {
        int lineID = 0;
        int planeID = 1;

        if (dimension[0] == 2 && dimension[1] == 2)
        {
            intersectObjectPoint.transform.position = LineLineIntersect();
        }
        
        if (dimension[0] == 2 && dimension[1] == 3 || dimension[0] == 3 && dimension[1] == 2)
        {
            // The solver needs to know which slot holds the plane; the defaults cover line in slot
            // 0, plane in slot 1.
            if (dimension[0] == 3 && dimension[1] == 2)
            {
                planeID = 0;
                lineID = 1;
            }
            intersectObjectPoint.transform.position = LinePlaneIntersect(planeID, lineID);
        }

        if(dimension[0] == 3 && dimension[1] == 3)
        {
            // The line from PlanePlaneIntersect is clipped to the cube, and the cylinder is set
            // between the two cut points. When no line is found, both points are zero and the
            // cylinder stays hidden, because PlanePlaneIntersect has already deactivated it.
            Vector3[] linePoint = SetBeginAndEndPoint(PlanePlaneIntersect(), controlScale);
            intersectObjectLine.GetComponent<Renderer>().material.color = Color.black;
            intersectObjectLine.transform.position = SetCylinderPosition(intersectObjectLine, linePoint[0], linePoint[1], controlScale);
        }
    }

    /// <summary>
    /// Solves p + t·u on the plane n·x = d for t, with p and u taken from the line object and n and
    /// d from the plane object. If u·n is 0 the division gives an infinite or NaN t, the range test
    /// below fails and Vector3.zero is returned.
    /// </summary>
    public Vector3 LinePlaneIntersect(int planeID, int lineID)
    {
        Vector3 intersect;
        Vector3[] vectors = geomObjectLine[lineID].vectors;
        Vector3 normal = geomObjectPlane[planeID].TransferVectorInUnity(geomObjectPlane[planeID].normalVector);

        float t = (geomObjectPlane[planeID].d - Vector3.Dot(vectors[0], normal)) / (Vector3.Dot(vectors[1], normal));

        intersect = vectors[0] + t * vectors[1];

        Debug.Log(intersect);
        Debug.Log(t);

        // Maths coordinates (x, y, z) are shown in Unity order (-z, x, y). Each component is
        // rounded to two decimals.
        Vector3 intersectUnity = new Vector3(-intersect[2], intersect[0], intersect[1]);
        // Scalesphere wird in die Mitte gerückt.
        scaleSphere[3].text = "(" + (System.Math.Round(intersectUnity[0], 2)) + "," + System.Math.Round(intersectUnity[1], 2) + "," + System.Math.Round(intersectUnity[2], 2) + ")";
        scaleSphere[3].enabled = false;

        intersectButton.SetActive(false);
        intersectObjectPoint.SetActive(false);

        // Only a point inside the cube turns on the button; its position is then scaled the way
        // ScaleCentralPoint does. Example with controlScale 10: (5, 2, -3) becomes (50, 140, -30).
        if (System.Math.Abs(intersect[0]) <= controlScale && System.Math.Abs(intersect[1]) <= controlScale && System.Math.Abs(intersect[2]) <= controlScale)
        {
            intersectButton.SetActive(true);

            intersect = (intersect * 100f / controlScale);
            intersect[1] += 120;
        }
        else
        {
            intersect = Vector3.zero;
        }

        return intersect;
    }

    /// <summary>
    /// Returns the intersection line of the two planes as [base point, direction] in Unity order
    /// (y, z, -x), or two zero vectors when there is none or it misses the cube. Example: plane z =
    /// 0 (point 0, vectors (1,0,0), (0,1,0)) and plane x = 1 (point (1,0,0), vectors (0,1,0),
    /// (0,0,1)) give line direction (0,1,0), step 0 and base point (1,0,0).
    /// </summary>
    public Vector3 [] PlanePlaneIntersect() {
        Vector3 [] intersect = new Vector3 [2];
        Vector3[] lineParameter = new Vector3[2]; //Scaliert auf Scale = 1f

        Vector3[] firstDirectionVector = new Vector3[2];
        // Fractions and decimals are read as ScreenStartDisplay reads them.
        firstDirectionVector[0] = new Vector3(
            ParseNumber(panelVectors[0][3].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[0][4].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[0][5].GetComponentInChildren<Text>().text));
        firstDirectionVector[1] = new Vector3(
            ParseNumber(panelVectors[1][3].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[1][4].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[1][5].GetComponentInChildren<Text>().text));

        Vector3[] coordinateVector = new Vector3[2];
        coordinateVector[0] = new Vector3(
            ParseNumber(panelVectors[0][0].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[0][1].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[0][2].GetComponentInChildren<Text>().text));
        coordinateVector[1] = new Vector3(
            ParseNumber(panelVectors[1][0].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[1][1].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[1][2].GetComponentInChildren<Text>().text));


        Vector3[] secondDirectionVector = new Vector3[2];
        secondDirectionVector[0] = new Vector3(
            ParseNumber(panelVectors[0][6].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[0][7].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[0][8].GetComponentInChildren<Text>().text));
        secondDirectionVector[1] = new Vector3(
            ParseNumber(panelVectors[1][6].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[1][7].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[1][8].GetComponentInChildren<Text>().text));

        // Each plane is given as a point and two direction vectors (slots 0–2, 3–5 and 6–8).
        // Crossing the two direction vectors gives the plane normal, and crossing both normals
        // gives the line direction.
        Vector3 firstPlaneNormal = Vector3.Cross(firstDirectionVector[0], secondDirectionVector[0]);
        Vector3 secondPlaneNormal = Vector3.Cross(firstDirectionVector[1], secondDirectionVector[1]);
        Vector3 lineDirectionVector = Vector3.Cross(firstPlaneNormal, secondPlaneNormal);
        // stepDirection lies in the second plane and is perpendicular to the line direction.
        // Stepping along it from the second plane's point reaches the first plane, with the step
        // found from firstPlaneNormal.
        Vector3 stepDirection = Vector3.Cross(secondPlaneNormal, lineDirectionVector);

        // Near-zero when the planes are parallel or one plane's two vectors are collinear. The
        // 0.006 threshold below treats that case as no intersection. The denominator equals
        // |lineDirectionVector|², so the threshold shrinks with the normals when fractions make
        // them shorter than 1; whole numbers keep 0.006.
        float denominator = Vector3.Dot(firstPlaneNormal, stepDirection);
        // Divides the direction by the gcd of its components so whole-number directions are shown
        // reduced: (2,-4,0) has gcd 2 and becomes (1,-2,0).
        float gcd = findGCD(lineDirectionVector);
        lineParameter [1] = lineDirectionVector / gcd;
        

        intersectButton.SetActive(false);
        intersectObjectLine.SetActive(false);

        if (Mathf.Abs(denominator) > 0.006f * System.Math.Min(1f, firstPlaneNormal.sqrMagnitude * secondPlaneNormal.sqrMagnitude))
        {
            Vector3 differenceOfCoordinateVectors = coordinateVector[0] - coordinateVector[1];
            // Makes the point coordinateVector[1] + step·stepDirection satisfy firstPlaneNormal·x
            // = firstPlaneNormal·coordinateVector[0], which puts it on the first plane as well.
            float step = Vector3.Dot(firstPlaneNormal, differenceOfCoordinateVectors) / denominator;
            lineParameter[0] = coordinateVector[1] + step * stepDirection;
            // Maths (x, y, z) becomes Unity (y, z, -x), the same order LineLineIntersect uses,
            // before the line is clipped to the cube.
            intersect[0] = new Vector3(lineParameter[0][1], lineParameter[0][2], -lineParameter[0][0]);
            intersect[1] = new Vector3(lineParameter[1][1], lineParameter[1][2], -lineParameter[1][0]);

            // The line is offered when it crosses the cube, wherever its base point lies.
            Vector3[] linePoint = SetBeginAndEndPoint(intersect, controlScale);
            // Equal points mean SetBeginAndEndPoint found fewer than two distinct cut points, so
            // no visible segment exists.
            if (linePoint[0] != linePoint[1])
            {
                // Scalesphere wird in die Mitte gerückt.
                intersectButton.SetActive(true);


                Debug.Log("s: " + lineParameter[0] + "u *" + lineDirectionVector);
                // The base point is rounded to two decimals; the direction is rounded to whole
                // numbers, as reduced whole-number directions are expected.
                scaleSphere[3].text = "s: (" + (System.Math.Round(lineParameter[0][0], 2)) + "," + System.Math.Round(lineParameter[0][1], 2) + "," + System.Math.Round(lineParameter[0][2], 2) + ") " 
                    + "+ u * (" + (System.Math.Round(lineParameter[1][0])) + "," + System.Math.Round(lineParameter[1][1]) + "," + System.Math.Round(lineParameter[1][2]) + ")";
                scaleSphere[3].enabled = false;

                return intersect;
            }
            else
            {
                intersect[0] = Vector3.zero;
                intersect[1] = Vector3.zero;
                return intersect;
            }
        }
        else
        {
            intersect[0] = Vector3.zero;
            intersect[1] = Vector3.zero;
            return intersect;
        }
    }

    /// <summary>
    /// Reads both lines straight from the panel texts (point in fields 0–2, direction in 3–5) and
    /// returns their meeting point in scene coordinates, or Vector3.zero when they do not meet.
    /// </summary>
    public Vector3 LineLineIntersect()
    {
        Vector3 point;
        Vector3 intersectUnity;
        
        Vector3[] alpha = new Vector3[2];
        alpha[0] = new Vector3(
            ParseNumber(panelVectors[0][0].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[0][1].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[0][2].GetComponentInChildren<Text>().text));
        alpha[1] = new Vector3(
            ParseNumber(panelVectors[0][3].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[0][4].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[0][5].GetComponentInChildren<Text>().text));

        Vector3[] beta = new Vector3[2];
        beta[0] = new Vector3(
            ParseNumber(panelVectors[1][0].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[1][1].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[1][2].GetComponentInChildren<Text>().text));
        beta[1] = new Vector3(
            ParseNumber(panelVectors[1][3].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[1][4].GetComponentInChildren<Text>().text),
            ParseNumber(panelVectors[1][5].GetComponentInChildren<Text>().text));

        Vector3 c = beta[0] - alpha[0];
        Vector3 n = Vector3.Cross(alpha[1], beta[1]);
        Vector3 m = Vector3.Cross(c, beta[1]);

        // The lines meet only if c lies in the plane of both directions (c·n ≈ 0) and the
        // directions are not parallel (|n|² > 0.0001).
        if (System.Math.Abs(Vector3.Dot(c, n)) < 0.0001f && n.sqrMagnitude > 0.0001f)
        {
            // |A-B| = |A+x*a-B|

            float t = Vector3.Dot(m, n) / n.sqrMagnitude;

            // A + x*a = S-Schnittpunkt
            point = alpha[0] + t * alpha[1];

            // Scalesphere wird in die Mitte gerückt.
            scaleSphere[3].text = "(" + (System.Math.Round(point[0], 2)) + "," + System.Math.Round(point[1], 2) + "," + System.Math.Round(point[2], 2) + ")";
            scaleSphere[3].enabled = false;

            // The label keeps maths order; the marker uses Unity order (y, z, -x), the inverse of
            // the (-z, x, y) mapping used in LinePlaneIntersect.
            intersectUnity = new Vector3(point[1], point[2], -point[0]);
            intersectButton.SetActive(false);
            intersectObjectPoint.SetActive(false);

            // Outside the cube the unscaled point is still returned and placed, but the marker and
            // its button stay off.
            if (System.Math.Abs(intersectUnity[0]) <= controlScale && System.Math.Abs(intersectUnity[1]) <= controlScale && System.Math.Abs(intersectUnity[2]) <= controlScale)
            {
                intersectButton.SetActive(true);

                intersectUnity = (intersectUnity * 100f / controlScale);
                intersectUnity[1] += 120;
            }
            Debug.Log("Intersection at: " + point);
        }
        else
        {
            intersectUnity = Vector3.zero;
        }

        return intersectUnity;
    }

    /// <summary>
    /// Maps cube coordinates to the scene: each axis times 100/scale, plus 120 on y. Example with
    /// scale 100: (0,0,-1) gives (0,120,-1).
    /// </summary>
    public Vector3 ScaleCentralPoint(Vector3 anyVector, float scale)
    {
        Vector3 middlePoint = new Vector3();

        middlePoint[0] = anyVector[0] * 100f / scale;
        middlePoint[1] = anyVector[1] * 100f / scale + 120;
        middlePoint[2] = anyVector[2] * 100f / scale;

        Debug.Log("ScaleCentralPoint: " + middlePoint);
        return middlePoint;
    }

    /// <summary>
    /// Stretches the cylinder from beginPoint to endPoint. The raw midpoint is set first so LookAt
    /// aims it along the segment; moving it later to the scaled position keeps that direction. The
    /// z scale is the segment length times 100/scale, so (100,0,-1) to (-100,0,-1) at scale 100
    /// gives length 200 and returns (0,120,-1).
    /// </summary>
    public Vector3 SetCylinderPosition(GameObject cylinder, Vector3 beginPoint, Vector3 endPoint, float scale)
    {
        Vector3 middlePoint = endPoint - beginPoint;
        middlePoint = (beginPoint + (middlePoint) / 2);

        cylinder.transform.position = middlePoint; 

        cylinder.transform.LookAt(beginPoint);
        cylinder.transform.localScale = new Vector3(1, 1, 2 * (middlePoint - beginPoint).magnitude * 100f / scale);
        Debug.Log("cylinder.transform.localScale: " + cylinder.transform.localScale);

        middlePoint = ScaleCentralPoint(middlePoint, scale);

        return middlePoint;
    }

    /// <summary>
    /// Clips the line base + s·dir to the cube |x|, |y|, |z| ≤ scale. For every axis whose
    /// direction part is nonzero, it solves for the faces at +scale and −scale and keeps points
    /// that lie inside the cube. The first two distinct points are returned. Example: base
    /// (0,0,-1), direction (1,0,0), scale 100 gives (100,0,-1) and (-100,0,-1). A line that only
    /// touches an edge or corner yields one distinct point and ends with two zero vectors.
    /// </summary>
    public Vector3 [] SetBeginAndEndPoint(Vector3 [] lineVectors, float scale)
    {
        int hits = 0;
        Vector3[] linePoint = new Vector3[2];

        for (int i=0; i<3; i++)
        {
            if (lineVectors[1][i] != 0f)
            {
                for (int j= 0; j< 2; j++)
                { 
                    // (-1)^j gives +scale for j = 0 and −scale for j = 1.
                    float parameter = (((float)System.Math.Pow(-1, j)) * scale - lineVectors[0][i]) / (lineVectors[1][i]);
                    intersect = lineVectors[0] + parameter * lineVectors[1];

                    Debug.Log("intersect: " + intersect);
                    if (System.Math.Abs(intersect[0]) <= scale && System.Math.Abs(intersect[1]) <= scale && System.Math.Abs(intersect[2]) <= scale)
                    {
                        if (hits==0)
                        {
                            linePoint[0] = intersect;
                            hits += 1;
                        }
                        else if (intersect != linePoint[0] )
                        {
                            linePoint[1] = intersect;
                            Debug.Log("linePointMethod: " + linePoint);
                            return linePoint;
                        }
                    }
                }
            }
        }
        linePoint[0] = Vector3.zero;
        linePoint[1] = Vector3.zero;
        Debug.Log("emptyLinePoint: " + linePoint);
        return linePoint;
    }

    // Euclidian algorithm
    // https://www.nist.gov/sites/default/files/documents/dads/Euclidean-algorithm.html
    static float gcd(float a, float b)
    {
        if(a == 0)
        {
            return b;
        }
        return gcd(b % a, a);
    }

    /// <summary>
    /// Folds gcd over x, y and z. A component of 0 leaves the running value unchanged: (0,1,0) goes
    /// 0 → gcd(1,0) = 1 and returns 1.
    /// </summary>
    static float findGCD(Vector3 vec)
    {
        float result = vec[0];
        for (int i = 1; i < 3; i++)
        { 
            result = gcd(vec[i], result);

            // Exact float comparison: whole-number input reaches 1 exactly, while fractions may
            // miss this early stop and go on with the loop.
            if (result == 1)
            {
                return 1;
            }
        }
        return result;
    }

    public void PlayAndPause()
    {
        if (playAndPause == true)  {
            playAndPause = false;

            playAndPauseButton.transform.GetChild(0).gameObject.SetActive(true);
            playAndPauseButton.transform.GetChild(1).gameObject.SetActive(false);
        }
        else if (playAndPause == false) {
            playAndPause = true;
            
            playAndPauseButton.transform.GetChild(0).gameObject.SetActive(false);
            playAndPauseButton.transform.GetChild(1).gameObject.SetActive(true);
        }
        // Passing the new flag pauses the camera image while true and resumes it while false.
        VuforiaRenderer.Instance.Pause(playAndPause);
    }

    public void ZoomIn()
    {
        // Zoom steps are factors of ten; ChangeUIElements hides the buttons at the ends so
        // controlScale stays between 1 and 1000.
        controlScale = (float)(controlScale * 0.1);
        Debug.Log("controlScale after ZoomIn: " + controlScale);
        ChangeUIElements(controlScale);
    }

    public void ZoomOut()
    {
        controlScale = controlScale * 10;
        Debug.Log("controlScale after ZoomOut: " + controlScale);
        ChangeUIElements(controlScale);
    }

    public void ChangeUIElements(float controlScale)
    {
        // The checks use exact values, so only scales reached by steps of ten from 100 switch the
        // buttons.
        if (controlScale == 1f)
        {
            ZoomInButton.SetActive(false);
        }
        if (controlScale == 10f)
        {
            ZoomInButton.SetActive(true);
        }
        if (controlScale == 100f)
        {
            ZoomOutButton.SetActive(true);
        }
        if (controlScale == 1000f)
        {
            ZoomOutButton.SetActive(false);
        }

        // Scale sphere & text update
        for (int i = 0; i < 3; i++) {
            // Keeps the first four characters of each scale label and appends the new scale; a
            // label shorter than four characters would throw here.
            scaleSphere[i].text = scaleSphere[i].text.Substring(0, 4) + controlScale.ToString();
        }

    }

    /// <summary>
    /// Fills up to two slots from a scanned string: records are split by '+', fields by ';', and
    /// field 0 is a type code (4 or 5 plane, 6 line, 7 point). Any other code leaves that slot
    /// untouched. A non-numeric code makes int.Parse throw. ID is 1 when the method returns
    /// normally.
    /// </summary>
    public void FillInputField(string myData)
    {    
        string [,] myTable = SplitData(10, myData);

        for (int i = 0; i < 2; i++)
        {
            ID = i;

            // Stops once there are no more records than slots filled, so a one-record code fills
            // slot 0 only.
            if (myTable.GetLength(0) < ID + 1)
            {
                break;
            }
            
            if (int.Parse(myTable[ID,0]) == 4 || int.Parse(myTable[ID, 0]) == 5)
            {
                add[ID].SetActive(false);
                // The panel has to be selected and active before filling, since FillPlane,
                // FillLine and FillPoint look up their panels with GameObject.Find; DoneButton
                // then parses what was written.
                DefaultPlane();
                SelectPlane();
                FillPlane(myTable);
                DoneButton();
            }
            else if (int.Parse(myTable[ID, 0]) == 6)
            {
                add[ID].SetActive(false);
                DefaultPlane();
                SelectLine();
                FillLine(myTable);
                DoneButton();
            }
            else if (int.Parse(myTable[ID, 0]) == 7)
            {
                add[ID].SetActive(false);
                DefaultPlane();
                SelectPoint();
                FillPoint(myTable);
                DoneButton();
            }
        }

    }

    /// <summary>
    /// Builds a records × datenlaenge table; fields missing from a record stay null, and a record
    /// with more than datenlaenge fields throws when written.
    /// </summary>
    private string[,] SplitData(int datenlaenge, string myString)
    {
        //ausgabe 1: [
        //                 A,B,C;4;3;0;0; 0; 0; 1; 0,
        //                 B,A;  7;0;0;1;-1; 1; 1; 0,
        //                 C,D;  7;0;0;2; 0;-1; 1; 0,
        //                 D,C;  7;0;0;3; 1; 0; 1; 0,   ] 

        string[] sumString = myString.Split('+');
        string[,] split = new string[sumString.Length, datenlaenge];


        // copy Components of one Pointstring/Plane to string
        string[] data = sumString[0].Split(';');



        split[0, 0] = data[0];
        //at the end of the loop: Code is in the array split. 

        // LOOP over Planes
        for (int i = 0; i < sumString.Length; i++)
        {
            data = sumString[i].Split(';');
            for (int j = 0; j < data.Length; j++)
            {
                split[i, j] = data[j];
            }
        }

        return split;
    }

    /// <summary>
    /// Counts the leading non-null fields of row ID among the first nine columns: 4 gives 0, 7
    /// gives 1, and any other count gives 2 with a log message.
    /// </summary>
    private int CheckDimension(string[,] data)
    {

        //kartesische Ebene                      10 parts where 1,4,7 are x-values of Points, represented through 1,/1,/0-Vectors, ... and 0,4,7,10 are Identifiers

        //rechtwinkliges dreieckt                10  wo 1,4,7 x-koordinaten von Punkte sind, Identifiert durch 1,/1,/0-vektor usw.... und 0,4,7 Identifiers sind
        //Gerade mit 2 punkte                     7 wo 1 und 4 x-koordinaten von Punkte sind, Idetifiert durch 1,/1,/0-vektor... und 0 und 4 Identifiers sind
        //Punkt mit Koordinate                    4 wo 1 x-koordinaten ist, nach 1,/1,/0-Vektor representiert  und 0 Identifier ist

        int laenge = 0;
        for (int i = 0; i < 9; i++)
        {
            if (data[ID, i] == null)
            {
                break;
            }
            laenge += 1;
        }
        if (laenge == 4)
        {
            return 0;
        }
        else if (laenge == 7)
        {
            return 1;
        }
        else if (laenge == 10)
        {
            return 2;
        }
        Debug.Log("FALSCHE EINGABE (leere Felder)");
        return 2;

    }

    /// <summary>
    /// Writes columns 1–9 of row ID into the three plane vector panels, three values per panel;
    /// column 0 holds the type code and is skipped.
    /// </summary>
    private void FillPlane(string[,] data)
    {
        // ID-Panel 
        GameObject Panel;

        int p = 0;
        for (int j = 0; j < 3; j++)
        {
            Panel = GameObject.Find("PlaneVector" + j + "_Panel_" + ID);
            for (int i = 0; i < 3; i++)
            {
                Panel.transform.GetChild(i).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = data[ID, p + 1];
                p += 1;
            }
        }

    }

    /// <summary>
    /// Same as FillPlane for two vectors, using columns 1–6.
    /// </summary>
    private void FillLine(string[,] data)
    {
        GameObject Panel;
        int p = 0;
        for (int j = 0; j < 2; j++)
        {
            Panel = GameObject.Find("LineVector" + j + "_Panel_" + ID);
            for (int i = 0; i < 3; i++)
            {
                Panel.transform.GetChild(i).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = data[ID, p + 1];
                p += 1;
            }
        }

    }

    /// <summary>
    /// Same as FillPlane for one vector, using columns 1–3.
    /// </summary>
    private void FillPoint(string[,] data)
    {
        GameObject Panel; 

        int p = 0;
        for (int j = 0; j < 1; j++)
        {
            Panel = GameObject.Find("PointVector" + j + "_Panel_" + ID);
            for (int i = 0; i < 3; i++)
            {
                Panel.transform.GetChild(i).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = data[ID, p + 1];
                p += 1;
            }
        }

    }

    IEnumerator InitializeCamera()
    {
        // Waiting a little seem to avoid the Vuforia crashing
        yield return new WaitForSeconds(1.25f);

        // Grayscale frames are requested because CameraScan fetches this format and passes it to
        // the reader as Gray8.
        CameraDevice.Instance.SetFrameFormat(PIXEL_FORMAT.GRAYSCALE, true);
        // Continuous autofocus is tried first; if the device refuses it, normal focus mode is set
        // instead.
        if (CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO) == false)
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);

        cameraInitialized = true;
        
        Debug.Log("Camera Initialized");
    }

    /// <summary>
    /// Called every frame while scanning. A frame without an image is skipped, and decoding stops
    /// after the first successful read until ToggleScanCode resets noCodeScanned.
    /// </summary>
    private void CameraScan()
    {
        if (cameraInitialized)
        {
            var cameraFeed = CameraDevice.Instance.GetCameraImage(PIXEL_FORMAT.GRAYSCALE);

            if (cameraFeed == null)
            {
                return;
            }

            // press button to scan code
            if (noCodeScanned)
            {
                codeData = null;
                var data = barCodeReader.Decode(cameraFeed.Pixels, cameraFeed.BufferWidth, cameraFeed.BufferHeight, RGBLuminanceSource.BitmapFormat.Gray8);
                if (data != null)
                {
                    codeData = data.Text;
                    Debug.Log(codeData);
                }
                if (codeData != null)
                {
                    Debug.Log(codeData);
                    Debug.Log(scanCode);
                    noCodeScanned = false;
                    // Scanning stops even when a code in another form throws while filling.
                    try
                    {
                        FillInputField(codeData);
                    }
                    finally
                    {
                        ToggleScanCode();
                    }
                }
            }

        }
    }

    /// <summary>
    /// Starting a scan tints the scan button and dims and locks the main canvas. Stopping restores
    /// both and clears the scan state so the next scan decodes again.
    /// </summary>
    public void ToggleScanCode()
    {
        UnityEngine.UI.Image image = GameObject.Find("ScanButton").GetComponent<UnityEngine.UI.Image>();
        
        if (scanCode)
        {
            Debug.Log("StopScan");
            scanCode = false;
            noCodeScanned = true;
            image.color = Color.white;
            ActivateCanvas();
            codeData = null;
        }
        else
        {
            Debug.Log("StartScan");
            scanCode = true;
            image.color = new Color(1f, 0.4f, 0.4f);
            DeactivateCanvas();
        }
    }

    private void DrawScaleText()
    {
        // Updates tracked as well as the scale labels; DoneButton relies on this value from the
        // same frame.
        tracked = imageTargetScript.ShouldBeRendered(imageTargetScript.m_NewStatus);
        for (int i=0; i<scaleSphere.Length; i++)
        {
            scaleSphereParent.transform.GetChild(i).gameObject.SetActive(tracked);
        }
    }

    // Deactivates the main screen (input equation and controlling buttons)
    public void DeactivateCanvas()
    {
        // The canvas stays visible at 30% opacity but ignores input while a code is being scanned.
        CanvasGroup mainView = GameObject.Find("MainScreenCanvas").GetComponent<CanvasGroup>();
        mainView.interactable = false;
        mainView.alpha = 0.3f;
    }

    // Activates the main screen (input equation and controlling buttons)
    public void ActivateCanvas()
    {
        CanvasGroup mainView = GameObject.Find("MainScreenCanvas").GetComponent<CanvasGroup>();
        mainView.interactable = true;
        mainView.alpha = 1f;
    }

}
