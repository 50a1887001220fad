/*
 * Converts between DateTime values and a millisecond count measured from BaseTick, and formats
 * millisecond durations as localized day, hour, minute and second strings. The out-parameter
 * splitters feed the string formatters, and each one rounds a partial last unit up after
 * truncating the smaller units. Server-time conversions go through TimeManager and change nothing
 * until it has been synced.
 */
using UnityEngine;

public class TimeUtil 
{
   /// <summary>
   /// DateTime tick count subtracted before dividing by 10,000 (100-ns ticks per millisecond), so
   /// tick values in this class are milliseconds counted from this point.
   /// </summary>
   const long BaseTick = 621355968000000000;
   /// <summary>
   /// 24 * 60 * 60 * 1000 = 86,400,000 milliseconds.
   /// </summary>
   public const long kDayToMillisec = 24L * 60 * 60 * 1000;
   
   
   
   /// <summary>
   /// Maps the local hour onto a 12-hour value and picks one of two localized formats by whether
   /// the hour is 12 or later: hour 15 gives 3, hour 12 stays 12, and hour 0 gives 12.
   /// </summary>
   public static string GetSpecifiedTimeString(long tick)
   {
	   System.DateTime dateTime = ConvertToDateTime(tick);
	   if(dateTime.Hour >= 12)
	   {
			int h = dateTime.Hour;
			if( h >= 13 )
				h -= 12;
		  	return string.Format(Localizer.LT("code.monsterreshapewidget.cs.4"),h);
	   }
	   else
	   {
			int h = dateTime.Hour;
			if( h == 0 )
				h = 12;
		  	return string.Format(Localizer.LT("code.monsterreshapewidget.cs.5"),h);
	   }
	   
   }

   /// <summary>
   /// Picks the largest non-zero unit and adds the next smaller one unless it is zero or shorten is
   /// set. For example, 5,400,000 ms has 0 days, then 1 hour and 30 minutes, which gives the
   /// hour-and-minute format, or the hour-only format with shorten.
   /// </summary>
   public static string GetRemainTimeString(long remain, bool shorten=false)
   {
	   int day, hour, min, sec;
	   TickToDayAndHour(remain, out day, out hour);
	   if (day == 0) { // 하루 이하
	   		TickToHourAndMin(remain, out hour, out min);
			// This hour comes from TickToHourAndMin, which rounds minutes up. So 30,500 ms gives 0
			// hours and is then split again into 0 minutes and 31 seconds.
			if (hour == 0) { // 1시간 이하
				TickToMinAndSec(remain, out min, out sec);
				if (min == 0) { // 1분 이하
					return string.Format(Localizer.LT("code.timemanager.cs.1"), sec);
				} else {
					if (sec > 0 && !shorten) {
						return string.Format(Localizer.LT("code.timemanager.cs.2"), min, sec);
					} else {
						return string.Format(Localizer.LT("code.timemanager.cs.3"), min);
					}
				}
			} else {
				if (min > 0 && !shorten) {
					return string.Format(Localizer.LT("code.timemanager.cs.4"), hour, min);
				} else {
					return string.Format(Localizer.LT("code.timemanager.cs.5"), hour);
				}
			}
	   } else { 
	   		// Hours here come from TickToDayAndHour, where 23 hours 1 minute rounds up to 24 hours
	   		// and shows as 1 day with no hours.
	   		if (hour > 0 && !shorten) {
				return string.Format(Localizer.LT("code.timemanager.cs.6"), day, hour);
			} else {
				return string.Format(Localizer.LT("code.timemanager.cs.7"), day);
			}
	   }
   }
   
   /// <summary>
   /// Hours and minutes are both 0 only when the truncated seconds are 0, i.e. under 1,000 ms; that
   /// case shows rounded-up seconds, so 400 ms shows 01. Hours are padded but never capped.
   /// </summary>
   public static string TickToHourAndMin(long tick)
   {
   		int hour, min;
   		TickToHourAndMin(tick, out hour, out min);

		if (min == 0 && hour == 0) {
			int sec;
			TickToMinAndSec(tick, out min, out sec);
			return sec.ToString("00")+Localizer.LT("code.timemanager.cs.8");
		}
		
   		return hour.ToString("00")+Localizer.LT("code.timemanager.cs.9")+min.ToString("00")+Localizer.LT("code.timemanager.cs.10");
   }
	
   /// <summary>
   /// Seconds and minutes are truncated and a partial hour rounds up. For example, 5,400,000 ms
   /// gives 5,400 s, then 90 min, then 1 + 1 = 2 hours, which is day 0, hour 2.
   /// </summary>
   public static void TickToDayAndHour(long tick, out int day, out int hour)
   {
     tick = tick / 1000; //to second 
     tick = tick / 60; //to min
 
     tick = tick / 60 + (tick % 60 > 0 ? 1 : 0); //to hour
     
     hour = (int)(tick % 24);
     day = (int)(tick / 24);
   }


	/// <summary>
	/// With a zero day count it always uses the hour-only format, even when the hour is also 0.
	/// </summary>
	public static string TickToDayAndHour(long tick)
	{
		int day, hour;
		TickToDayAndHour(tick, out day, out hour);
		if (day != 0 && hour == 0) {
			return string.Format(Localizer.LT("code.timemanager.cs.7"), day);
		} else if (day != 0 && hour != 0) {
			return string.Format(Localizer.LT("code.timemanager.cs.6"), day, hour);
		} else {
			return string.Format(Localizer.LT("code.timemanager.cs.5"), hour);
		}
	}

   /// <summary>
   /// Seconds are truncated and a partial minute rounds up, so 61,000 ms gives 61 s and then 2
   /// minutes.
   /// </summary>
   public static void TickToHourAndMin(long tick, out int hour, out int min)
   {
     tick = tick / 1000; //to second 
 
     tick = tick / 60 + (tick % 60 > 0 ? 1 : 0); //to min
     min = (int)(tick % 60);
     hour = (int)(tick / 60); 
   }  
   
   /// <summary>
   /// Partial seconds round up, so 1,001 ms gives 2 seconds; minutes are not capped at 60.
   /// </summary>
   public static void TickToMinAndSec(long tick, out int min, out int sec)
   {
	   tick = tick / 1000 + (tick % 1000 > 0 ? 1 : 0);
	   sec = (int)(tick % 60);
	   min = (int)(tick / 60); 
   }

  
   /// <summary>
   /// Minutes are not folded into hours, so 3,700,000 ms prints 61:40.
   /// </summary>
   public static string TickToMinAndSec(long tick)
   {
	   int min, sec;
	   TickToMinAndSec(tick, out min, out sec);
	   
	   if (min == 0 && sec == 0) {
		   return "00:00";
	   }
	   
	   return min.ToString("00") + ":" + sec.ToString("00");
   }
   
   /// <summary>
   /// With lastTick 1,000 and maxTick 5,000, a current tick of 3,000 leaves 3,000, and 7,000 or
   /// later leaves 0. A current tick before lastTick gives more than maxTick.
   /// </summary>
   public static long CalcRemainTime(long lastTick, long maxTick)
   {
       long currentTick = GetCurrentTick();

       long diffTick = currentTick - lastTick;
       long remainTick = 0;

       if (diffTick < maxTick) {
           remainTick = maxTick - diffTick;
       }
       else {
           remainTick = 0;
       }
       
       return remainTick;
   }

	public static long ConvertServerTickToLocalTick(long tick)
	{
		return TimeManager.Instance.ConvertServerTickToLocalTick(tick);
	}
	
	public static long ConvertLocalTickToServerTick(long tick)
	{
		return TimeManager.Instance.ConvertLocalTickToServerTick(tick);
	}
	
   public static long GetCurrentTick()
   {
	   long currentTick = (System.DateTime.Now.ToUniversalTime().Ticks - BaseTick) / (10 * 1000);

	   return currentTick;
   }
   
   /// <summary>
   /// ToUniversalTime treats a DateTime of Unspecified kind as local time before the offset is
   /// applied.
   /// </summary>
   public static long ConvertDateTimeToTick(System.DateTime dateTime)
   {
	   long tick = (dateTime.ToUniversalTime().Ticks - BaseTick) / (10 * 1000);
	   
	   return tick;
   }

   /// <summary>
   /// The current local tick shifted into server time by TimeManager's stored offset.
   /// </summary>
   public static long GetCurrentServerTick()
   {
	   return ConvertLocalTickToServerTick(GetCurrentTick());
   }
   
   public static string ConvertToTimeString(long tick)
   {
	   // Reverses GetCurrentTick, reading the result as UTC and converting it to local time before
	   // formatting.
	   long timeTicks = tick * (10 * 1000) + BaseTick;
	   System.DateTime dateTime = new System.DateTime(timeTicks, System.DateTimeKind.Utc).ToLocalTime();
		
	   return string.Format( "{0}-{1}-{2} {3}:{4}", dateTime.Year.ToString("00"), dateTime.Month.ToString("00"), dateTime.Day.ToString("00"), dateTime.Hour.ToString("00"), dateTime.Minute.ToString("00"));
   } 
   
   /// <summary>
   /// Formats the value as given, with no time-zone conversion, unlike the tick overload.
   /// </summary>
   public static string ConvertToTimeString(System.DateTime dateTime)
   {
	   return string.Format( "{0}-{1}-{2} {3}:{4}", dateTime.Year.ToString("00"), dateTime.Month.ToString("00"), dateTime.Day.ToString("00"), dateTime.Hour.ToString("00"), dateTime.Minute.ToString("00"));
   } 
   
   public static System.DateTime ConvertToDateTime(long tick)
   {
	   long timeTicks = tick * (10 * 1000) + BaseTick;
	   return new System.DateTime(timeTicks, System.DateTimeKind.Utc).ToLocalTime();
   }
}
