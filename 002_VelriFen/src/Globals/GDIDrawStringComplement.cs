/*
 * Text drawing and measuring helpers over a GDI+ Graphics, used to lay out lines of mixed fonts.
 * The DrawWordLine overloads draw each piece and advance a shared x position by its measured
 * width, adjusted per case, while IncreY moves down one line. Callers carry the curX and curY pair
 * from call to call.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using System.Drawing.Text;
using System.Drawing.Imaging;


namespace VelriFen.Globals
{
    public class GDIDrawStringComplement
    {
        public static float DrawString(Graphics g, PointF pointF, string s, Font font, Brush brush)
        {
            g.DrawString(s, font, brush, pointF);
            // The width is measured from the origin with GenericDefault, so it does not depend on
            // pointF.
            return g.MeasureString(s, font, new PointF(0, 0), StringFormat.GenericDefault).Width;
        }

        /// <summary>
        /// Breaks s into rows whose measured width is at most rowLen; a row holds at least one char.
        /// </summary>
        public static List<string> Split2RowByRowLen(Graphics g,string s, Font font, float rowLen)
        {
            List<string> rows = new List<string>();
            string row = "";
            foreach (char ch in s)
            {
                // Example with equal-width chars: if "ab" fits rowLen and "abc" does not, "abcd"
                // becomes "ab" and "cd". An empty s gives no rows.
                if (row.Length > 0 && GetSizeStr(g, row + ch, font).Width > rowLen)
                {
                    rows.Add(row);
                    row = "";
                }
                row += ch;
            }
            if (row.Length > 0)
                rows.Add(row);
            return rows;
        }

        public static SizeF GetSizeStr(Graphics g, string s, Font font)
        {
            return g.MeasureString(s, font);
        }

        public static SizeF GetSize(Graphics g, float ascciLen, Font font)
        {
            // The count is truncated, so 3.7 measures "ggg".
            return g.MeasureString(new String('g', (int)ascciLen), font);
                
        }

        public static float w = 0.18f, h = 0.446f;
        /// <summary>
        /// Each piece starts at its own x taken from xRelate, which needs at least as many entries
        /// as strs, and all pieces share curY.
        /// </summary>
        public static void DrawWordLine(Graphics g, string[] strs,Font[] fts,float[] xRelate,
            ref float curX, ref float curY)
        {
            for (int i = 0; i < strs.Length;i++ ) 
            {
                curX = xRelate[i];
                DrawWordLine(g, strs[i], fts[i],ref curX,ref curY);
            }
        }
        
        public static void IncreY(ref float cur, float fontsize, int times,Graphics g)
        {
            // The step is fontsize plus 2 plus h*10, so with fontsize 12 cur grows by 18.46.
            cur += fontsize + (  times == 1? 1:1) * 2;
            cur += h * 10;
        }

        public static void DrawWordLine(Graphics g, string[] strs, Font[] fts, ref float curX, ref float curY)
        {
            for (int i = 0; i < strs.Length; i++)
            {
                DrawWordLine(g, strs[i], fts[i], ref curX ,ref curY);
            }
        }

        public static void DrawWordLine(Graphics g, string str, Font ft, 
            ref float curX ,ref float curY)
        {
            g.SetClip(new Rectangle(0, 0, (int)g.VisibleClipBounds.Width, (int)g.VisibleClipBounds.Height));

            g.RenderingOrigin = new Point((int)curX, (int)curY);
            
            g.DrawString(str, ft, Brushes.Black, (int)curX, (int)curY);
            // Branches are tried in order. A padded string (leading or trailing blanks) takes the
            // first or third rule, and a lone "0" is caught before the height rule. For a padded
            // 10-point string under 30 high, the gap added is 10*0.18*8+2 = 16.4.
            if (!str.Equals(str.Trim()) && GetSizeStr(g, str, ft).Height < 30)
            {
                curX += (GetSizeStr(g, str, ft).Width + ft.Size * w * 8 + 2);
            }
            else if (str.Length == 1 && str.Equals("0"))
            {
                curX += GetSizeStr(g, "查uiop4", ft).Width * 0.85f; //（4.8）
            }
            else if (!str.Equals(str.Trim()) && GetSizeStr(g, str, ft).Height >= 30)
            {
                curX += GetSizeStr(g, str, ft).Width;
            }
            else if (GetSizeStr(g, str, ft).Height >= 24)
            {//后面大部分空白部分未能算进去 和 参照 s中的一个空格符对应的长度过长造成 
                // Unpadded text 24 or more high advances by 0.85 of its width with a "g" appended.
                curX += GetSizeStr(g, str + "g", ft).Width < 0.85f ? GetSizeStr(g, str + "g", ft).Width : GetSizeStr(g, str + "g", ft).Width * 0.85f;// 左侧一定有空白所以
            }
            else
            {
                curX += GetSizeStr(g, str + "A", ft).Width; 
            }
        }
    }
}
