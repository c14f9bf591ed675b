/*
 * Carries one screen's coefficient array along with its ID, width and height.
 */
using System;

namespace CorrectionCoefAnalysis
{
    public class DBCoefInfo
    {
        public String ScreenID { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public ushort[] Coef { get; set; }
    }
}
