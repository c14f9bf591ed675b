/*
 * Describes one screen's correction database as assembled by GetDBInfo: its database type,
 * coefficient types, every screen ID, this screen's width and height, and two layer interval
 * lengths.
 */
namespace CorrectionCoefAnalysis
{
    using Nova.LCT.GigabitSystem.Common;
    using System.Collections.Generic;

    public class CommonDBInfo
    {
        public DatabaseDBType DatabaseDBType { get; set; }

        public List<CoefType> TypeList { get; set; }

        public List<string> ScreenList { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// 有符号
        /// </summary>
		public int LayerIntervalLen { get; set; }

        /// <summary>
        /// 有符号
        /// </summary>
		public int SelfLayerIntervalLen { get; set; }
    }
}
