using UnityEngine;

public class Utils
{
	public static string FormatTime(double timeInSeconds)
	{
		// Rounds to the nearest second, so 59.5 s becomes "1:00".
		int seconds = (int)(timeInSeconds + 0.5);
		int days = seconds / 86400;
		seconds -= days * 86400;
		int hours = seconds / 3600;
		seconds -= hours * 3600;
		int minutes = seconds / 60;
		seconds -= minutes * 60;
		
		string daysString = days.ToString();
		// Any span of a day or more shows only the day count and drops hours and minutes.
		if (days > 1)
		{
			daysString += " " + Localization.Get("STR_DAYS");
			return daysString;
		} 
		if (days == 1)
		{
			daysString += " " + Localization.Get("STR_DAY");
			return daysString;
		} 
		if (hours > 0) 
		{
			return hours.ToString() + ":" + minutes.ToString("d2") + ":" + seconds.ToString("d2");
		}
		if (minutes > 0)
		{
			return minutes.ToString() + ":" + seconds.ToString("d2");
		}
		
		return "0:" + seconds.ToString("d2");	
	}
	
	/// <summary>
	/// For example, 1234567 gives "1" + sep + "234" + sep + "567", and "000" pads the inner groups.
	/// Negative numbers get no separators.
	/// </summary>
	public static string FormatLargeInteger(int number)
	{
		string numStr = string.Empty;
		
		int current = number;
		while(current > 999)
		{
			int rem = current / 1000;
			int thous = current - (rem * 1000);
			numStr = Localization.Get("STR_THOUSAND_SEPARATOR") + thous.ToString("000") + numStr;
			current = rem;
		}
		
		numStr = current.ToString() + numStr;
		
		return numStr;
	}
	
	
	//This function moves current towards target, using a speed of speedPerSec.
	public static float MoveTowardsTarget(float current, float target, float speedPerSec)
	{
		// Uses NGUI's RealTime, so it still advances while timeScale is reduced.
		float amtToMove = RealTime.deltaTime * speedPerSec;
		
		if (current < target)
		{
			current += amtToMove;
			if (current > target)
				current = target;
		}
		if(current > target)
		{
			current -= amtToMove;
			if (current < target)
				current = target;
		}
		
		return current;
	}
	
	//This function moves current towards target, using duration as a factor represening the amount of time over which to count from current to target.
	public static int CountTowardsTarget(int current, int origin, int target, float duration)
	{
		int totalDiff = target - origin;
		// For example, going 0→1000 over 2 s at 0.016 s per frame gives 8 per frame. Steps below 1
		// are bumped to ±1.
		float totalPerSec = totalDiff/duration;
		int countPerFrame = (int)(totalPerSec*RealTime.deltaTime);
		
		if (countPerFrame == 0)
		{
			//We use 1 or -1 so that we get there eventually instead of getting stuck.
			if (current > target)
				countPerFrame = -1;
			else
				countPerFrame = 1;
		}
		
		// Clamped so the value never overshoots target. When already at target, it still steps 1
		// and then clamps back.
		current += countPerFrame;
		
		if (countPerFrame > 0)
		{
			if (current > target)
				current = target;
		} 
		else if (countPerFrame < 0) 
		{
			if (current < target)
				current = target;
		}
		
		return current;
	}
}
