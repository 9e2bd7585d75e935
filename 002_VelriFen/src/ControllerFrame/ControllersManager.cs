/*
 * Keeps the registered controllers and, for each control, the controllers it is bound to. Every
 * read and write of both collections takes the lock on cons, so binding and lookups can happen
 * from different threads. Lookups return new lists, so callers can iterate while bindings change.
 * The indexer returns the first controller with a matching ID, so a duplicate ID added later is
 * never found. Bind ignores a controller already bound to the same control, and Unbind removes all
 * of a control's bindings at once.
 */
using System.Collections.Generic;

namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// 控制器集合：按ID登记的控制器，以及每个控件绑定到的控制器
    /// </summary>
    public class ControllersManager
    {
        protected List<ControllerBase> cons = new List<ControllerBase>();
        protected Dictionary<object, List<ControllerBase>> ctrlCons = new Dictionary<object, List<ControllerBase>>();

        public void Add(ControllerBase c)
        {
            lock (cons)
            {
                cons.Add(c);
            }
        }

        /// <summary>
        /// 按ID找控制器，没有时为null
        /// </summary>
        public ControllerBase this[string id]
        {
            get
            {
                lock (cons)
                {
                    // With duplicate IDs, the earliest added controller wins; an unknown ID gives
                    // null.
                    return cons.Find(c => c.ID == id);
                }
            }
        }

        /// <summary>
        /// bAll为true时是全部控制器，否则只是绑定了控件的控制器
        /// </summary>
        public List<ControllerBase> Controllers(bool bAll)
        {
            lock (cons)
            {
                // With bAll false, each controller is checked against every binding list, so the
                // cost grows with controllers times controls.
                return bAll ? new List<ControllerBase>(cons) : cons.FindAll(c => Bound(c));
            }
        }

        /// <summary>
        /// 控件绑定到的控制器
        /// </summary>
        public List<ControllerBase> Controllers(object ctrl)
        {
            List<ControllerBase> ls;
            lock (cons)
            {
                // A null control returns an empty list, because a Dictionary cannot hold a null
                // key.
                return ctrl != null && ctrlCons.TryGetValue(ctrl, out ls) ? new List<ControllerBase>(ls) : new List<ControllerBase>();
            }
        }

        public void Bind(object ctrl, ControllerBase c)
        {
            lock (cons)
            {
                List<ControllerBase> ls;
                if (!ctrlCons.TryGetValue(ctrl, out ls))
                {
                    ctrlCons[ctrl] = ls = new List<ControllerBase>();
                }
                // A second Bind of the same pair has no effect, so a controller appears once per
                // control.
                if (!ls.Contains(c))
                {
                    ls.Add(c);
                }
            }
        }

        public void Unbind(object ctrl)
        {
            lock (cons)
            {
                ctrlCons.Remove(ctrl);
            }
        }

        /// <summary>
        /// This takes no lock itself and is only called while the lock on cons is held.
        /// </summary>
        protected bool Bound(ControllerBase c)
        {
            foreach (List<ControllerBase> ls in ctrlCons.Values)
            {
                if (ls.Contains(c)) return true;
            }
            return false;
        }
    }
}
