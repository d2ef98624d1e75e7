using UnityEngine;

/// <summary>
/// The route's end: JobsManager.createJob points it at the finish depot's drop-off.
/// </summary>
public class PathDraw : MonoBehaviour
{
	public Transform target;
}
