/*
 * Maps packed grid colour values to ColorEx values through a fixed hand-written table rather than
 * a distance search. Keys are packed values, while the stored values are built from (r, g, b)
 * channels, and several keys share one instance. A lookup first tries the value as given. For the
 * AutoCalc colour it then tries 65280, and any other miss returns a new (0,255,0). Instance()
 * never returns this class, because FindSimilarColor's private field is set only to a
 * FindSimilarColorByDelphi.
 */
using System.Collections.Generic;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.BLL
{
   public class FindSimilarColorByExcleColor:FindSimilarColor
    {
       	/// <summary>
       	/// Shared by every instance; once built it is only read through TryGetValue.
       	/// </summary>
       	private static  Dictionary<int, ColorEx> GridToExcelMap;


        public override ColorEx GetColorExByGbrColor(int gridColor)
        {
            if (FindSimilarColorByExcleColor.GridToExcelMap == null)
            {
                CreateGridToExcelMap();
            }
            ColorEx tempColorEx = null;
            if(GridToExcelMap.TryGetValue(gridColor, out tempColorEx))
            {
                return tempColorEx;
            }
            // The value equal to the integer form of SystemOptionConst.Color_AutoCalc becomes
            // 65280, whose entry is (0,255,0); any other miss reaches the second lookup with the
            // same key and misses again.
            if(gridColor==SystemOptionConst.TColorToInt(SystemOptionConst.Color_AutoCalc))
            {
                gridColor = 65280;
            }
            if (GridToExcelMap.TryGetValue(gridColor, out tempColorEx))
            {
                return tempColorEx;
            }
            //否则返回绿色
            
            return new ColorEx(0,255,0);
            
        }

        static FindSimilarColorByExcleColor()
        {
            CreateGridToExcelMap();
            
        }
        private static void CreateGridToExcelMap()
        {
            // The early return stops a second call from rebuilding the table; Add throws
            // ArgumentException on a repeated key, so every key below must appear only once.
            if (FindSimilarColorByExcleColor.GridToExcelMap != null)
            {
                return;
            }
            FindSimilarColorByExcleColor.GridToExcelMap = new Dictionary<int, ColorEx>();
            ColorEx COLOR_GREEN = new ColorEx(0, 128, 0);
            //颜色值对应16进制如下：BLack 00000000   Red 000000ff Green 0000ff00  blue 00ff0000; cyan  00ffff00  T_AZURE 00ffe0d1  R_SILVER 00c0c0c0  C_GRAY 00808080
            GridToExcelMap.Add(0, new ColorEx(0, 0, 0));
            // Negative keys serve only as dictionary keys; passing them to ColorEx(int) would
            // throw, because that constructor rejects values below 0.
            GridToExcelMap.Add(-16777208, new ColorEx(0, 0, 0));


            GridToExcelMap.Add(128, new ColorEx(0, 0, 128));
            GridToExcelMap.Add(85, new ColorEx(0, 0, 128));

            // A value's own packed form need not equal its key: key 255 maps to ColorEx(0,0,255),
            // whose Bgr is 255 << 16 = 16711680, while key 16711680 maps to ColorEx(255,0,0),
            // whose Bgr is 255.
            GridToExcelMap.Add(255, new ColorEx(0, 0, 255));



            GridToExcelMap.Add(11184725, new ColorEx(0, 51, 0));
            GridToExcelMap.Add(21845, new ColorEx(0, 51, 0));
            GridToExcelMap.Add(21760, new ColorEx(0, 51, 102));

            GridToExcelMap.Add(26352, new ColorEx(0, 102, 204));

            COLOR_GREEN = new ColorEx(0, 128, 0);
            // 21930, 32768 and 43622 share this one (0,128,0) instance, so their results are the
            // same object, not merely Equals.
            GridToExcelMap.Add(21930, COLOR_GREEN);
            GridToExcelMap.Add(32768, COLOR_GREEN);
            GridToExcelMap.Add(43622, COLOR_GREEN);
            // colorTemp is reassigned for each shared group; keys added before a reassignment keep
            // the instance they were given.
            ColorEx colorTemp = new ColorEx(0, 128, 128);
            GridToExcelMap.Add(43775, colorTemp);
            GridToExcelMap.Add(32896, colorTemp);
            GridToExcelMap.Add(5622869, colorTemp);

            GridToExcelMap.Add(57514, new ColorEx(0, 204, 255));

            colorTemp = new ColorEx(0, 255, 0);
            GridToExcelMap.Add(6749952, colorTemp);
            GridToExcelMap.Add(65280, colorTemp);

            GridToExcelMap.Add(65535, new ColorEx(0, 255, 255));
            GridToExcelMap.Add(5592320, new ColorEx(51, 51, 0));
            GridToExcelMap.Add(3355443, new ColorEx(51, 51, 51));
            GridToExcelMap.Add(5596842, new ColorEx(51, 51, 153));
            GridToExcelMap.Add(5596912, new ColorEx(51, 102, 255));


            colorTemp = new ColorEx(51, 153, 102);
            GridToExcelMap.Add(6750122, colorTemp);
            GridToExcelMap.Add(5614250, colorTemp);
            GridToExcelMap.Add(6728192, colorTemp);


            GridToExcelMap.Add(65433, new ColorEx(51, 204, 204));
            GridToExcelMap.Add(5570730, new ColorEx(102, 0, 102));
            GridToExcelMap.Add(5570645, new ColorEx(102, 0, 102));
            GridToExcelMap.Add(6710886, new ColorEx(102, 102, 153));

            colorTemp = new ColorEx(128, 0, 0);
            GridToExcelMap.Add(8388608, colorTemp);
            GridToExcelMap.Add(11141205, colorTemp);

            GridToExcelMap.Add(11141375, new ColorEx(128, 0, 128));
            GridToExcelMap.Add(8388736, new ColorEx(128, 0, 128));

            GridToExcelMap.Add(8421376, new ColorEx(128, 128, 0));
            GridToExcelMap.Add(8421504, new ColorEx(128, 128, 128));
            GridToExcelMap.Add(-16777201, new ColorEx(128, 128, 128));

            GridToExcelMap.Add(11162880, new ColorEx(150, 150, 150));
            GridToExcelMap.Add(5570560, new ColorEx(153, 51, 0));
            GridToExcelMap.Add(11162965, new ColorEx(153, 51, 0));
            GridToExcelMap.Add(11163050, new ColorEx(153, 51, 102));
            GridToExcelMap.Add(10092373, new ColorEx(153, 204, 0));
            GridToExcelMap.Add(13434709, new ColorEx(153, 204, 0));
            GridToExcelMap.Add(11206400, new ColorEx(153, 204, 0));

            GridToExcelMap.Add(11206655, new ColorEx(153, 204, 255));

            GridToExcelMap.Add(12632256, new ColorEx(192, 192, 192));
            GridToExcelMap.Add(13391359, new ColorEx(204, 153, 255));
            GridToExcelMap.Add(11184895, new ColorEx(204, 204, 255));

            GridToExcelMap.Add(11206570, new ColorEx(204, 255, 204));
            GridToExcelMap.Add(14737632, new ColorEx(204, 255, 255));

            GridToExcelMap.Add(16711765, new ColorEx(255, 0, 0));
            GridToExcelMap.Add(16711680, new ColorEx(255, 0, 0));
            GridToExcelMap.Add(16711935, new ColorEx(255, 0, 255));
            GridToExcelMap.Add(16733610, new ColorEx(255, 102, 0));
            GridToExcelMap.Add(16737792, new ColorEx(255, 102, 0));
            GridToExcelMap.Add(16733525, new ColorEx(255, 128, 128));

            GridToExcelMap.Add(16755285, new ColorEx(255, 153, 0));
            GridToExcelMap.Add(16755370, new ColorEx(255, 153, 204));
            GridToExcelMap.Add(16755455, new ColorEx(255, 153, 204));
            colorTemp = new ColorEx(255, 204, 0);
            GridToExcelMap.Add(16763904, colorTemp);


            GridToExcelMap.Add(16777045, new ColorEx(255, 204, 153));

            colorTemp = new ColorEx(255, 255, 0);
            GridToExcelMap.Add(16776960, colorTemp);


            GridToExcelMap.Add(16777130, new ColorEx(255, 255, 153));
            GridToExcelMap.Add(-16777211, new ColorEx(255, 255, 255));
            GridToExcelMap.Add(16777215, new ColorEx(255, 255, 255));
        }

    }
}
