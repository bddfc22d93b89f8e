// Stand-in for the EZ_Time plug-in: fetches a timezonedb-style XML answer and logs the server
// time that its <timestamp> holds, or the failure.
using System;
using System.Collections;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

public static class EZ_Time
{
    public static IEnumerator GetServerTime(string url)
    {
        using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };
        Task<string> get = client.GetStringAsync(url);
        while (!get.IsCompleted) yield return null;
        Match m = get.Status == TaskStatus.RanToCompletion ? Regex.Match(get.Result, "<timestamp>(\\d+)</timestamp>") : Match.Empty;
        if (m.Success) Debug.Log("EZ_Time: server time " + DateTimeOffset.FromUnixTimeSeconds(long.Parse(m.Groups[1].Value)).UtcDateTime.ToString("u"));
        else Debug.Log("EZ_Time: no server time from " + url);
    }
}
