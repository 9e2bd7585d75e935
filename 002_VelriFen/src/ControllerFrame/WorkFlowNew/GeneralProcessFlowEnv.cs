/*
 * Async-callback work flow with a static env read from CWorkEnvRef.env once, when the class is
 * first used. A later reassignment of CWorkEnvRef.env is not seen here.
 */
using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.WorkEnvironment;

namespace VelriFen.ControllerFrame.WorkFlowNew
{
    public class GeneralProcessFlowEnv : GeneralProcessFlowAsynCallback
    {
        /// <summary>
        /// The application's one environment (CWorkEnvRef.env), shared with CWorkFlowEnv.
        /// </summary>
        protected readonly static CWorkEnvironment env;

        static GeneralProcessFlowEnv()
        {
            env = CWorkEnvRef.env;
        }
    }
}
