using VelriFen.LittleDB;
using VelriFen.WorkFlow;


namespace VelriFen.ControllerFrame.Controllers {
  public class UpdateDicConBase : ControllerBase {
    public override void MsgHandlerBody(CMsg msg) {
      // Reacts only to TransData or Control messages from its own ParentFlow. Dictionaries are
      // updated before view, so view reads the new values.
      if (msg.sender == ParentFlow && (msg.type == "TransData" || msg.type == "Control")) {
        if (msg.addiInfomation["data"] != "" || msg.addiInfomation["SubType"] != "") {
          UpdateCtrlDics();
          view();
        }
      }
    }

    protected virtual void UpdateCtrlDics() {
    }
  }

}
