/*
 * Exercises the workflow engine: a CWorkFlow queues instructions, and a worker thread calls each
 * instruction's Handling, taking priority instructions ahead of normal ones and honouring suspend,
 * resume, clear and stop. Test subclasses record what happened: RecMsg writes handled names into a
 * shared static list, BatchFlow records how many messages each pass held, and HoldFlow gates
 * dispatch. Further tests cover the async flow's post-processor callback, the dynamic manager's
 * numbering and lookup, and the WFChangeMan state machine's change notifications. Waits poll with
 * a five-second cap, so a hung worker fails the test instead of blocking it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VelriFen.WFTransitionFrm;
using VelriFen.WorkFlow;
using Xunit;

namespace CommManager.Tests
{
    public class WorkFlowTests
    {
        // An instruction that records its name and the thread it was handled on.
        class RecMsg : CMsg
        {
            /// <summary>
            /// Static and shared by every RecMsg, so each test clears it first; all access locks on
            /// the list itself because the worker thread appends to it concurrently.
            /// </summary>
            public static readonly List<string> Done = new List<string>();
            public int ThreadId;
            public RecMsg(string name) { MsgTypeStr = name; }
            public override void Handling()
            {
                // Captured so a test can prove that handling ran off the test thread.
                ThreadId = Thread.CurrentThread.ManagedThreadId;
                lock (Done) Done.Add(MsgTypeStr);
            }
        }

        /// <summary>
        /// Counts messages within one pass of the queue and records that count when the pass ends;
        /// with EachProcessCount 2 and five queued messages, the passes give 2, 2, 1.
        /// </summary>
        class BatchFlow : GeneralProcessFlow
        {
            public readonly List<int> Batches = new List<int>();
            int inBatch;
            protected override void ProcessEachMsg(IMsg msg) { inBatch++; }
            protected override void AfterProcessMsgQueue()
            {
                // Empty passes are skipped, so idle wake-ups add nothing and the test can wait for
                // exactly three entries.
                if (inBatch > 0) lock (Batches) Batches.Add(inBatch);
                inBatch = 0;
            }
        }

        // A workflow that holds back every message while Hold is set.
        class HoldFlow : CWorkFlow
        {
            public volatile bool Hold;
            public override bool CanAnalyzeInstruction(IMsg instruction) { return !Hold; }
            /// <summary>
            /// Reads the base's ins queue, so a held message that stays queued exactly once shows
            /// as 1.
            /// </summary>
            public int Blocked { get { return ins.Count; } }
            /// <summary>
            /// Exposes the base loop so a test can run it on its own thread without calling Start.
            /// </summary>
            public void Route() { threadRoute(); }
        }

        static void WaitFor(Func<bool> cond)
        {
            // SpinUntil returns false after 5000 ms, which turns a stalled worker into an
            // assertion failure.
            Assert.True(SpinWait.SpinUntil(cond, 5000));
        }

        static int DoneCount()
        {
            lock (RecMsg.Done) return RecMsg.Done.Count;
        }

        [Fact]
        public void WorkerHandlesQueuedMessagesInOrderPriorityFirstAndSuspends()
        {
            lock (RecMsg.Done) RecMsg.Done.Clear();
            var wf = new CWorkFlow();
            var a = new RecMsg("a");
            wf.ExeInstruction(a);
            wf.ExeInstruction(new RecMsg("b"));
            // Queued last but handled first: the expected order p, a, b proves that priority goes
            // ahead of FIFO.
            wf.ExeInstructionPrior(new RecMsg("p"));
            // All three are still queued because the worker has not been started yet.
            Assert.Equal(3, wf.MsgCount);
            wf.Start();
            WaitFor(() => DoneCount() == 3);
            Assert.Equal(new[] { "p", "a", "b" }, RecMsg.Done);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, a.ThreadId);

            wf.Suspend();
            Assert.Equal(EWorkFlowState.SUSPENDED, wf.WorkFlowState);
            // The sleep lets the worker reach its suspended state before "c" is queued, so a
            // MsgCount of 1 shows the message was not consumed.
            Thread.Sleep(100);
            wf.ExeInstruction(new RecMsg("c"));
            Thread.Sleep(100);
            Assert.Equal(1, wf.MsgCount);
            wf.Resume();
            WaitFor(() => DoneCount() == 4);

            wf.Suspend();
            Thread.Sleep(100);
            wf.ExeInstruction(new RecMsg("d"));
            // Drops "d" unhandled, which is why DoneCount stays at 4 after Dispose.
            wf.ClearRestInstruction();
            Assert.Equal(0, wf.MsgCount);
            wf.Dispose();
            Assert.Equal(EWorkFlowState.STOPED, wf.WorkFlowState);
            Assert.Equal(4, DoneCount());
        }

        [Fact]
        public void HeldMessageStaysQueuedOnceAndRunsWhenReleased()
        {
            lock (RecMsg.Done) RecMsg.Done.Clear();
            var wf = new HoldFlow { Hold = true };
            wf.ExeInstruction(new RecMsg("a"));
            wf.Start();
            Thread.Sleep(100);
            // Checks both values at once: nothing has been handled, and the message is counted
            // once in the queue rather than re-added on each retry.
            Assert.Equal((0, 1), (DoneCount(), wf.Blocked));
            wf.Hold = false;
            WaitFor(() => DoneCount() == 1);
            wf.Stop();

            // the plain loop keeps a held message as well
            wf.Hold = true;
            wf.ExeInstruction(new RecMsg("b"));
            var t = new Thread(wf.Route) { IsBackground = true };
            t.Start();
            Thread.Sleep(50);
            wf.Hold = false;
            WaitFor(() => DoneCount() == 2);
            // The loop is expected to exit on STOPPING, which lets Join return.
            wf.WorkFlowState = EWorkFlowState.STOPPING;
            t.Join();
        }

        [Fact]
        public void StopOfAStoppedFlowReturns()
        {
            var wf = new CWorkFlow();
            // Stop on a never-started flow must return and leave it STOPED; the repeated Stop
            // calls below must also return.
            wf.Stop();
            Assert.Equal(EWorkFlowState.STOPED, wf.WorkFlowState);
            wf.Start();
            wf.Stop();
            wf.Stop();
            Assert.Equal(EWorkFlowState.STOPED, wf.WorkFlowState);
        }

        [Fact]
        public void BatchFlowCallsItsHookAfterEachBatchAndEndsOnStop()
        {
            var wf = new BatchFlow { EachProcessCount = 2 };
            for (int i = 0; i < 5; i++) wf.ExeInstruction(new CMsg());
            wf.Start();
            WaitFor(() => { lock (wf.Batches) return wf.Batches.Count == 3; });
            Assert.Equal(new[] { 2, 2, 1 }, wf.Batches);
            wf.Stop();
            Assert.Equal(EWorkFlowState.STOPED, wf.WorkFlowState);
        }

        [Fact]
        public void AsynFlowRunsThePostProcessorWithItsParameters()
        {
            var wf = new GeneralProcessFlowAsynCallback();
            object gotPara = null, gotRet = null;
            var done = new ManualResetEvent(false);
            wf.Start();
            // The event is set inside the callback, so the wait ends only after both values are
            // stored.
            wf.ExeInstruction(new CMsg { Para = "para", RetPara = 7, PostProcessor = (p, r) => { gotPara = p; gotRet = r; done.Set(); } });
            Assert.True(done.WaitOne(5000));
            Assert.Equal("para", gotPara);
            Assert.Equal(7, gotRet);
            wf.Stop();
        }

        [Fact]
        public void ManagerCreatesFindsRemovesAndStopsFlows()
        {
            var man = new CDynamicWorkFlowManager();
            IWorkFlow batch = man.CreateWorkFlow(EWorkFlowType.GeneralProcess);
            IWorkFlow plain = man.CreateWorkFlow(EWorkFlowType.Common);
            Assert.IsType<GeneralProcessFlow>(batch);
            // Numbers start at 1 and grow in creation order.
            Assert.Equal(1, batch.WorkFlowNo);
            Assert.Equal(2, plain.WorkFlowNo);
            Assert.Same(man, plain.WFManager);
            Assert.Same(plain, man.GetWorkFlow((ushort)2));
            Assert.Same(batch, man.GetWorkFlow(EWorkFlowType.GeneralProcess));
            Assert.Equal(2, man.GetAllWorkFlow().Length);
            batch.Start();
            plain.Start();

            man.RemoveWorkFlow(1);
            Assert.False(man.ExistWorkFlow(1));
            // Removing a flow also stops it.
            Assert.Equal(EWorkFlowState.STOPED, ((CWorkFlow)batch).WorkFlowState);
            Assert.Null(man.GetWorkFlow((ushort)99));
            // Removing an unknown number does nothing and does not throw.
            man.RemoveWorkFlow(99);
            // The freed number 1 is handed out again.
            Assert.Equal(1, man.CreateWorkFlow(EWorkFlowType.Common).WorkFlowNo);

            man.Stop();
            Assert.Equal(EWorkFlowState.STOPED, ((CWorkFlow)plain).WorkFlowState);
        }

        [Fact]
        public void StateMachineNotifiesOnceOnAChangeAndNotOnARepeatedState()
        {
            var sm = new WFChangeMan<string, string>();
            int changed = 0, entered = 0;
            sm.AddWFNode("Idle", new List<string> { "go", "stay" }, new List<string> { "Run", "Idle" });
            sm.AddWFNode("Run", new List<string> { "stop" }, new List<string> { "Idle" }, m => entered++);
            sm.IntialState = "Idle";
            sm.OnStateChanged += m => changed++;
            sm.Start();

            sm.OccurEvent("go");
            Assert.Equal("Run", sm.CurState);
            Assert.Equal("Idle", sm.PreState);
            Assert.Equal(1, changed);
            Assert.Equal(1, entered);

            // Run's "stop" leads back to Idle, so changed becomes 2.
            sm.OccurEvent("stop", true);
            Assert.Equal(2, changed);
            // "stay" maps Idle to Idle, so no change is raised and the count remains 2.
            sm.OccurEvent("stay", true);
            Assert.Equal(2, changed);
            // Idle has no "stop" event, so the lookup throws.
            Assert.Throws<KeyNotFoundException>(() => sm.OccurEvent("stop", true));
            sm.Stop();
        }
    }
}
