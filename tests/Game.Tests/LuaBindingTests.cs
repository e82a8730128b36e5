/*
 * Tests for the C# function groups a LuaState registers. Each test instance opens its own state
 * with InitGlobal, runs Lua chunks through Run and reads the results back with Text (any value as
 * a string) or Target (the C# object behind a userdata). Debug.Sink is wrapped so that error logs
 * are collected in errors and still forwarded to the old sink. Dispose puts the sink back, clears
 * ResourceManager.MainUIState and releases the state, in that order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CodeStage.AntiCheat.ObscuredTypes;
using Game;
using MMDB;
using UnityEngine;
using Xunit;

/// <summary>
/// The groups of C# functions LuaState registers (DOTween, Obscured, MMDB, long, PlayerPrefs,
/// TimeManager, the byte streams), each called by a Lua script in a state opened as the game opens
/// one (new LuaState + InitGlobal), and their error paths.
/// </summary>
public class LuaBindingTests : EngineTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own Lua state and error
    /// list.
    /// </summary>
    readonly LuaState state = new LuaState();
    readonly List<string> errors = new List<string>();
    /// <summary>
    /// Captured when the instance is made so Dispose can restore it; the wrapper below also
    /// forwards every message to it.
    /// </summary>
    readonly Action<LogType, string> oldSink = Debug.Sink;

    /// <summary>
    /// The raw state pointer that the low-level lua calls use.
    /// </summary>
    IntPtr L { get { return state.GetLuaState().L; } }

    public LuaBindingTests()
    {
        Assert.True(state.InitGlobal());
        // Only LogType.Error messages are collected; every message still reaches the previous
        // sink.
        Debug.Sink = (t, m) => { if (t == LogType.Error) errors.Add(m); oldSink(t, m); };
    }

    public override void Dispose()
    {
        Debug.Sink = oldSink;
        // Only the DOTween test sets this, and clearing it before Release means no later code
        // finds a released state through it.
        UI.ResourceManager.MainUIState = null;
        state.Release();
        base.Dispose();
    }

    void Run(string chunk)
    {
        // The chunk is passed as the failure message, so a failing script shows up in the test
        // output.
        Assert.True(state.LuaDoString(chunk), chunk);
    }

    /// <summary>tostring of a Lua expression.</summary>
    string Text(string expr)
    {
        // Passing the value through tostring into a global turns any value, nil included, into a
        // string such as "nil" before it is read off the stack.
        Run("_result = tostring(" + expr + ")");
        lua.lua_getglobal(L, "_result");
        string s = lua.IntPtr2String(lua.lua_tostring(L, -1));
        // Popping the value keeps the stack balanced; the error test checks that the top is
        // unchanged afterwards.
        lua.lua_pop(L, 1);
        return s;
    }

    /// <summary>The C# object behind a userdata global.</summary>
    object Target(string global)
    {
        IntPtr p = IntPtr.Zero;
        lua.lua_getglobal(L, global);
        // Fills p from the userdata, which is then read as a GCHandle pointer to find the C#
        // object.
        lua.lua_topointer_ptr(L, -1, ref p);
        lua.lua_pop(L, 1);
        return GCHandle.FromIntPtr(p).Target;
    }

    [Fact]
    public void DoTweenGroupTweensTheObjectsLuaIsGivenAndCallsBackWhenDone()
    {
        // Set before Lua passes callback function names such as 'Moved'; Dispose clears it again.
        UI.ResourceManager.MainUIState = state;
        GameObject box = new GameObject("Box"), star = new GameObject("Star");
        Run(
            "function Start(box, star)\n" +
            "  DOTween.DoMoveTo(box, 0, 0, 100, 50, 0.5, 0, 0, 'Moved')\n" +
            "  DOTween.DoScaleTo(box, 1, 3, 0.5, 0.5, 0)\n" +
            "  DOTween.DoRotationTo(box, 0, 90, 0.5, 0, 2)\n" +
            "  DOTween.DoPathMoveTo(star, 5, 5, 1, 0, 0, 0, 'Arrived', {10, 0, 10, 20})\n" +
            "end\n" +
            "function Moved() moved = true end\n" +
            "function Arrived() arrived = true end");
        // The arguments are pushed in the order Start declares them: box, then star.
        state.PushArg(box, "GameObject");
        state.PushArg(star, "GameObject");
        state.CallFunc("Start");

        // At 0.3 s the 0.5 s move is not done, so moved is still nil.
        RunSeconds(0.3f);
        Assert.Equal(Vector3.one, box.transform.localScale); // the scale waits out its delay
        Assert.Equal("nil", Text("moved"));
        // At 1.2 s in total every tween has ended: the move and the rotation took 0.5 s, the scale
        // 0.5 s after its delay, and the path 1 s.
        RunSeconds(0.9f);
        Assert.Equal(new Vector3(100, 50, 0), box.transform.localPosition);
        Assert.Equal("true", Text("moved"));
        Assert.Equal(new Vector3(3, 3, 3), box.transform.localScale);
        Assert.Equal(0f, box.transform.localEulerAngles.z, 3); // 2 loops: there and back
        // The path tween ends on its last point, (10, 20).
        Assert.Equal(new Vector3(10, 20, 0), star.transform.localPosition);
        Assert.Equal("true", Text("arrived"));
    }

    [Fact]
    public void ObscuredGroupKeepsValuesAsObscuredTypesAndGivesThemBack()
    {
        Run("i = Obscured.IntEncrypt(42) f = Obscured.FloatEncrypt(1.5) s = Obscured.StringEncrypt('宝石')");

        Assert.Equal(42, (int)(ObscuredInt)Target("i"));
        Assert.Equal(1.5f, (float)(ObscuredFloat)Target("f"));
        Assert.Equal("宝石", (string)(ObscuredString)Target("s"));
        // Lua sees the values only as opaque userdata; the Decrypt functions turn them back into
        // plain values.
        Assert.Equal("userdata", Text("type(i)"));
        Assert.Equal("42 1.5 宝石", Text("Obscured.IntDecrypt(i) .. ' ' .. Obscured.FloatDecrypt(f) .. ' ' .. Obscured.StringDecrypt(s)"));
    }

    [Fact]
    public void LongGroupComputesOnNumbersIntegerStringsAndObscuredStrings()
    {
        // The result 100000000005 is beyond 32 bits, and the operands may mix numbers and digit
        // strings.
        Assert.Equal("100000000005", Text("long.add('100000000000', 5)"));
        Assert.Equal("-3", Text("long.sub(7, '10')"));
        Assert.Equal("12000000000", Text("long.mul('3000000', '4000')"));
        Assert.Equal("3.5", Text("long.div(7, 2)"));
        Assert.Equal("true false", Text("tostring(long.equal('42', 42)) .. ' ' .. tostring(long.equal(1, 2))"));
        // morethan(5, '5') is false, so the comparison is strict.
        Assert.Equal("true false", Text("tostring(long.morethan(5, '5')) .. ' ' .. tostring(long.morethan(4, 5))"));

        // A sum with an obscured operand stays obscured.
        Run("gold = long.add(Obscured.StringEncrypt('100'), 5)");
        Assert.Equal("105", (string)(ObscuredString)Target("gold"));
        Assert.Equal("105 true", Text("Obscured.StringDecrypt(gold) .. ' ' .. tostring(long.morethan(gold, 105))"));
    }

    [Fact]
    public void PlayerPrefsGroupStoresSavesAndDeletesThePlayersSettings()
    {
        Run("PlayerPrefs.SetInt('stage', 7) PlayerPrefs.SetFloat('volume', 0.5) PlayerPrefs.SetString('name', '勇者') PlayerPrefs.Save()");
        // Reloading after Save shows the values written in Lua were saved.
        PlayerPrefs.Reload();
        Assert.Equal(7, PlayerPrefs.GetInt("stage"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("volume"));
        Assert.Equal("勇者", PlayerPrefs.GetString("name"));

        // A key set from C# can be read in Lua.
        PlayerPrefs.SetInt("best", 900);
        Assert.Equal("900 0.5 勇者", Text("PlayerPrefs.GetInt('best') .. ' ' .. PlayerPrefs.GetFloat('volume') .. ' ' .. PlayerPrefs.GetString('name')"));
        Assert.Equal("true false", Text("tostring(PlayerPrefs.HasKey('stage')) .. ' ' .. tostring(PlayerPrefs.HasKey('none'))"));
        Run("PlayerPrefs.DeleteKey('stage')");
        Assert.False(PlayerPrefs.HasKey("stage"));
        Assert.True(PlayerPrefs.HasKey("name"));
        Run("PlayerPrefs.DeleteAll()");
        Assert.False(PlayerPrefs.HasKey("name"));
    }

    [Fact]
    public void TimeManagerCallsItsLuaFunctionsAsTheGameAdvancesUntilStopped()
    {
        DHTimerManager timers = new DHTimerManager(); // as GameInit.Awake makes it
        Run(
            "slow, fast = 0, 0\n" +
            "function Slow() slow = slow + 1 end\n" +
            "function Fast() fast = fast + 1; if fast == 3 then TimeManager.StopFunction('Fast') end end\n" +
            "TimeManager.UpdateFunction('Slow', 0.5)\n" +
            "TimeManager.UpdateFunction('Fast')");

        // Eleven updates of 0.1 s. Slow, on a 0.5 s interval, has run twice by the end; Fast runs
        // on every update until its third call stops it, so the result is 2 and 3.
        for (int i = 0; i < 11; i++)
        {
            timers.Updates(0.1f); // as GameInit.Update drives it
        }

        Assert.Equal("2,3", Text("slow .. ',' .. fast"));
    }

    [Fact]
    public void MmdbGroupBuildsFindsChangesAndRemovesRows()
    {
        // Two rows share id 2, so the find returns both of them: shield and helm.
        Run(
            "db = MMDB.CreateDatabase('game')\n" +
            "MMDB.CreateTable(db, 'items', 'id', 'name')\n" +
            "MMDB.AddTableRow('game', 'items', 1, 'sword')\n" +
            "MMDB.AddTableRow('game', 'items', 2, 'shield')\n" +
            "MMDB.AddTableRow('game', 'items', 2, 'helm')\n" +
            "found = MMDB.FindTableData('game', 'items', 'id', 2)");
        Table items = DatabaseManager.Current.GetDatabase("game").GetTable("items");
        // GetRow takes a row index, so index 2 is the third row added; its id comes back as the
        // float 2.
        Assert.Equal(new object[] { 2f, "helm" }, new[] { items.GetRow(2)[0], items.GetRow(2)[1] });
        Assert.Equal("2 shield helm", Text("#found .. ' ' .. found[1].name .. ' ' .. found[2].name"));

        // Finds the row whose name is 'shield' (index 1) and renames it.
        Run("MMDB.SetRowDataOfFind('game', 'items', 'name', 'shield', 'name', 'buckler')");
        Assert.Equal("buckler", items.GetRow(1)["name"]);
        Run("row = MMDB.SetRowDataOfIndex('game', 'items', 2, 'name', 'cap')");
        Assert.Equal("cap", items.GetRow(2)["name"]);
        // Removing the returned row and then row 0 (sword) leaves only buckler.
        Run("MMDB.RemoveTableRow('game', 'items', row) MMDB.RemoveTableRow('game', 'items', 0)");
        Assert.Equal("1 buckler buckler", Text(
            "MMDB.TableRowCount('game', 'items') .. ' ' .. MMDB.GetTableRowIndex('game', 'items', 0).name .. ' ' .. MMDB.GetTableData('game', 'items')[1].name"));

        // Buckler has id 2, so removing by that id empties the table.
        Run("MMDB.RemoveTableRowOfFind('game', 'items', 'id', 2)");
        Assert.Equal(0, items.RowCount);
        Run("MMDB.RemoveTable('game', 'items')");
        Assert.Null(DatabaseManager.Current.GetDatabase("game").GetTable("items"));
    }

    [Fact]
    public void ByteStreamsWrittenInLuaHoldTheFieldsAndReadBackInLua()
    {
        Run(
            "w = WriteByteArray()\n" +
            "w:WriteInt(258) w:WriteShort(-2) w:WriteLong(-5000000000) w:WriteFloat(1.5) w:WriteDouble(-0.25)\n" +
            "w:WriteBoolean(true) w:WriteByte(200) w:WriteUTF('宝石x3')");

        WriteByteArray w = (WriteByteArray)Target("w");
        // The bytes come out big-endian: 258 as 00 00 01 02, then −2 as a short, FF FE.
        Assert.Equal(new byte[] { 0, 0, 1, 2, 0xFF, 0xFE }, w.Buffer[..6]);
        Assert.Equal(38, w.Length); // 28 bytes of numbers, a 2-byte length and 8 bytes of UTF-8
        Assert.Equal("38", Text("w:Length()"));

        Run("r = ReadByteArray(w)");
        Assert.Equal("258 -2 -5000000000 1.5 -0.25 true 200 宝石x3", Text(
            "r:ReadInt() .. ' ' .. r:ReadShort() .. ' ' .. r:ReadLong() .. ' ' .. r:ReadFloat() .. ' ' .. r:ReadDouble() .. ' ' .. " +
            "tostring(r:ReadBoolean()) .. ' ' .. r:ReadByte() .. ' ' .. r:ReadUTF()"));
        // Position 4 skips the 4-byte int, so the next read is the short.
        Run("r:Position(4)");
        Assert.Equal("-2", Text("r:ReadShort()"));
    }

    [Fact]
    public void BadArgumentsAndFailuresInsideRegisteredFunctionsAreLuaErrorsAtTheCallingLine()
    {
        // Recorded to prove that the failed calls leave the stack as they found it.
        int top = lua.lua_gettop(L);
        Run(
            "ok1, e1 = pcall(function()\n" +
            "  PlayerPrefs.SetInt('lives', 'many')\n" +
            "end)\n" +
            "ok2, e2 = pcall(function()\n" +
            "  local r = ReadByteArray(WriteByteArray()) r:ReadInt()\n" +
            "end)\n" +
            "ok3, e3 = pcall(function() MMDB.TableRowCount('nodb', 'items') end)");

        Assert.Equal("false", Text("ok1"));
        Assert.EndsWith(":2: bad argument #2 (number expected, got string)", Text("e1"));
        Assert.False(PlayerPrefs.HasKey("lives"));
        Assert.Equal("false", Text("ok2"));
        // Reading an int from an empty stream surfaces the C# exception's name in the Lua error
        // text.
        Assert.Contains("IndexOutOfRangeException", Text("e2"));
        // A missing database is logged and gives nothing.
        Assert.Equal("true", Text("ok3"));
        Assert.Contains("database  is null===>", errors);

        // The state keeps its stack and runs on.
        Assert.Equal(top, lua.lua_gettop(L));
        Assert.Equal("3", Text("long.add(1, 2)"));
    }

    [Fact]
    public void AFailingTimerScriptIsLoggedWhileTheOthersRunAndAMissingSaveGivesNothing()
    {
        DHTimerManager timers = new DHTimerManager();
        Run(
            "ticks = 0\n" +
            "function Broken() error('no such stage') end\n" +
            "function Tick() ticks = ticks + 1 end\n" +
            "TimeManager.UpdateFunction('Broken') TimeManager.UpdateFunction('Tick')");

        // Broken fails on both updates, yet Tick still runs each time, giving 2 ticks and 2 logged
        // errors.
        timers.Updates(0.1f);
        timers.Updates(0.1f);

        Assert.Equal("2", Text("ticks"));
        Assert.Equal(2, errors.FindAll(e => e.EndsWith(":2: no such stage")).Count);

        // For a missing file LoadLocalData returns false and nil as its second value.
        Assert.Equal("false nil", Text("tostring(LoadLocalData('none.dat')) .. ' ' .. tostring(select(2, LoadLocalData('none.dat')))"));
    }
}
