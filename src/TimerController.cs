using UnityEngine;
using System;

public class TimerController : MonoBehaviour {

	private float second;

	private float start_time;

	private bool isCalculate;

	private float RECOVERY_TIME = 60.0f * 15.0f;
	// Use this for initialization
	void Start ()
	{
		CalculateRecoveryTime ();

		//一分ごとにプレイ時間を更新
		InvokeRepeating("UpdatePlayTime",60,60);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!isCalculate) {
			return;
		}

		if (-1.0f != second) {
			second = Time.time - start_time;
			if (RECOVERY_TIME < second) {
				GameData.GetInstance ().IsDisplayAds = true;
				GameData.GetInstance ().IsDisplayAdsPop = true;
				second = -1.0f;
			}
		}
	}

	/// <summary>
	/// Sets the recovery time.
	/// </summary>
	public void SetRecoveryTime()
	{
		start_time = Time.time;
		second = Time.time - start_time;
	}

	/// <summary>
	/// Calculates the recovery time.
	/// </summary>
	private void CalculateRecoveryTime()
	{
		second = (float) (DateTime.Now - GameData.GetInstance().ADsTime).TotalSeconds;
		start_time = Time.time - second;

		if (RECOVERY_TIME < second) {
			GameData.GetInstance ().IsDisplayAds = true;
			GameData.GetInstance ().IsDisplayAdsPop = true;
			second = -1.0f;
		}
		isCalculate = true;
	}

	/// <summary>
	/// Updates the play time.
	/// </summary>
	private void UpdatePlayTime()
	{
		GameData.GetInstance().PlayTime += 1;		
	}
}
