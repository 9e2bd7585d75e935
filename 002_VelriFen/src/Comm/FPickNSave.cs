/*
 * Wraps the save or open file dialog as a component. The properties are copied into a fresh dialog
 * on each call, and Path works as both the starting path and the result. Path is only replaced
 * when the user confirms with OK.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace VelriFen.Comm
{
    /// <summary>
    /// 选择保存（Forexport）或打开的文件路径
    /// </summary>
    public class FPickNSave : Component
    {
        public bool Forexport { get; set; }
        public string DefaultExt { get; set; }
        public string Filter { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// 起始路径；确定后为所选路径
        /// </summary>
        public string Path { get; set; }

        public DialogResult ShowDialog()
        {
            // Forexport chooses Save over Open; the using block disposes the dialog after each
            // call.
            using (FileDialog dlg = Forexport ? (FileDialog)new SaveFileDialog() : new OpenFileDialog())
            {
                dlg.DefaultExt = DefaultExt;
                dlg.Filter = Filter;
                dlg.Title = Title;
                dlg.FileName = Path;
                DialogResult dr = dlg.ShowDialog();
                // On cancel, Path keeps its starting value.
                if (dr == DialogResult.OK)
                    Path = dlg.FileName;
                return dr;
            }
        }
    }
}
