/*
 * Wraps one shared CoefAnalysis object in static calls that open, query, write and close a
 * correction coefficient database. Because every method uses the same static field, all callers
 * act on one shared object. Since CloseDB takes no path, OpenDB is expected to come before the
 * reads and writes, and CloseDB after them. GetDBInfo gathers coefficient types, screen IDs and
 * one screen's dimensions into a CommonDBInfo. SetDBInfo writes screen info and then the database
 * type. UpdateCoefs sends self-correction data to its own update call.
 */
namespace CorrectionCoefAnalysis
{
    using Nova.LCT.Correction.CorrectionCoefAnalysis;
    using Nova.LCT.CorrectionProtocol;
    using Nova.LCT.GigabitSystem.Common;
    using Nova.LCT.GigabitSystem.Log;
    using System.Collections.Generic;

    public static class CorrectionV4DBOperation
    {
        /// <summary>
        /// Every method in the class reaches this single instance, so all callers share one
        /// analysis object.
        /// </summary>
        private static CoefAnalysis _coefAnalysis = new CoefAnalysis();

        public static bool IsV4DB(string path)
        {
            return _coefAnalysis.IsV4DB(path);
        }

        public static bool OpenDB(string path)
        {
            return _coefAnalysis.OpenDataBase(path);
        }

        public static bool CloseDB()
        {
            return _coefAnalysis.CloseDataBase();
        }
        /// <summary>
        /// Returns false, leaving commonDBInfo null, when either list query fails, when the screen
        /// list is null or empty, or when the screen info query fails. An empty screenID selects
        /// the first listed screen.
        /// </summary>
        public static bool GetDBInfo(out CommonDBInfo commonDBInfo, string screenID = "")
        {
            // Assigned first so the out parameter is null on every false return.
            commonDBInfo = null;
            List<CoefType> typeList;
            List<string> screenList;
            // The && skips GetScreenList when the type query fails, so both failures end at the
            // same log line below.
            if (_coefAnalysis.GetDBCoefType(out typeList) 
                && _coefAnalysis.GetScreenList(out screenList))
            {
                if (screenList == null || screenList.Count == 0)
                {
                    SystemLogCtrl.Error("CorrectionV4DBOperation->GetDBInfo-》获取屏体ID列表异常");
                    return false;
                }
                DatabaseDBType databaseDBType;
                int width;
                int height;
                int layerIntervalLen;
                int selfLayerIntervalLen;
                // Example: screenID "" with screenList ["A","B"] reads the info for "A". A
                // non-empty ID is passed on without checking that it appears in screenList.
                if (!_coefAnalysis.GetScreenInfo(string.IsNullOrEmpty(screenID) ? screenList[0] : screenID,
                                                out databaseDBType,
                                                out width,
                                                out height,
                                                out layerIntervalLen,
                                                out selfLayerIntervalLen))
                {
                    SystemLogCtrl.Error("CorrectionV4DBOperation->GetScreenInfo-》获取屏体信息异常");
                    return false;
                }

                commonDBInfo = new CommonDBInfo();
                commonDBInfo.DatabaseDBType = databaseDBType;
                commonDBInfo.TypeList = typeList;
                commonDBInfo.ScreenList = screenList;
                commonDBInfo.Width = width;
                commonDBInfo.Height = height;
                commonDBInfo.LayerIntervalLen = layerIntervalLen;
                commonDBInfo.SelfLayerIntervalLen = selfLayerIntervalLen;
                return true;
            }
            SystemLogCtrl.Error("CorrectionV4DBOperation->GetDBInfo-》获取屏体ID列表异常");
            return false;                        
        }
        /// <summary>
        /// SetDBType runs only after SetScreenInfo succeeds. If SetDBType then fails, SetScreenInfo
        /// has already been called and false is returned.
        /// </summary>
        public static bool SetDBInfo(DatabaseDBType databaseDBType, int height, int width, uint[] grayScaleList, uint[] graySelfScaleList, string cabinetID = "", int colorMode = 0)
        {
            if (!_coefAnalysis.SetScreenInfo(databaseDBType, height, width, grayScaleList, graySelfScaleList, cabinetID, colorMode))
            {
                return false;
            }
            return _coefAnalysis.SetDBType(databaseDBType);
        }
        public static bool ReadCoefs(string screenID, CoefType2 coefType, long startX, long startY, long width, long height, out ushort[] coefArray)
        {
            return _coefAnalysis.ReadCoefsByArea(screenID, coefType, startX, startY, width, height, out coefArray);
        }
        public static bool WriteCoefs(string screenID, int startX, int startY, int width, int height, byte[] coef, CoefType coefType)
        {
            return _coefAnalysis.WriteCoefs(screenID,startX, startY, width, height, coef, coefType);
        }
        public static bool GetLayerInterval(string screenID, out int[] grayScaleList, out byte[] grayIntervalList, out int[] graySelfScaleList, out byte[] graySelfIntervalList, out int colorMode)
        {
            return _coefAnalysis.GetLayerInterval(screenID, out grayScaleList, out grayIntervalList, out graySelfScaleList, out graySelfIntervalList, out colorMode);
        }
        /// <summary>
        /// Correction_SELF goes to a separate update that takes no coefficient type. Every other
        /// type is passed through together with its type.
        /// </summary>
        public static bool UpdateCoefs(string screenID, int startX, int startY, int width, int height, byte[] coef, CoefType coefType)
        {
            if (coefType == CoefType.Correction_SELF) 
            {
                return _coefAnalysis.UpdateCoefsToDBSelf(screenID, startX, startY, width, height, coef);
            }
            return _coefAnalysis.UpdateCoefsToDB(screenID, startX, startY, width, height, coef, coefType);
        }
    }
}
