/*
 * Refreshes control dictionaries and redraws on TransData or Control messages sent by its own
 * parent flow.
 */
using VelriFen.LittleDB;
using VelriFen.WorkFlow;


namespace VelriFen.ControllerFrame.Controllers {
  public class UpdateDicConBase : ControllerBase {
    public override void MsgHandlerBody(CMsg msg) {
      if (msg.sender == ParentFlow && ("TransData".Equals(msg.type) || "Control".Equals(msg.type))) {
        // Absent entries give null, which is not "", so only two empty strings skip the refresh.
        if ((msg.addiInfomation["data"] as string) != "" || (msg.addiInfomation["SubType"] as string) != "") {
          UpdateCtrlDics();
          view();
        }
      }
    }

    protected virtual void UpdateCtrlDics() {
    }
  }

}
