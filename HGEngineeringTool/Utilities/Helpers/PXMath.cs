/*
 * Provides small static conversions for polar geometry and for a 16-bit fixed-point angle. The
 * angle keeps its whole part above six fractional bits, each worth a power of one half from 1/2
 * down to 1/64.
 */
using ConetCommon.Utilities.Helpers;
using System;

namespace HGEngineeringTool.Utilities.Helpers
{
    public class PXMath
    {
        /// <summary>
        /// Negative angles get 2π added, so -π/2 becomes 3π/2. Angles above π are replaced by π -
        /// th, and angles from 0 to π come back unchanged.
        /// </summary>
        public static double CalcThOffset(double th)
        {
            double offsetTh = th;

            if (offsetTh < 0)
            {
                offsetTh += (Math.PI * 2);
            }
            else if (offsetTh > Math.PI)
            {
                offsetTh = Math.PI - offsetTh;
            }

            return offsetTh;
        }

        /// <summary>
        /// 半径を求める
        /// </summary>
        public static double CalcR(double a, double b, double th)
        {
            // Gives the radius along direction th to the line y = a·x + b. It takes the
            // perpendicular distance |b| / √(a²+1) and divides it by the cosine of the angle
            // between th and atan(-1/a).
            return Math.Abs(b) / Math.Sqrt(Math.Pow(a, 2) + 1) / Math.Cos(th - Math.Atan(-1 / a));
        }
        // CalcRの省略
        public static double CalcR(double x, double y)
        {
            return ConvertHelper.ToRoundDown(Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2)), 3);
        }
        /// <summary>
        /// 角度をラジアンにして返す
        /// </summary>
        public static double ConvertRadian(double degree)
        {
            return Math.PI / 180 * degree;
        }

        private static readonly decimal[] AngleTable =
        {
            0.5m,
            0.25m,
            0.125m,
            0.0625m,
            0.03125m,
            0.015625m,
        };

        /// <summary>
        /// The arithmetic shift keeps the sign of the whole part, then bits 5 down to 0 add
        /// AngleTable weights. For example, 160 (0x00A0) gives 2 plus 0.5, which is 2.5.
        /// </summary>
        public static decimal ConvertAngleToDecimal(short data)
        {
            decimal returnValue = 0;

            // 整数部分を比較用に保管する
            returnValue = data >> 6;

            short bitCur = 32;

            for (byte i = 0; i < 6; i++)
            {
                if ((data & bitCur) != 0x00)
                {
                    // 加算
                    returnValue += AngleTable[i];
                }

                // 下位ビットに移す
                bitCur >>= 1;
            }

            return returnValue;
        }

        /// <summary>
        /// Inverts ConvertAngleToDecimal: 2.5 gives 2 &lt;&lt; 6 = 128, and the 0.5 remainder sets
        /// bit 32, giving 160. Remainders finer than 1/64 are dropped.
        /// </summary>
        public static short ConvertAngleToShort(decimal angle)
        {
            decimal calcAngle = Math.Truncate(angle);

            // 基本値を加算
            short returnValue = (short)(Convert.ToInt16(calcAngle) << 6);

            // ビット計算
            short bitCur = 32;

            // 小数部分を取り出す
            calcAngle = angle - calcAngle;

            for (byte i = 0; i < 6; i++)
            {
                if (calcAngle >= AngleTable[i])
                {
                    calcAngle -= AngleTable[i];
                    returnValue |= bitCur;
                }
                bitCur >>= 1;
            }

            return returnValue;
        }
    }
}
