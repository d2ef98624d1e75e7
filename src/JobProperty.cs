/*
 * Holds one job offer: route endpoints, distance, cargo text, weight, price, experience and
 * trailer type, with cargo condition always starting at 100.
 */
using UnityEngine;

public class JobProperty
{
	public int startPoint;
	public int finishPoint;
	public float distance;
	public string jobDefinition;
	public int jobWeight;
	public int JobPrice;
	public int cargoCondition;
	public int experience;
	public int trailerType;

	public JobProperty(int st, int fp, float dist,string jobD,  int jobW, int jobP, int xp, int trailerT )
	{
		startPoint = st;
		finishPoint = fp;
		distance = dist;
		jobDefinition = jobD;
		jobWeight = jobW;
		JobPrice = jobP;
		cargoCondition = 100;
		experience = xp;
		trailerType = trailerT;
	}
}
