using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.WorkEnvironment;

namespace VelriFen.ControllerFrame.WorkFlowNew
{
    public class CWorkFlowEnv : CWorkFlow
    {
        /// <summary>
        /// The application's one environment (CWorkEnvRef.env), also seen by GeneralProcessFlowEnv.
        /// </summary>
        protected readonly static CWorkEnvironment env;

        /// <summary>
        /// Built once per process, before the class is first used.
        /// </summary>
        static CWorkFlowEnv()
        {
            env = CWorkEnvRef.env;
        }
    }
}
