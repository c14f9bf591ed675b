/*
 * Opens the database file named by the first argument, seeds a 3-wide, 2-high screen S1 when
 * GetDBInfo fails, prints the first screen's size, type and coefficients, and returns 1 on
 * failure.
 */
#:project ../src/CorrectionCoefAnalysis.csproj
#:property PublishAot=false
using CorrectionCoefAnalysis;
using Nova.LCT.CorrectionProtocol;
using Nova.LCT.GigabitSystem.Common;
using static CorrectionCoefAnalysis.CorrectionV4DBOperation;

if (!OpenDB(args[0]))
{
    return 1;
}
if (!GetDBInfo(out CommonDBInfo info))
{
    SetDBInfo(DatabaseDBType.Brightness, 2, 3, new uint[] { 64, 255 }, new uint[0], "S1");
    // Six pixels of two bytes each, low byte first, so they read back as 1 to 6.
    WriteCoefs("S1", 0, 0, 3, 2, new byte[] { 1, 0, 2, 0, 3, 0, 4, 0, 5, 0, 6, 0 }, CoefType.Brightness);
    GetDBInfo(out info);
}
string screen = info.ScreenList[0];
ReadCoefs(screen, CoefType2.Brightness, 0, 0, info.Width, info.Height, out ushort[] coefs);
Console.WriteLine($"{screen}: {info.Width} x {info.Height}, {info.DatabaseDBType}: {string.Join(" ", coefs ?? [])}");
return CloseDB() ? 0 : 1;
