/*
 * Declares an empty internal class with no members.
 */
using VelriFen.ControllerFrame.MemBaseEx;
using System.Windows.Forms;
namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    class Class1
    {
    }
}
