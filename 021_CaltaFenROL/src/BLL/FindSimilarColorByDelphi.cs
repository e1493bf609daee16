/*
 * Maps any packed colour value to the nearest colour in a fixed palette, as measured by
 * ColorEx.GetDistance. The static constructor fills the palette list and seeds the lookup
 * dictionary with each palette colour, keyed by its own packed value. GetColorExByGbrColor checks
 * the dictionary first. On a miss it scans the whole palette for the smallest distance and stores
 * the winner under the requested value, so later lookups of that value reuse the same palette
 * instance.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.BLL
{
    public class FindSimilarColorByDelphi : FindSimilarColor
    {
        /// <summary>
        /// 享元map
        /// </summary>
        public static readonly Dictionary<int, ColorEx> _cachFlyWeight;
        /// <summary>
        /// The palette is kept in scan order; the scan replaces its best match only on a strictly
        /// smaller distance, so a tie goes to the earlier entry.
        /// </summary>
        public static readonly List<ColorEx> _delphiExcelColors;

        static FindSimilarColorByDelphi()
        {
            _cachFlyWeight = new Dictionary<int, ColorEx>(128);
            _delphiExcelColors = new List<ColorEx>(64);
            InitSupportDelphiColor();
        }
        private static void InitSupportDelphiColor()
        {
            int[] bgrColors = new int[]{16777215,
            	14737632,
            	12632256,
            	8421504,
            	6710886,
            	3355443,
            	16711850,
            	16733644,
            	16755370,
            	16777130,
            	16776960,
            	16755200,
            	15754752,
            	16711680,
            	16711935,
            	11163135,
            	11184895,
            	11206655,
            	11206502,
            	11184725,
            	15754837,
            	11141205,
            	8388736,
            	11163050,
            	16755455,
            	11206570,
            	11198464,
            	8421376,
            	11162880,
            	8388608,
            	5570815,
            	5592575,
            	5614335,
            	5636095,
            	5635993,
            	5622869,
            	11167317,
            	5570645,
            	5570730,
            	5592490,
            	5614250,
            	5636044,
            	10092288,
            	6728192,
            	5592320,
            	5570560,
            	255,
            	26367,
            	52479,
            	65535,
            	65382,
            	43622,
            	21845,
            	85,
            	128,
            	21930,
            	32896,
            	65450,
            	65280,
            	32768,
            	21760,
            	0};
            foreach (var bgrColor in bgrColors)
            {
                FindSimilarColorByDelphi.AddColorEx(bgrColor);
            }
        }
        private static void AddColorEx(int bgrColor)
        {
            // Repeated values in the array are skipped, so each palette colour has a single
            // instance shared by the dictionary and the list.
            if (!_cachFlyWeight.ContainsKey(bgrColor))
            {
                ColorEx colorEx = new ColorEx(bgrColor);
                _cachFlyWeight.Add(colorEx.Bgr, colorEx);
                _delphiExcelColors.Add(colorEx);
            }
        }
        public override ColorEx GetColorExByGbrColor(int bgrColor)
        {
            ColorEx result;
            lock (_cachFlyWeight)
            {
                if (_cachFlyWeight.TryGetValue(bgrColor, out result))
                {
                    return result;
                }
            }
            // Building ColorEx here rejects values below 0 or above its maximum with
            // ArgumentOutOfRangeException, before anything is stored.
            ColorEx colorEx = new ColorEx(bgrColor);
            double currentMax = double.MaxValue;
            int currentIndex=0;
            int orginalIndex=0;
            double distanceTemp;
            // For example, 65281 unpacks to (1,255,0), which is at distance 1 from the palette's
            // 65280 (0,255,0), so that entry wins and is stored under 65281.
            foreach (ColorEx item in _delphiExcelColors)
            {
                distanceTemp = item.GetDistance(colorEx);
                if (currentMax > distanceTemp)
                {
                    currentMax = distanceTemp;
                    currentIndex = orginalIndex;
                }
                orginalIndex++;
            }
            result = _delphiExcelColors[currentIndex];
            // The shared dictionary is written under a lock; concurrent first lookups of one
            // value store the same answer.
            lock (_cachFlyWeight)
            {
                _cachFlyWeight[bgrColor] = result;
            }
            return result;
        }
   }
}
