/*
 * Builds a ProBuilder cube at Start and gives each shared vertex group its own fully saturated
 * hue, spaced evenly around the color wheel. Start gets a unit cube from the shape generator,
 * makes one color per sharedIndices entry with HSVtoRGB, writes it into every vertex index of that
 * group, then applies the array with SetColors and Refresh.
 */
using UnityEngine;
using ProBuilder2.Common;

namespace ProBuilder2.Examples
{
	public class HueCube : MonoBehaviour {

		pb_Object pb;

		void Start()
		{
			pb = pb_ShapeGenerator.CubeGenerator( Vector3.one );

			int len = pb.sharedIndices.Length;
			Color[] colors = new Color[len];

			for(int i = 0; i < len; i++)
				colors[i] = HSVtoRGB( (float)i/(float)len * 360f, 1f, 1f );

			Color[] m_colors = pb.colors;

			for(int i = 0; i < pb.sharedIndices.Length; i++)
			{
				foreach( int j in pb.sharedIndices[i].array )
				{
					m_colors[j] = colors[i];
				}
			}

			pb.SetColors( m_colors );
			pb.Refresh();
		}

		private static Color HSVtoRGB(float h, float s, float v)
		{
		    if (s == 0)
		    {
		        // achromatic (grey)
		        return new Color(v, v, v, 1f);
		    }

		    // Dividing by 60 splits the wheel into sectors. For h = 90, s = 1, v = 1: h becomes
		    // 1.5, i = 1, f = 0.5, p = 0, q = 0.5, t = 0.5, and case 1 returns (0.5, 1, 0).
		    h /= 60f;			// sector 0 to 5
		    int i = (int) Mathf.Floor(h);
		    float f = h - i;			// fractional part of h
		    float p = v * (1f - s);
		    float q = v * (1f - s * f);
		    float t = v * (1f - s * (1f - f));

		    float a,b,c;

		    switch(i)
		    {
		        case 0:
		            a = v;
		            b = t;
		            c = p;
		            break;
		        case 1:
		            a = q;
		            b = v;
		            c = p;
		            break;
		        case 2:
		            a = p;
		            b = v;
		            c = t;
		            break;
		        case 3:
		            a = p;
		            b = q;
		            c = v;
		            break;
		        case 4:
		            a = t;
		            b = p;
		            c = v;
		            break;
		        // Sector 5 lands here, as does any i above 5, such as h = 360 giving i = 6.
		        default:
		            a = v;
		            b = p;
		            c = q;
		            break;
		    }

		    return new Color(a, b, c, 1f);
		}
	}
}
