using UnityEngine;

// A line P + t*u, drawn as a cylinder through the visible cube over the image target.
public class cleAR_Line
{
    public Vector3[] vectors; // P and u in Unity axes, not scaled

    public cleAR_Line(int ID, int dimension, Vector3[] vectors, float controlScale)
    {
        // Maths (x, y, z) is Unity (y, z, -x)
        this.vectors = new Vector3[dimension];
        for (int i = 0; i < dimension; i++)
        {
            this.vectors[i] = new Vector3(vectors[i].y, vectors[i].z, -vectors[i].x);
        }

        cleAR_UI_Control control = Object.FindObjectOfType<cleAR_UI_Control>();

        // Named so that DoneButton and DestroyObject find it; under the image target so it hides with it
        GameObject line = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
        line.name = "GeometricObject" + ID;
        line.transform.SetParent(control.imageTarget.transform);

        // Placed as the intersection line is: between the points where it leaves the cube
        Vector3[] linePoint = control.SetBeginAndEndPoint(this.vectors, controlScale);
        line.transform.position = control.SetCylinderPosition(line, linePoint[0], linePoint[1], controlScale);
    }
}
