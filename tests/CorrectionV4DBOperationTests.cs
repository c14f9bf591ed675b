/*
 * Tests the static CorrectionV4DBOperation calls against randomly named files in the temp folder.
 * Most tests start from NewDB's open database holding screen A, then check detection, info
 * queries, coefficient writes and reads, and layer intervals.
 */
using CorrectionCoefAnalysis;
using Nova.LCT.CorrectionProtocol;
using Nova.LCT.GigabitSystem.Common;
using System.IO;
using Xunit;
using static CorrectionCoefAnalysis.CorrectionV4DBOperation;

// One class: all calls share one static database.
public class CorrectionV4DBOperationTests
{
    /// <summary>
    /// Leaves the database open for the test, holding screen A: height 2, width 3, gray levels 16
    /// and 64, self level 32 and colour mode 1, which later asserts rely on.
    /// </summary>
    private static string NewDB()
    {
        string path = Path.GetTempPath() + Path.GetRandomFileName();
        Assert.True(OpenDB(path));
        Assert.True(SetDBInfo(DatabaseDBType.Brightness, 2, 3, new uint[] { 16, 64 }, new uint[] { 32 }, "A", 1));
        return path;
    }

    [Fact]
    public void IsV4DBTellsADatabaseFromOtherFiles()
    {
        string path = NewDB();
        Assert.True(CloseDB());
        Assert.True(IsV4DB(path));
        // Valid JSON without the V4 marker is no longer a database, so it can neither be detected
        // nor opened.
        File.WriteAllText(path, "{}");
        Assert.False(IsV4DB(path));
        Assert.False(OpenDB(path));
        // A missing file fails IsV4DB, though OpenDB on such a path makes a new database.
        Assert.False(IsV4DB(path + ".none"));
    }

    [Fact]
    public void CoefsWrittenAreReadBackAfterCloseDB()
    {
        string path = NewDB();
        // Writes a 2 by 2 area at x 1 of the 3 by 2 screen; the first write of a type creates a
        // zeroed block.
        Assert.True(WriteCoefs("A", 1, 0, 2, 2, new byte[] { 1, 0, 2, 0, 3, 1, 4, 0 }, CoefType.Brightness));
        Assert.True(CloseDB());
        Assert.True(OpenDB(path));
        Assert.True(ReadCoefs("A", CoefType2.Brightness, 0, 0, 3, 2, out ushort[] coefs));
        // Column 0 stays zero, and bytes 3 and 1 give 3 + 1 * 256 = 259.
        Assert.Equal(new ushort[] { 0, 1, 2, 0, 259, 4 }, coefs);
    }

    [Fact]
    public void GetDBInfoGivesTheScreenAskedForOrTheFirst()
    {
        NewDB();
        Assert.True(SetDBInfo(DatabaseDBType.Chroma, 5, 4, new uint[] { 8 }, new uint[0], "B"));
        Assert.True(WriteCoefs("B", 0, 0, 1, 1, new byte[2], CoefType.Correction_SELF));
        Assert.True(GetDBInfo(out CommonDBInfo info, "B"));
        Assert.Equal((DatabaseDBType.Chroma, 4, 5, 1, 0), (info.DatabaseDBType, info.Width, info.Height, info.LayerIntervalLen, info.SelfLayerIntervalLen));
        // A has no coefficients yet, so the list holds only the type B wrote.
        Assert.Equal(new[] { CoefType.Correction_SELF }, info.TypeList);
        Assert.Equal(new[] { "A", "B" }, info.ScreenList);
        // An empty screen name falls back to the first screen, A.
        Assert.True(GetDBInfo(out info, ""));
        Assert.Equal((3, 2, 2, 1), (info.Width, info.Height, info.LayerIntervalLen, info.SelfLayerIntervalLen));
        Assert.False(GetDBInfo(out info, "C"));
        Assert.Null(info);
    }

    [Fact]
    public void GetDBInfoFailsWithNoScreen()
    {
        // A fresh path gives an empty database with no screens.
        Assert.True(OpenDB(Path.GetTempPath() + Path.GetRandomFileName()));
        Assert.False(GetDBInfo(out CommonDBInfo info));
        Assert.Null(info);
    }

    [Fact]
    public void SetDBInfoFailsWithNoDatabaseOpen()
    {
        // Closes whatever an earlier test left open; the result goes unchecked because nothing may
        // be open.
        CloseDB();
        Assert.False(SetDBInfo(DatabaseDBType.Brightness, 1, 1, new uint[0], new uint[0]));
    }

    [Fact]
    public void UpdateCoefsChangesAnAreaOfItsType()
    {
        NewDB();
        // Each type needs a first write to create its block before UpdateCoefs can change it.
        Assert.True(WriteCoefs("A", 0, 0, 1, 1, new byte[] { 9, 0 }, CoefType.Brightness));
        Assert.True(WriteCoefs("A", 0, 0, 1, 1, new byte[] { 9, 0 }, CoefType.Correction_SELF));
        Assert.True(UpdateCoefs("A", 1, 1, 2, 1, new byte[] { 5, 0, 6, 0 }, CoefType.Brightness));
        Assert.True(UpdateCoefs("A", 0, 0, 1, 1, new byte[] { 7, 0 }, CoefType.Correction_SELF));
        ReadCoefs("A", CoefType2.Brightness, 0, 0, 3, 2, out ushort[] coefs);
        // Only x 1 and 2 of row 1 changed; the 9 at the origin survives, and the Correction_SELF
        // update did not touch this block.
        Assert.Equal(new ushort[] { 9, 0, 0, 0, 5, 6 }, coefs);
        ReadCoefs("A", CoefType2.Correction_SELF, 0, 0, 1, 1, out coefs);
        Assert.Equal(new ushort[] { 7 }, coefs);
    }

    [Fact]
    public void GetLayerIntervalGivesTheLayersAndColourMode()
    {
        NewDB();
        Assert.True(GetLayerInterval("A", out int[] gray, out byte[] grayIntervals, out int[] self, out byte[] selfIntervals, out int colorMode));
        Assert.Equal(new[] { 16, 64 }, gray);
        // Each interval is a level less the one before: 16, then 64 - 16 = 48.
        Assert.Equal(new byte[] { 16, 48 }, grayIntervals);
        Assert.Equal(new[] { 32 }, self);
        Assert.Equal(new byte[] { 32 }, selfIntervals);
        Assert.Equal(1, colorMode);
    }
}
