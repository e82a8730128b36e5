// Stand-in for the TalkingData game-analytics SDK entry points src/ hands to Lua
// (TalkingDataGA.onExit, TalkingDataGA.onPayMany, both Lua C functions): nothing is sent anywhere;
// the last event and the Lua state it came from are kept in memory.
using System;

public static class TalkingDataGA
{
    public static string LastEvent { get; private set; }
    public static IntPtr LastLuaState { get; private set; }
    public static int EventCount { get; private set; }

    static int Record(string name, IntPtr L)
    {
        LastEvent = name; LastLuaState = L; EventCount++;
        return 0; // pushes no results back to Lua
    }

    public static int onExit(IntPtr L) { return Record("onExit", L); }
    public static int onPayMany(IntPtr L) { return Record("onPayMany", L); }
}
