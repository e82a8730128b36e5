using System;
using System.Collections.Generic;
using System.IO;
using Game;
using MMDB;
using Xunit;

/// <summary>
/// The Lua binding over native Lua 5.1, and the groups LuaState registers on it: long (Luai64),
/// TimeManager (DHTimerManager), the MMDB tables and the byte streams. Functions are registered the
/// way LuaState does it (LoadCFun: a global; LoadCLib: a table of functions).
/// </summary>
public class LuaBindingTests : EngineTest
{
    readonly IntPtr L;

    public LuaBindingTests()
    {
        L = lua.lua_open();
        lua.luaL_openlibs(L);
    }

    public override void Dispose()
    {
        lua.lua_close(L);
        base.Dispose();
    }

    void LoadCLib(string libname, Dictionary<string, lua.lua_CFunction> functions)
    {
        lua.lua_newtable(L);
        foreach (KeyValuePair<string, lua.lua_CFunction> kvp in functions)
        {
            lua.lua_pushstring(L, kvp.Key);
            lua.lua_pushcfunction(L, kvp.Value);
            lua.lua_settable(L, -3);
        }
        lua.lua_setglobal(L, libname);
    }

    string Run(string chunk)
    {
        return lua.luaL_dostring(L, chunk) == 0 ? null : lua.geterror(L);
    }

    string GlobalString(string name)
    {
        lua.lua_getglobal(L, name);
        string s = lua.IntPtr2String(lua.lua_tostring(L, -1));
        lua.lua_pop(L, 1);
        return s;
    }

    static int Join(IntPtr L)
    {
        string text = lua.IntPtr2String(lua.luaL_checkstring(L, 1));
        double n = lua.luaL_checknumber(L, 2);
        lua.lua_pushstring(L, text + ":" + n);
        lua.lua_pushboolean(L, 1);
        return 2;
    }

    [Fact]
    public void ChunkCallsARegisteredFunctionAndReadsItsResults()
    {
        lua.lua_pushcfunction(L, Join);
        lua.lua_setglobal(L, "Join");

        Assert.Null(Run("s, ok = Join('等级', 3.5)"));

        Assert.Equal("等级:3.5", GlobalString("s"));
        lua.lua_getglobal(L, "ok");
        Assert.True(lua.lua_isboolean(L, -1));
        lua.lua_pop(L, 1);
        Assert.Equal(0, lua.lua_gettop(L));
    }

    [Fact]
    public void BadArgumentsExceptionsFailingScriptsAndMissingFilesBecomeLuaErrors()
    {
        lua.lua_pushcfunction(L, Join);
        lua.lua_setglobal(L, "Join");
        lua.lua_pushcfunction(L, delegate(IntPtr l) { throw new InvalidOperationException("no such item"); });
        lua.lua_setglobal(L, "Boom");

        string error = Run("Join('a', {})");
        Assert.Contains("[string \"Join('a', {})\"]:1:", error);
        Assert.Contains("bad argument #2 (number expected, got table)", error);

        Assert.Null(Run("ok, msg = pcall(Boom)"));
        Assert.Contains("no such item", GlobalString("msg"));

        Assert.Contains("'=' expected", Run("this is not lua"));
        Assert.Contains("attempt to call global 'Missing'", Run("Missing()"));
        Assert.Equal(0, lua.lua_gettop(L));

        Assert.Equal(lua.LUA_ERRFILE, lua.luaL_loadbuffer_path(L, "", "ui/none.lua"));
        Assert.Equal("cannot open ui/none.lua", lua.geterror(L));
        string path = Path.Combine(PersistentDir, "ui.lua");
        File.WriteAllText(path, "loaded = ...");
        Assert.Equal(0, lua.luaL_loadbuffer_path(L, path, "ui.lua"));
        lua.lua_pushstring(L, "ui");
        Assert.Equal(0, lua.lua_pcall(L, 1, 0, 0));
        Assert.Equal("ui", GlobalString("loaded"));

        // The state still runs chunks after every error.
        Assert.Null(Run("s = Join('x', 1)"));
        Assert.Equal("x:1", GlobalString("s"));
    }

    [Fact]
    public void LongGroupComputesOnNumbersAndIntegerStrings()
    {
        LoadCLib("long", new Dictionary<string, lua.lua_CFunction>
        {
            { "add", Luai64.LAdd }, { "sub", Luai64.LSub }, { "mul", Luai64.LMul },
            { "div", Luai64.LDiv }, { "equal", Luai64.LEqual }, { "morethan", Luai64.LMorethan },
        });

        Assert.Null(Run(
            "a = long.add('100000000000', 5) " +
            "b = long.sub(7, '10') " +
            "c = long.mul('3000000', '4000') " +
            "d = long.div(7, 2) " +
            "e = tostring(long.equal('42', 42)) .. tostring(long.equal(1, 2)) " +
            "f = tostring(long.morethan(5, '5')) .. tostring(long.morethan(4, 5))"));

        Assert.Equal("100000000005", GlobalString("a"));
        Assert.Equal("-3", GlobalString("b"));
        Assert.Equal("12000000000", GlobalString("c"));
        Assert.Equal("3.5", GlobalString("d"));
        Assert.Equal("truefalse", GlobalString("e"));
        Assert.Equal("truefalse", GlobalString("f"));
    }

    [Fact]
    public void TimersCallTheirLuaFunctionsAsFramesPassUntilStopped()
    {
        DHTimerManager timers = new DHTimerManager();
        LoadCLib("TimeManager", new Dictionary<string, lua.lua_CFunction>
        {
            { "UpdateFunction", DHTimerManager.UpdateFunction }, { "StopFunction", DHTimerManager.StopFunction },
        });
        Assert.Null(Run(
            "slow, fast = 0, 0 " +
            "function Slow() slow = slow + 1 end " +
            "function Fast() fast = fast + 1; if fast == 3 then TimeManager.StopFunction('Fast') end end " +
            "TimeManager.UpdateFunction('Slow', 0.5) " +
            "TimeManager.UpdateFunction('Fast')"));

        for (int i = 0; i < 11; i++)
        {
            timers.Updates(0.1f);
        }

        Assert.Null(Run("counts = slow .. ',' .. fast"));
        Assert.Equal("2,3", GlobalString("counts"));
        Assert.Contains("bad argument #1 (string expected, got nil)", Run("TimeManager.UpdateFunction(nil, 1)"));
    }

    [Fact]
    public void TablesAddFindSetAndRemoveRows()
    {
        Assert.Null(DatabaseManager.Current.GetDatabase("none"));
        Database db = DatabaseManager.Current.CreateDatabase("game");
        Table items = db.CreateTable("items");
        items.AddColumn(new Column("id"));
        items.AddColumn(new Column("name"));
        items.AddRow(new object[] { 1f, "sword" });
        items.AddRow(new object[] { 2f, "shield" });
        items.AddRow(new object[] { 2f, "helm" });

        Assert.Same(items, DatabaseManager.Current.GetDatabase("game").GetTable("items"));
        RowList found = items.ApplyFilter(new AreEqualsFilter(items.GetColumnPosition("id"), 2f));
        Assert.Equal(new object[] { "shield", "helm" }, found.ConvertAll(r => r["name"]).ToArray());

        found[0]["name"] = "buckler";
        Assert.Equal("buckler", items.GetRow(1)[1]);
        Assert.Equal("name", items.GetRow(1).GetColumn(1).Name);

        items.RemoveRow(found[1]);
        items.RemoveRow(0);
        Assert.Equal(1, items.RowCount);
        Assert.Equal("buckler", items.GetRows()[0]["name"]);

        db.RemoveTable("items");
        Assert.Null(db.GetTable("items"));
    }

    [Fact]
    public void WrittenStreamsReadBackInBothByteOrders()
    {
        foreach (ByteArray.Endian order in new[] { ByteArray.Endian.Big_Endian, ByteArray.Endian.Little_Endian })
        {
            WriteByteArray w = new WriteByteArray(0);
            w.type = order;
            w.WriteInt(258);
            w.WriteShort(-2);
            w.WriteLong(-5000000000L);
            w.WriteFloat(1.5f);
            w.WriteDouble(-0.25);
            w.WriteBoolean(true);
            w.WriteByte(200);
            w.WriteUTF("宝石x3");

            byte[] head = new byte[4];
            Array.Copy(w.Buffer, head, 4);
            Assert.Equal(order == ByteArray.Endian.Big_Endian ? new byte[] { 0, 0, 1, 2 } : new byte[] { 2, 1, 0, 0 }, head);

            ReadByteArray r = new ReadByteArray(w);
            r.type = order;
            Assert.Equal(258, r.ReadInt());
            Assert.Equal(-2, r.ReadShort());
            Assert.Equal(-5000000000L, r.ReadLong());
            Assert.Equal(1.5f, r.ReadFloat());
            Assert.Equal(-0.25, r.ReadDouble());
            Assert.True(r.ReadBoolean());
            Assert.Equal(200, r.ReadByte());
            Assert.Equal("宝石x3", r.ReadUTF());
            Assert.Equal(w.Length, r.Position);
        }
    }
}
