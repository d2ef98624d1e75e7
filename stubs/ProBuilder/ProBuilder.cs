// Stand-in for the ProBuilder mesh library that the HueCube example uses: a cube of 24 vertices (four
// for each face) whose shared indices group the vertices that stand at one corner. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProBuilder2.Common
{
    public class pb_IntArray
    {
        public int[] array;
    }

    public class pb_Object : MonoBehaviour
    {
        public Vector3[] vertices;
        public Color[] colors;
        public pb_IntArray[] sharedIndices;

        public void SetColors(Color[] newColors) => colors = newColors;

        // Would rebuild the drawn mesh from the vertices and colours; nothing is drawn here.
        public void Refresh() { }
    }

    public static class pb_ShapeGenerator
    {
        public static pb_Object CubeGenerator(Vector3 size)
        {
            var vertices = new List<Vector3>();
            for (int axis = 0; axis < 3; axis++)
                for (int side = -1; side <= 1; side += 2)
                    for (int a = -1; a <= 1; a += 2)
                        for (int b = -1; b <= 1; b += 2)
                        {
                            var p = new float[3];
                            p[axis] = side;
                            p[(axis + 1) % 3] = a;
                            p[(axis + 2) % 3] = b;
                            vertices.Add(Vector3.Scale(new Vector3(p[0], p[1], p[2]), size) / 2f);
                        }
            pb_Object pb = new GameObject("Cube").AddComponent<pb_Object>();
            pb.vertices = vertices.ToArray();
            pb.colors = Enumerable.Repeat(Color.white, vertices.Count).ToArray();
            pb.sharedIndices = Enumerable.Range(0, vertices.Count).GroupBy(i => vertices[i])
                .Select(g => new pb_IntArray { array = g.ToArray() }).ToArray();
            return pb;
        }
    }
}
