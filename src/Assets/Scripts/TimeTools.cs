/*
 * Converts between DateTime and millisecond counts since the Unix epoch taken in local time.
 */
using System;
using UnityEngine;

public class TimeTools {

    public static string GetTimeStamp(DateTime time)
    {
        return ConvertDateTimeToInt(time).ToString();
    }
    public static long ConvertDateTimeToInt(DateTime time)
    {
        DateTime tempTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
        // Ticks are 100 nanoseconds, so dividing by 10000 gives milliseconds.
        long t = (time.Ticks - tempTime.Ticks) / 10000;
        return t;
    }
    public static DateTime ConvertStringToDateTime(string timeStamp)
    {
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending four zeros turns milliseconds into ticks, e.g. 1000 becomes 10000000, one
        // second.
        long lTime = long.Parse(timeStamp + "0000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dateTimeStart.Add(toNow);
    }
}
