/*
 * Formats a count of seconds as HH:MM:SS when under one day, and otherwise as ">" plus the whole
 * day count and the translated JOUR_S text; zero or negative input gives 00:00:00.
 */
using UnityEngine;

public class ReadableTime
{
    public static string SecondesToReadableTime(float sec)
    {
        if (sec <= 0)
        {
            return "00:00:00";
        }

        string format;

        const float SECONDES_IN_MINUTES = 60;
        const float SECONDES_IN_HOURS = SECONDES_IN_MINUTES * 60;
        const float SECONDES_IN_DAYS = SECONDES_IN_HOURS * 24;

        // Example: 90061 s splits into 1 day, 1 hour, 1 minute and 1 s, so the day form is
        // returned.
        float Days = Mathf.Floor(sec / SECONDES_IN_DAYS);
        sec -= Days * SECONDES_IN_DAYS;

        float Hours = Mathf.Floor(sec / SECONDES_IN_HOURS);
        sec -= Hours * SECONDES_IN_HOURS;

        float Minutes = Mathf.Floor(sec / SECONDES_IN_MINUTES);
        sec -= Minutes * SECONDES_IN_MINUTES;

        // Fractions are dropped, so 59.9 s shows as 00:00:59.
        sec = Mathf.Floor(sec);

        if (Days == 0)
        {
            format = string.Format("{0:00}:{1:00}:{2:00}", Hours, Minutes, sec);
        }
        else
        {
            format = ">" + Days + " " + i18n.GetInstance().getTranslation("JOUR_S");
        }

        return format;
    }
}
