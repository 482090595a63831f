/*
 * Serializable record of daily login count and last login day.
 */
using UnityEngine;
using System;
[Serializable]
public class PlayerDailyLoginData {
	public int numberDayLogin;
	public string lastDayLogin;
	public bool isDoneDailyLogin =false;
}
