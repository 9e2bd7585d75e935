/*
 * A validator keeps its control and its values in RefHashTable and may own named child validators.
 * ParaIn and Validate recurse into the children, while LimitCtrl acts only on this validator's own
 * control. When no value is passed in, ParaIn must run before Validate, because Validate falls
 * back to the captured value. Only numbers are range-checked. The result is the AND of this
 * validator and all of its children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelriFen.ControllerFrame.UIValidate
{
    /// <summary>
    /// 一个控件的验证器，可按名字含子验证器。RefHashTable存放验证用的对象：
    /// "this.ctrl"为控件，"value"为ParaIn取入的值，"instanceRange.Min/Max"为允许的范围
    /// </summary>
    public class Validaters : ValidateProcessorBase
    {
        public Hashtable RefHashTable = new Hashtable();
        /// <summary>
        /// Children may be keyed by any object; setting the indexer with an existing key replaces
        /// that child.
        /// </summary>
        protected Dictionary<object, Validaters> subs = new Dictionary<object, Validaters>();

        /// <summary>
        /// 按名字取子验证器，没有时为null
        /// </summary>
        public Validaters this[object key]
        {
            get
            {
                Validaters v;
                // A missing key gives null instead of throwing, unlike Dictionary's own indexer.
                return subs.TryGetValue(key, out v) ? v : null;
            }
            set { subs[key] = value; }
        }

        protected Control Ctrl
        {
            // This is null when nothing, or something that is not a Control, is stored under
            // this.ctrl; ParaIn then stores nothing and LimitCtrl changes nothing.
            get { return RefHashTable["this.ctrl"] as Control; }
        }

        /// <summary>
        /// 取入控件现在的值
        /// </summary>
        public virtual void ParaIn()
        {
            Control c = Ctrl;
            // Numeric controls are stored as double so Validate can compare them with the range. A
            // ComboBox stores its SelectedIndex, which is -1 with no selection, and a RadioButton
            // stores 1 or 0. Any other control stores its Text, which is never range-checked.
            if (c is NumericUpDown) RefHashTable["value"] = (double)((NumericUpDown)c).Value;
            else if (c is ScrollBar) RefHashTable["value"] = (double)((ScrollBar)c).Value;
            else if (c is TrackBar) RefHashTable["value"] = (double)((TrackBar)c).Value;
            else if (c is ComboBox) RefHashTable["value"] = (double)((ComboBox)c).SelectedIndex;
            else if (c is RadioButton) RefHashTable["value"] = ((RadioButton)c).Checked ? 1.0 : 0.0;
            else if (c != null) RefHashTable["value"] = c.Text;
            foreach (Validaters v in subs.Values)
            {
                v.ParaIn();
            }
        }

        /// <summary>
        /// 值（paras的"value"，没有时为ParaIn取入的）须在范围内，子验证器也都须通过；不通过时除非silent都提示
        /// </summary>
        public override bool Validate(Hashtable paras, bool silent = false)
        {
            // A value in paras overrides the captured one; a null paras is replaced by an empty
            // table before the lookup.
            object value = GetPara("value", paras ?? new Hashtable()) ?? RefHashTable["value"];
            bool bOk = true;
            // Strings, missing values and validators without instanceRange.Min skip the check and
            // count as passing.
            if (value != null && !(value is string) && RefHashTable.ContainsKey("instanceRange.Min"))
            {
                double v = Convert.ToDouble(value);
                // Both bounds are inclusive: with Min 0 and Max 100, the value 100 passes and
                // 100.5 fails.
                bOk = v >= Convert.ToDouble(RefHashTable["instanceRange.Min"]) && v <= Convert.ToDouble(RefHashTable["instanceRange.Max"]);
                if (!bOk && !silent)
                {
                    // Example message: "150: 0 ~ 100".
                    FormMsgBox.ShowError(string.Format("{0}: {1} ~ {2}", value, RefHashTable["instanceRange.Min"], RefHashTable["instanceRange.Max"]));
                }
            }
            foreach (Validaters sub in subs.Values)
            {
                // &= does not short-circuit, so every child is validated, and shows its own
                // message, even after a failure.
                bOk &= sub.Validate(paras, silent);
            }
            return bOk;
        }

        /// <summary>
        /// 控件的值限定在范围内；数值框保留范围的小数
        /// </summary>
        protected void LimitCtrl(double min, double max)
        {
            // Control types other than these three are left unchanged.
            Control c = Ctrl;
            if (c is NumericUpDown)
            {
                ((NumericUpDown)c).Minimum = (decimal)min;
                ((NumericUpDown)c).Maximum = (decimal)max;
            }
            else if (c is ScrollBar)
            {
                ((ScrollBar)c).Minimum = (int)min;
                ((ScrollBar)c).Maximum = (int)max;
            }
            else if (c is TrackBar)
            {
                ((TrackBar)c).Minimum = (int)min;
                ((TrackBar)c).Maximum = (int)max;
            }
        }

        protected double Limit(string key, double def)
        {
            // Example: with no instanceRange.Max key, Limit("instanceRange.Max", 100) returns 100;
            // a stored "50" converts to 50.
            return RefHashTable.ContainsKey(key) ? Convert.ToDouble(RefHashTable[key]) : def;
        }
    }
}
