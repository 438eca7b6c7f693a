// Stand-in for the game's analytics service: keeps each tracked count for a caller to read.
using System.Collections.Generic;

public static class Analytics
{
    public class Count
    {
        public string name;
        public int count;
        public string st1, st2, st3;
    }

    /// <summary>Every count tracked so far, oldest first.</summary>
    public static readonly List<Count> tracked = new List<Count>();

    public static void TrackCount(string name, int count, string st1, string st2, string st3)
    {
        tracked.Add(new Count { name = name, count = count, st1 = st1, st2 = st2, st3 = st3 });
    }
}
