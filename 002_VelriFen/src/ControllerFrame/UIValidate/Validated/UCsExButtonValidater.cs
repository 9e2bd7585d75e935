/*
 * Extends the base validator with one public flag and adds no behaviour of its own.
 */
namespace VelriFen.ControllerFrame.UIValidate.Validated
{
    /// <summary>
    /// 单选按钮的验证器；afterRadioCkChanged表示按钮已改过选中状态
    /// </summary>
    public class UCsExButtonValidater : Validaters
    {
        public bool afterRadioCkChanged;
    }
}
