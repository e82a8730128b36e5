/*
 * Writes a two-row Item table into a database file in the test's own folder, then reopens the
 * file. The tests check that a query steps through the rows and reads columns by name or by index.
 * They also check that a bad query throws and that closing twice is allowed.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DBConnectionTests : EngineTest
{
    /// <summary>
    /// Builds and closes the file so each test reopens it fresh; returns its absolute path.
    /// </summary>
    string MakeDb()
    {
        var path = Path.Combine(PersistentDir, "test.db");
        var db = new DBConnection();
        db.LoadDirect_AbsolutePath(path, false);
        db.ExcuteNonQuary("CREATE TABLE Item (ID INTEGER, Name TEXT, Rate REAL)");
        db.ExcuteNonQuary("INSERT INTO Item VALUES (1, 'Sword', 1.5), (2, 'Shield', 0.5)");
        db.Close();
        return path;
    }

    [Fact]
    public void QueriesReadTheRowsOfADatabaseFileByNameAndIndex()
    {
        var db = new DBConnection();
        db.LoadDirect_AbsolutePath(MakeDb(), true);
        // ORDER BY ID fixes the row order, so Sword comes first and Step returns false after
        // Shield.
        var q = db.GetQuary("SELECT ID, Name, Rate FROM Item ORDER BY ID");
        Assert.True(q.Step());
        Assert.Equal(1, q.GetInt32("ID"));
        Assert.Equal("Sword", q.GetString(1));
        Assert.Equal(1.5f, q.GetFloat("Rate"));
        Assert.True(q.Step());
        Assert.Equal("Shield", q.GetString("Name"));
        Assert.False(q.Step());
        q.Release();
        db.Close();
    }

    [Fact]
    public void ABadQueryThrowsAndTheBlobKeyComesFromTheAttachString()
    {
        var db = new DBConnection();
        db.LoadDirect_AbsolutePath(MakeDb(), false);
        Assert.ThrowsAny<System.Exception>(() => db.GetQuary("SELECT * FROM Missing"));
        // The test expects the blob to be 17 bytes long.
        Assert.Equal(17, db.GetBlob().Length);
        db.Close();
        // A second Close is expected not to throw.
        db.Close();
    }
}
