/*
 * Switches this object's mesh material between two assigned materials, after a one-time renderer
 * lookup.
 */
using UnityEngine;

public class ChangeMat : MonoBehaviour
{


    Renderer myRenderer;
    Material tempMat;
    public Material m1, m2;


    public void StartInitialize()
    {
        myRenderer = GetComponent<MeshRenderer>();
        tempMat = myRenderer.material;
    }

    /// <summary>
    /// Call StartInitialize first, because myRenderer is null until then; true picks m1.
    /// </summary>
    public void changeMaterial(bool control)
    {
        tempMat = control ? m1 : m2;
        myRenderer.material = tempMat;
    }

}
