using UnityEngine;

/// <summary>
/// One truck of the garage: its model and the number of its Vehicle<N>.bytes.
/// </summary>
[System.Serializable]
public class TruckSelection
{
	public GameObject _truck;
	public int _truckIndex;

	// The garage's colours in the order of its buttons: white, yellow, blue, red, green, purple,
	// gray, black.
	static readonly Color[] _paints = {
		Color.white, new Color(1f, 0.92f, 0.016f), new Color(0f, 0f, 1f), new Color(1f, 0f, 0f),
		new Color(0f, 1f, 0f), new Color(0.5f, 0f, 0.5f), new Color(0.5f, 0.5f, 0.5f), Color.black
	};

	public void ChangeColor(int index)
	{
		_truck.GetComponent<Renderer>().material.color = _paints[index];
	}
}
