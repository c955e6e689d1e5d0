using UnityEngine;

// A point P, drawn as a sphere over the image target.
public class cleAR_Point
{
    public cleAR_Point(int ID, int dimension, Vector3[] vectors, float controlScale)
    {
        cleAR_UI_Control control = Object.FindObjectOfType<cleAR_UI_Control>();

        // Named so that DoneButton and DestroyObject find it; under the image target so it hides with it
        GameObject point = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        point.name = "GeometricObject" + ID;
        point.transform.SetParent(control.imageTarget.transform);

        // Maths (x, y, z) is Unity (y, z, -x)
        point.transform.position = control.ScaleCentralPoint(new Vector3(vectors[0].y, vectors[0].z, -vectors[0].x), controlScale);
        point.transform.localScale = new Vector3(5, 5, 5);
    }
}
