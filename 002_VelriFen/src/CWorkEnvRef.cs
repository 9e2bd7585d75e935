/*
 * Holds one CWorkEnvironment, built by the static constructor before the class is first used, and
 * shares it with every caller through a read-only static field.
 */
using System.Windows.Forms;

namespace VelriFen
{
    namespace ControllerFrame
    {
        namespace WorkEnvironment
        {
            /// <summary>
            /// 一处定义，四处引用
            /// </summary>
            public class CWorkEnvRef
            {
                public readonly static CWorkEnvironment env;

                static CWorkEnvRef()
                {
                    env = new CWorkEnvironment();
                }
            }
        }
    }
}
