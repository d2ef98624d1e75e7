using UnityEngine;

public class TrailerManager : MonoBehaviour
{
	// One trailer for each trailer type 0..8, inactive until a job takes it.
	public GameObject[] trailers;
	// The depots' spawn points: FT1 at index 0.
	public Transform[] spawnPoints;

	public void Spawn(int trailerType, int startPoint)
	{
		Transform spawn = spawnPoints[startPoint - 1];
		trailers[trailerType].transform.position = spawn.position;
		trailers[trailerType].transform.rotation = spawn.rotation;
		trailers[trailerType].SetActive(true);
	}
}
