/*
 * Fills the job board and turns a chosen offer into the active job. GetJobs reads the distances
 * from the start point and the cargo names from resource files, shuffles destinations and trailer
 * types, and writes one priced offer into each UI slot. createJob, called from a take button,
 * stores that slot's job, spawns its trailer and moves the drop-off trigger to the destination,
 * then removes this component.
 */
using UnityEngine;
using System;
using System.IO;

[System.Serializable]
public	class UIJobProperty
{
	public UISprite avatar;
	public UILabel jobDefinition;
	public UILabel points;
	public UILabel weight;
	public UILabel distance;
	public UILabel price;
	[HideInInspector]
	public JobProperty job;
}

public	class JobsManager : MonoBehaviour
{
	public GameObject jobsTriggers;
	public UIJobProperty[] uiJobList;

	public int lastCreated;
	public TrailerManager trailerManager;
	public Transform deconnectionTriggers;
	public Transform deconnection;
	public PathDraw pathDraw;
	public void GetJobs(int startPoint)
	{
		int xp;
		int price;
		int weight;
	
		float[] distances;
		distances = new float[11];
		using (ES2Reader r = ES2Reader.Create("Distances" + startPoint + ".bytes?savelocation=resources"))
		{
			distances = r.ReadArray<float>();
		}	
		int[] ar = new int[10];
		int[] truckType = new int[9];
		// Destination indices run 0 to 9, but the start point's own slot becomes 10, so with
		// startPoint 3 the list holds FT11 instead of FT3 and no job returns to its start.
		for (int i = 0; i < ar.Length; i++)
		{
			if (i == startPoint - 1)
			{
				ar[i] = 10;
			}
			else
				ar[i] = i;
		
		}

		for (int i = 0; i < truckType.Length; i++)
		{
			truckType[i] = i;
		}
		
		reshuffle(ar);
		reshuffle(truckType);
		string[] jobDefinition =new string[9];
		using (ES2Reader r = ES2Reader.Create("JobProperty.bytes?savelocation=resources"))
		{
			for (int i = 0; i < jobDefinition.Length; i++)
			{
				jobDefinition[i] = r.Read<string>();
			}
		}

		for (int i = 0; i < uiJobList.Length; i++)
		{
			// The integer Range excludes its max, so weight is 15 to 34 tonnes.
			weight = UnityEngine.Random.Range(15, 35);
			uiJobList[i].avatar.spriteName = "TrailerIcon" + (truckType[i] + 1);
			uiJobList[i].jobDefinition.text = jobDefinition[truckType[i]];
			uiJobList[i].points.text = "FT" + startPoint + " >> FT" + (ar[i] + 1);
			uiJobList[i].weight.text = weight + " t";
			uiJobList[i].distance.text = distances[ar[i]].ToString();
			// Example: distance 440 and weight 20 give 8800 / 2200 = 4, times a factor from 1 to
			// 1.33, so xp rounds to 4 or 5.
			xp = Mathf.RoundToInt((distances[ar[i]] * weight) / 2200 * UnityEngine.Random.Range(1f,1.33f));
			price = Mathf.RoundToInt((distances[ar[i]] * weight) / 500 * UnityEngine.Random.Range(1f, 1.33f) * getPriceConstant()) ;
			
			uiJobList[i].price.text = price.ToString();

			uiJobList[i].job  = new JobProperty (startPoint, ar[i] + 1, distances[ar[i]], uiJobList[i].jobDefinition.text ,weight, price ,xp,truckType[i] );
		}

		lastCreated = startPoint;

	}

	private float getPriceConstant()
	{
		float i;
		using (ES2Reader r = ES2Reader.Create("PlayerData.bytes"))
		{
			i = r.Read<int>("Level");
		}
		// Float division: level 0 gives 1 and level 50 gives 3.
		i=i/25+1;
		return i;
	}

	private void reshuffle(int[] arr)
	{
		// Swaps each slot with a random one at or after it, which shuffles the array in place.
		for(int i = 0; i < arr.Length; i++)
		{
			int tmp = arr[i];
			int r = UnityEngine.Random.Range(i, arr.Length);
			arr[i] = arr[r];
			arr[r] = tmp;
		}
	}

	public void createJob(GameObject _gameObject)
	{
		int i=-1;
		switch (_gameObject.name)
		{
			case "BTake1":
				i = 0;
				break;
			case "BTake2":
				i = 1;
				break;
			case "BTake3":
				i = 2;
				break;
			case "BTake4":
				i = 3;
				break;
			case "BTake5":
				i = 4;
				break;

		}

		GameVariables.uiManager.inJobs = false;
		Destroy(jobsTriggers);
		GameVariables.uiManager.JobsComplete();
		// The job is stored globally before the trailer spawns at lastCreated, the start point of
		// the last generated board.
		GameVariables.selectedJob = uiJobList[i].job;
		trailerManager.Spawn(uiJobList[i].job.trailerType,lastCreated);

		// Reparents the drop-off trigger under the destination's Deconnect child and zeroes its
		// local position and rotation so it sits exactly there.
		deconnection.parent = deconnectionTriggers.FindChild("Deconnect" + uiJobList[i].job.finishPoint);
		deconnection.localPosition = Vector3.zero; 
		deconnection.localRotation = Quaternion.identity;

		pathDraw.target = deconnection;
		Destroy(this);
	}
}
