using System;

/// <summary>
/// For recording total plays per day.
/// </summary>
[Serializable]
public struct DailyPlayCount
{
    public DateTime day;
    public uint plays;

    public DailyPlayCount(uint n)
    {
        // Today is the local date at midnight, with no time of day.
        day = DateTime.Today;
        plays = n;
    }
}
