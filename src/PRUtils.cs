using System;
using System.Globalization;
using UnityEngine;

public static class PRUtils
{
    private static readonly double sStartupTimestamp =
        (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds - Time.realtimeSinceStartup;

    // Seconds since 1970, on the app's monotonic clock.
    public static double GetUnixTimestamp()
    {
        return sStartupTimestamp + Time.realtimeSinceStartup;
    }

    // A SystemLanguage name, such as "French", to its culture.
    public static CultureInfo GetCultureInfoFromSystemLanguageName(string name)
    {
        foreach (var cultureInfo in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
        {
            if (cultureInfo.EnglishName == name) return cultureInfo;
        }

        return CultureInfo.GetCultureInfo("en");
    }
}
