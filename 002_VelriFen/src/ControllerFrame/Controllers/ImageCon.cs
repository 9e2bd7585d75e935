/*
 * Shows in a PictureBox the image file chosen by the current memory values. On each memory change,
 * the view format yields a file name, which is resolved against the program's base directory.
 */
using VelriFen.ControllerFrame.WorkEnvironment;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Xml;

namespace VelriFen.ControllerFrame.Controllers
{
    public class ImageCon : MemChangedCon
    {
        /// <summary>
        /// 图片框显示内存值所选的图片：定义中的$(viewf|选择式|图片0|图片1|..)，
        /// 图片文件的路径相对于程序目录
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
        }

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            PictureBox pic = ctrl as PictureBox;
            if (pic == null)
            {
                return;
            }
            // 算不出时沿用上次的图片；文件不在时不显示图片
            string file = uiElePsr.ParseCurViewFmt(ctrlDic, mems);
            string path = string.IsNullOrEmpty(file) ? null : System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, file);
            System.Drawing.Image old = pic.Image;
            // The bytes are read into memory before decoding, so the image does not keep the file
            // open. An empty name or a missing file clears the picture.
            pic.Image = path != null && System.IO.File.Exists(path) ? System.Drawing.Image.FromStream(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(path))) : null;
            // The previous image is disposed only after the new one has been assigned.
            if (old != null)
            {
                old.Dispose();
            }
        }
    }
}
