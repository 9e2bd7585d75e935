/*
 * Defines a text message whose sender can block until Handling is called, plus the fixed text of
 * the state-change message.
 */
using System.Threading;

namespace VelriFen.WorkFlow
{
    public static class ConstParameters
    {
        /// <summary>
        /// 状态切换消息
        /// </summary>
        public const string STATE_CHANGE = "STATE_CHANGE";
    }

    /// <summary>
    /// 文本消息，文本存于MsgTypeStr。发送者可以用Wait等待它被处理(Handling)完。
    /// </summary>
    public class TextMsg : CMsg
    {
        /// <summary>
        /// Starts unsignalled and stays set once signalled. A Wait that comes after Handling
        /// returns at once, and all waiters are released together.
        /// </summary>
        private readonly ManualResetEvent handledEvent = new ManualResetEvent(false);

        public TextMsg(string text)
        {
            this.msgTypeStr = text;
        }

        public override void Handling()
        {
            // Calling Handling again changes nothing, because the event is already set.
            handledEvent.Set();
        }

        /// <summary>
        /// 阻塞到消息被处理完，消息须已交给运行中的工作流
        /// </summary>
        public void Wait()
        {
            // Waits with no timeout, so it blocks for good if Handling is never called.
            handledEvent.WaitOne();
        }
    }

    /// <summary>
    /// 界面消息管道（CWorkEnvironment.UIMsgInPipe）
    /// </summary>
    public class MsgDispatcher
    {
    }
}
