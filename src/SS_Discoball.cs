/*
 * Scatters LightsCount ShadowPrefab instances as children over a sphere, each lit from this
 * transform with a random hue at 0.8 saturation and alpha.
 */
using UnityEngine;
using LostPolygon.SwiftShadows;

public class SS_Discoball : MonoBehaviour
{
    public GameObject ShadowPrefab;
    public int LightsCount = 200;
    public float BallSize = 4f;

    private void Start()
    {
        if (ShadowPrefab == null)
            return;

        for (int i = 0; i < LightsCount; i++)
        {
            SwiftShadow ss = Instantiate<GameObject>(ShadowPrefab).GetComponent<SwiftShadow>();
            ss.LightSourceObject = transform;
            Color c = new SS_ColorHSV(Random.Range(0f, 360f), 0.8f, 1f).ToColor();
            c.a = 0.8f;
            ss.InitialColor = c;
            ss.gameObject.transform.parent = transform;
            // The local radius is BallSize divided by lossyScale's length. Unit scale gives a
            // length of about 1.73, so a BallSize of 4 becomes about 2.31.
            ss.gameObject.transform.localPosition = Random.onUnitSphere.normalized * BallSize / transform.lossyScale.magnitude;
        }
    }
}
