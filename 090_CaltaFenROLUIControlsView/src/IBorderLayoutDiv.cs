 

/*
 * Contract for a region that a border layout sizes and places: its slot, pixel box, hidden flag
 * and a recursive LayOut call.
 */
namespace CaltaFen.ROL.UI.Controls.View
{
   public interface IBorderLayoutDiv
    {
        /// <summary>
        /// 绘制前赋值，客户端会修改
        /// </summary>
       bool IsLayout { get;}
       int Height { get; set; }
       int LayoutTop { get; set; }
       int LayoutLeft { get; set; }
       bool IsHidden { get; set; }
       int Width { get; set; }
       BorderLayoutDiv.BorderTypeEnum BorderType { get; set; }

        void LayOut(bool islayout);
    }
}
