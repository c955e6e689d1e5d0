using UnityEngine;

// A plane P + r*u + s*v, drawn as a flat quad through P facing its normal over the image target.
public class cleAR_Plane
{
    public Vector3 normalVector; // u x v in maths axes
    public float d;              // the plane is x . normalVector = d

    public cleAR_Plane(int ID, int dimension, Vector3[] vectors, float controlScale, Color color)
    {
        normalVector = Vector3.Cross(vectors[1], vectors[2]);
        d = Vector3.Dot(normalVector, vectors[0]);

        cleAR_UI_Control control = Object.FindObjectOfType<cleAR_UI_Control>();

        // Named so that DoneButton and DestroyObject find it; under the image target so it hides with it
        GameObject plane = GameObject.CreatePrimitive(PrimitiveType.Quad);
        plane.name = "GeometricObject" + ID;
        plane.transform.SetParent(control.imageTarget.transform);

        plane.transform.position = control.ScaleCentralPoint(TransferVectorInUnity(vectors[0]), controlScale);
        // A quad faces along its forward axis; it is as wide as the cube
        plane.transform.LookAt(plane.transform.position + TransferVectorInUnity(normalVector));
        plane.transform.localScale = new Vector3(200, 200, 1);
        plane.GetComponent<Renderer>().material.color = color;
    }

    // Maths (x, y, z) is Unity (y, z, -x)
    public Vector3 TransferVectorInUnity(Vector3 vector)
    {
        return new Vector3(vector.y, vector.z, -vector.x);
    }
}
