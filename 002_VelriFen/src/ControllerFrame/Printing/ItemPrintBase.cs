/*
 * Printable items each hold a position and draw themselves onto a Graphics. The base Print throws,
 * so only subclasses such as StringPrint can actually be printed; StringPrint draws its text with
 * the given font and brush at pos.
 */
using System;
using System.Drawing;

namespace VelriFen.ControllerFrame.Printing
{
    public class ItemPrintBase
    {
        public System.Drawing.PointF pos;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Print(Graphics g)
        {
            throw new Exception("派生类需要实现基类方法");
        }
    }

    public class StringPrint : ItemPrintBase
    {
        public string str;
        public Font font;
        public Brush br;
        /// <summary>
        /// This constructor leaves str, font and br null; they must be set before Print is called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StringPrint()
        {
            
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StringPrint( Font ft, Brush br,PointF pos,string str)
        {
            this.font   = ft;
            this.br = br;
            this.pos  = pos;

            this.str = str;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Print(Graphics g)
        {
            // GenericTypographic drops the extra padding that DrawString adds by default, so the
            // text starts right at pos.
            g.DrawString(str, font, br, pos, StringFormat.GenericTypographic);
            return ;
        }
    }
}
