/*
 * Represents an RGB colour both as three channel fields and as one packed integer, Bgr, which
 * holds red in the low byte, green in the middle byte and blue in the high byte. Either
 * constructor fills all four readonly fields, so an instance never changes after construction.
 * GetDistance measures straight-line distance in RGB space, while CompareTo and Equals go only by
 * the packed value. GetColorExByGrid hands a packed value to the shared FindSimilarColor instance,
 * which chooses the colour returned.
 */
using System;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.BLL
{
    public class ColorEx : IComparable<ColorEx>
    {
        const int maxSingleColorValue = 256;
        const int maxColorValue = 16777216;
        const int minColorValue = 0;
        const int rAnd = 255;
        const int gAnd = 65280;
        const int bAnd = 16711680;
        public readonly int R;
        public readonly int G;
        public readonly int B;
        public readonly int Bgr;

        public ColorEx(int r, int g, int b)
        {
            if (r > maxSingleColorValue || r < 0)
            {
                throw new ArgumentOutOfRangeException("r", r, string.Format("颜色值r:{0}不在区间[{1},{2}]间", r, minColorValue,
                       maxSingleColorValue));
            }
            if (g > maxSingleColorValue || g < 0)
            {
                throw new ArgumentOutOfRangeException("g", g, string.Format("颜色值g:{0}不在区间[{1},{2}]间", g, minColorValue,
                       maxSingleColorValue));
            }
            if (b > maxSingleColorValue || b < 0)
            {
                throw new ArgumentOutOfRangeException("b", b, string.Format("颜色值b:{0}不在区间[{1},{2}]间", b, minColorValue,
                       maxSingleColorValue));
            }
            this.R = r;
            this.G = g;
            this.B = b;
            // Green is shifted by 8 bits and blue by 16, so (0,128,0) packs to 128 << 8 = 32768
            // and (0,0,255) to 16711680.
            this.Bgr = r + (g << 8) + (b << 16);
        }

        public ColorEx(int bgrColor)
        {
            if (bgrColor > maxColorValue || bgrColor < 0)
            {
                throw new ArgumentOutOfRangeException("gridIntColor", bgrColor,
                    string.Format("颜色值:{0}不在区间[{1},{2}]间", bgrColor, minColorValue, maxColorValue));
            }
            // Each channel is masked out and shifted down; for 65280 this gives R = 0, G = 65280
            // >> 8 = 255 and B = 0.
            this.R = (bgrColor & ColorEx.rAnd);
            this.G = (bgrColor & ColorEx.gAnd);
            G >>= 8;
            this.B = (bgrColor & ColorEx.bAnd);
            B >>= 16;
            this.Bgr = bgrColor;


        }
        /// <summary>
        /// For black against white the result is sqrt(3 × 255²) = sqrt(195075) ≈ 441.67, and equal
        /// channels give 0; a null argument throws ArgumentNullException.
        /// </summary>
        public double GetDistance(ColorEx otherColor)
        {
            if (otherColor == null)
            {
                throw new ArgumentNullException("otherColor");
            }
            double rResult = GetSquarePower(this.R, otherColor.R);
            double gResult = GetSquarePower(this.G, otherColor.G);
            double bResult = GetSquarePower(this.B, otherColor.B);
            return Math.Sqrt(rResult + gResult + bResult);
            
        }
        private static int GetSquarePower(int left, int right)
        {
            int temp=left - right;            
            return temp * temp;
        }
        public static ColorEx GetColorExByGrid(int bgrColor)
        {
            return FindSimilarColor.Instance().GetColorExByGbrColor(bgrColor);
        }

        #region IComparable<ColorEx> 成员

        /// <summary>
        /// Ordering follows the packed value, so (0,0,1) with Bgr 65536 sorts after (255,255,0)
        /// with Bgr 65535; a null other ranks below this instance.
        /// </summary>
        public int CompareTo(ColorEx other)
        {
            if (other == null)
            {
                return 1;
            }
            return this.Bgr.CompareTo(other.Bgr);
        }

        #endregion
        /// <summary>
        /// Separately built instances such as new ColorEx(0,255,0) and new ColorEx(65280) are
        /// equal, because only their packed values are compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (!(obj is ColorEx))
            {
                return false;
            }
            return this.Bgr.Equals(((ColorEx)obj).Bgr);
            
        }
    }
}
