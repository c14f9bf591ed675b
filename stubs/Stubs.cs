// Stand-in for the outside libraries of src/, which can't be had here: only the members it calls.
namespace Nova.LCT.GigabitSystem.Common
{
    public enum DatabaseDBType { Brightness, Chroma }

    public enum CoefType { Brightness, Correction_SELF }
}

namespace Nova.LCT.CorrectionProtocol
{
    public enum CoefType2 { Brightness, Correction_SELF }
}

namespace Nova.LCT.GigabitSystem.Log
{
    public static class SystemLogCtrl
    {
        public static void Error(string message)
        {
            System.Console.Error.WriteLine(message);
        }
    }
}

namespace Nova.LCT.Correction.CorrectionCoefAnalysis
{
    using Nova.LCT.CorrectionProtocol;
    using Nova.LCT.GigabitSystem.Common;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.Json;

    public class CoefAnalysis
    {
        // Coefs: per type, every pixel's bytes, row by row.
        private record Screen(int Width, int Height, uint[] GrayScaleList, uint[] GraySelfScaleList, int ColorMode)
        {
            public Dictionary<CoefType, byte[]> Coefs { get; set; } = new();
        }

        private record DataBase(string Marker)
        {
            public DatabaseDBType Type { get; set; }
            public Dictionary<string, Screen> Screens { get; set; } = new();
        }

        private DataBase _db;
        private string _path;

        private static DataBase Load(string path)
        {
            try
            {
                DataBase db = JsonSerializer.Deserialize<DataBase>(File.ReadAllText(path));
                return db?.Marker == "V4" ? db : null;
            }
            catch
            {
                return null;
            }
        }

        public bool IsV4DB(string path)
        {
            return Load(path) != null;
        }

        public bool OpenDataBase(string path)
        {
            _db = File.Exists(path) ? Load(path) : new DataBase("V4");
            _path = path;
            return _db != null;
        }

        public bool CloseDataBase()
        {
            if (_db == null)
            {
                return false;
            }
            File.WriteAllText(_path, JsonSerializer.Serialize(_db));
            _db = null;
            return true;
        }

        public bool GetDBCoefType(out List<CoefType> typeList)
        {
            typeList = _db?.Screens.Values.SelectMany(s => s.Coefs.Keys).Distinct().ToList();
            return _db != null;
        }

        public bool GetScreenList(out List<string> screenList)
        {
            screenList = _db?.Screens.Keys.ToList();
            return _db != null;
        }

        public bool SetScreenInfo(DatabaseDBType databaseDBType, int height, int width, uint[] grayScaleList, uint[] graySelfScaleList, string cabinetID, int colorMode)
        {
            _db?.Screens[cabinetID] = new Screen(width, height, grayScaleList, graySelfScaleList, colorMode);
            return _db != null;
        }

        public bool SetDBType(DatabaseDBType databaseDBType)
        {
            _db?.Type = databaseDBType;
            return _db != null;
        }

        private Screen Find(string screenID)
        {
            return _db?.Screens.GetValueOrDefault(screenID);
        }

        public bool GetScreenInfo(string screenID, out DatabaseDBType databaseDBType, out int width, out int height, out int layerIntervalLen, out int selfLayerIntervalLen)
        {
            Screen screen = Find(screenID);
            (databaseDBType, width, height, layerIntervalLen, selfLayerIntervalLen) = screen == null ? default : (_db.Type, screen.Width, screen.Height, screen.GrayScaleList.Length, screen.GraySelfScaleList.Length);
            return screen != null;
        }

        public bool GetLayerInterval(string screenID, out int[] grayScaleList, out byte[] grayIntervalList, out int[] graySelfScaleList, out byte[] graySelfIntervalList, out int colorMode)
        {
            Screen screen = Find(screenID);
            grayScaleList = screen?.GrayScaleList.Select(g => (int)g).ToArray();
            graySelfScaleList = screen?.GraySelfScaleList.Select(g => (int)g).ToArray();
            grayIntervalList = Intervals(grayScaleList);
            graySelfIntervalList = Intervals(graySelfScaleList);
            colorMode = screen?.ColorMode ?? 0;
            return screen != null;
        }

        // A byte a layer: its gray level less the one below, the first's from 0.
        private static byte[] Intervals(int[] levels)
        {
            return levels?.Select((g, i) => (byte)(g - (i == 0 ? 0 : levels[i - 1]))).ToArray();
        }

        private static bool Inside(Screen screen, int x, int y, int width, int height)
        {
            return x >= 0 && y >= 0 && x + width <= screen.Width && y + height <= screen.Height;
        }

        // Copies an area, row by row, into the type's block (write) or out of it into area, made here.
        private bool Copy(string screenID, CoefType coefType, int x, int y, int width, int height, ref byte[] area, bool write)
        {
            Screen screen = Find(screenID);
            if (screen == null || !Inside(screen, x, y, width, height) || !screen.Coefs.TryGetValue(coefType, out byte[] block))
            {
                return false;
            }
            int pixel = block.Length / (screen.Width * screen.Height);
            area ??= new byte[width * height * pixel];
            for (int row = 0; row < height; row++)
            {
                Span<byte> inBlock = block.AsSpan(((y + row) * screen.Width + x) * pixel, width * pixel);
                Span<byte> inArea = area.AsSpan(row * width * pixel, width * pixel);
                (write ? inArea : inBlock).CopyTo(write ? inBlock : inArea);
            }
            return true;
        }

        public bool WriteCoefs(string screenID, int startX, int startY, int width, int height, byte[] coef, CoefType coefType)
        {
            Screen screen = Find(screenID);
            if (screen != null && Inside(screen, startX, startY, width, height))
            {
                screen.Coefs.TryAdd(coefType, new byte[screen.Width * screen.Height * (coef.Length / (width * height))]);
            }
            return UpdateCoefsToDB(screenID, startX, startY, width, height, coef, coefType);
        }

        public bool UpdateCoefsToDB(string screenID, int startX, int startY, int width, int height, byte[] coef, CoefType coefType)
        {
            return Copy(screenID, coefType, startX, startY, width, height, ref coef, true);
        }

        public bool UpdateCoefsToDBSelf(string screenID, int startX, int startY, int width, int height, byte[] coef)
        {
            return UpdateCoefsToDB(screenID, startX, startY, width, height, coef, CoefType.Correction_SELF);
        }

        public bool ReadCoefsByArea(string screenID, CoefType2 coefType, long startX, long startY, long width, long height, out ushort[] coefArray)
        {
            byte[] area = null;
            bool read = Copy(screenID, (CoefType)coefType, (int)startX, (int)startY, (int)width, (int)height, ref area, false);
            coefArray = read ? Enumerable.Range(0, area.Length / 2).Select(i => (ushort)(area[2 * i] | area[2 * i + 1] << 8)).ToArray() : null;
            return read;
        }
    }
}
