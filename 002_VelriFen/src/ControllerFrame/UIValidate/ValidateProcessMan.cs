/*
 * Keeps named validation processes, each an ordered list of validators with their own data tables,
 * plus shared parameters per process. GetValidaters caches one validator set per control and
 * style, picks its kind from the style and control type, and seeds it with the control's
 * instanceRange entries. Steps are registered by appending under instanceName, by inserting at a
 * position and renumbering, or by adding with a number and re-sorting. Running a process merges
 * each step's data with the shared and caller data, and every validator runs even after one fails.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;


namespace VelriFen.ControllerFrame.UIValidate
{
    /// <summary>
    /// 用于验证数据过程的管理类。可以添加验证过程。验证过程在这个ValidateProcessMan类中进行，验证过程中需要的数据作为入参，便于验证过程的维护扩充。
    /// </summary>
    public class ValidateProcessMan
    {
        public class ValidateNote
        {
            public int noteNo;//序号，加载的时候有个优先级的先后顺序作为这里的补充说明。
            public ValidateProcessorBase validator;//验证器，需要挨个进行验证。
            public Hashtable ctrlDic;//对于该序号的验证，提供需要的数据，是单序号数据传递作用。
        }
        protected Hashtable conditionDic = new Hashtable();//每个名称的验证还需要的整体数据。是整体数据传递作用。
		/// <summary>
		/// Maps a process name to its List&lt;ValidateNote&gt;. Notes creates the list on first
		/// use, so even an unknown name yields an empty, registered list.
		/// </summary>
		protected Hashtable validatorDic = new Hashtable();

        /// <summary>
        /// GetValidaters为控件新建验证器时所取的样式
        /// </summary>
        public enum EnumFactorVer
        {
            UCsExLineSpeedDefatult,
            CusNumericUpDownDefault,
            RadioButtonCheckUp
        }
        protected EnumFactorVer factorVer = EnumFactorVer.UCsExLineSpeedDefatult;
        /// <summary>
        /// The key pairs the control with the style, so changing the style through SetFactorVer
        /// makes later calls build a separate set for the same control.
        /// </summary>
        protected Dictionary<KeyValuePair<object, EnumFactorVer>, Validaters> ctrlValidaters = new Dictionary<KeyValuePair<object, EnumFactorVer>, Validaters>();

        /// <summary>
        /// GetInstance returns this shared instance. The class still has the implicit public
        /// constructor, so separate instances, such as those kept in container, can exist.
        /// </summary>
        private static readonly ValidateProcessMan instance = new ValidateProcessMan();
        /// <summary>
        /// 每个内存管理器（一台机器）的验证管理器，由程序登记
        /// </summary>
        public Dictionary<MemsManager, ValidateProcessMan> container = new Dictionary<MemsManager, ValidateProcessMan>();

        public static ValidateProcessMan GetInstance()
        {
            return instance;
        }

        public void SetFactorVer(EnumFactorVer factorVer)
        {
            this.factorVer = factorVer;
        }

        /// <summary>
        /// 控件在当前样式下的验证器（第一次时新建，范围取自控件表的instanceRange）；key不为空时取其子验证器
        /// </summary>
        public Validaters GetValidaters(Control ctrl, string key = "")
        {
            KeyValuePair<object, EnumFactorVer> k = new KeyValuePair<object, EnumFactorVer>(ctrl, factorVer);
            Validaters v;
            // Lookup and creation happen under one lock, so concurrent callers asking for the same
            // control and style get the same object.
            lock (ctrlValidaters)
            {
                if (!ctrlValidaters.TryGetValue(k, out v))
                {
                    // Order of choice: the RadioButtonCheckUp style wins for any control. The
                    // number-box validator needs both its style and a NumericUpDown. Scroll bars
                    // and track bars get the scroll validator otherwise. Everything else gets a
                    // plain Validaters.
                    if (factorVer == EnumFactorVer.RadioButtonCheckUp) v = new Validated.UCsExButtonValidater();
                    else if (factorVer == EnumFactorVer.CusNumericUpDownDefault && ctrl is NumericUpDown) v = new Validated.UCNumericUpDownValidater();
                    else if (ctrl is ScrollBar || ctrl is TrackBar) v = new Validated.UCsExScrollbarHorVerValidater();
                    else v = new Validaters();
                    v.RefHashTable["this.ctrl"] = ctrl;
                    Hashtable ctrlDic;
                    if (ctrl != null && MemUIRefEx.UCsExCollection.GetInstance().ucCollection.TryGetValue(ctrl, out ctrlDic))
                    {
                        // Only the instanceRange entries present in the control's table are
                        // copied, and only when the set is first created.
                        foreach (string r in new[] { "instanceRange.Min", "instanceRange.Max", "instanceRange.Initial" })
                        {
                            if (ctrlDic.ContainsKey(r)) v.RefHashTable[r] = ctrlDic[r];
                        }
                    }
                    ctrlValidaters[k] = v;
                }
            }
            // A non-empty key returns that sub-validator through the set's indexer instead of the
            // whole set.
            return string.IsNullOrEmpty(key) ? v : v[key];
        }

        protected List<ValidateNote> Notes(string validateProcessName)
        {
            List<ValidateNote> ls = validatorDic[validateProcessName] as List<ValidateNote>;
            if (ls == null)
            {
                validatorDic[validateProcessName] = ls = new List<ValidateNote>();
            }
            return ls;
        }

        /// <summary>
        /// Makes each note's number equal its position. Example: inserting C at 0 into [A0, B1]
        /// gives [C0, A1, B2].
        /// </summary>
        protected void Renumber(List<ValidateNote> ls)
        {
            for (int i = 0; i < ls.Count; i++)
            {
                ls[i].noteNo = i;
            }
        }

        public virtual void AddValidateProcessNote(Hashtable ctrlDic, object uiEle)
        {
            // 以控件的instanceName为验证流程名，加入控件当前样式的验证器
            Validaters v = GetValidaters(uiEle as Control);
            foreach (DictionaryEntry de in ctrlDic)
            {
                // Every instanceRange.* entry in the table is copied, beyond Min, Max and Initial,
                // and overwrites the values copied at creation.
                if (de.Key is string && ((string)de.Key).StartsWith("instanceRange.")) v.RefHashTable[de.Key] = de.Value;
            }
            // The note number is the current count, so notes added this way run in registration
            // order.
            AddValidateProcessNote((string)ctrlDic["instanceName"], Notes((string)ctrlDic["instanceName"]).Count, v, ctrlDic);
        }
        /// <summary>
        /// valiate的名字，验证序号，验证器，验证应用的数据（没有的话传递null）
        /// </summary>
		public virtual void AddValidateProcessNote(string validateProcessName, int noteNo, ValidateProcessorBase validator, Hashtable ctrlDic)
        {
            List<ValidateNote> ls = Notes(validateProcessName);
            ls.Add(new ValidateNote { noteNo = noteNo, validator = validator, ctrlDic = ctrlDic });
            // The list is re-sorted after each add. Numbers need not be unique or consecutive, and
            // List.Sort does not preserve the order of equal numbers.
            ls.Sort((a, b) => a.noteNo.CompareTo(b.noteNo));
        }
        public virtual void AddValidatePara(string validateProcessName, string paraType, object sender)
        {
            Hashtable ht = conditionDic[validateProcessName] as Hashtable;
            if (ht == null)
            {
                conditionDic[validateProcessName] = ht = new Hashtable();
            }
            // A later call with the same paraType replaces the value. These entries are merged
            // into every step when the process runs.
            ht[paraType] = sender;
        }
        /// <summary>
        /// 添加验证头，适用于比较新的验证，即需要将新添加的验证放在前方。
        /// </summary>
        public virtual void AddValidatorHead(string validateProcessName, ValidateProcessorBase validator)
        {
            InsertValidatorTail(validateProcessName, validator, 0);
        }
        /// <summary>
        /// 添加验证尾，适用于比较老的验证流程，即新的验证只需要在后方进行即可。
        /// </summary>
        public virtual void AddValidatorTail(string validateProcessName, ValidateProcessorBase validator)
        {
            InsertValidatorTail(validateProcessName, validator, Notes(validateProcessName).Count);
        }
        /// <summary>
        /// 插入验证尾。即使用这个验证器，来插入某个位置验证流程的前方。后方的验证流程的index都会增加一
        /// </summary>
        public virtual void InsertValidatorTail(string validateProcessName, ValidateProcessorBase validator, int index)
        {
            List<ValidateNote> ls = Notes(validateProcessName);
            // The new note has no data table. Renumbering replaces any numbers given through
            // AddValidateProcessNote. An index past the count throws ArgumentOutOfRangeException.
            ls.Insert(index, new ValidateNote { validator = validator });
            Renumber(ls);
        }

        /// <summary>
        /// 需实现共用验证函数. ctrlDic中存放着验证所需数据
        /// </summary>
        public virtual bool Validate(Hashtable ctrlDic, bool silent = false)
        {
            // 运行控件表所指的验证流程（validateProcessName，没有时为instanceName），控件表也作参数
            string name = (ctrlDic["validateProcessName"] ?? ctrlDic["instanceName"]) as string;
            // With no process name, or a name that is not a string, validation passes.
            return name == null || Validate(name, ctrlDic, silent);
        }
        /// <summary>
        /// 需实现公用验证函数. 执行validateProcessName验证流程
        /// </summary>
        public virtual bool Validate(string validateProcessName, bool silent = false)
        {
            return Validate(validateProcessName, null, silent);
        }

        /// <summary>
        /// 依次运行流程中的每个验证器（参数为该步的数据，加上流程的整体数据与paras），全部通过才为true
        /// </summary>
        protected bool Validate(string validateProcessName, Hashtable paras, bool silent)
        {
            bool bOk = true;
            // The loop runs over a snapshot, so notes added during the run do not break
            // enumeration. An empty process returns true.
            foreach (ValidateNote note in Notes(validateProcessName).ToArray())
            {
                // The step table is shallow-cloned so merged entries never land in the stored
                // table. Shared parameters overwrite step data, and caller paras overwrite both.
                Hashtable ht = note.ctrlDic == null ? new Hashtable() : (Hashtable)note.ctrlDic.Clone();
                foreach (Hashtable more in new[] { conditionDic[validateProcessName] as Hashtable, paras })
                {
                    if (more == null) continue;
                    foreach (DictionaryEntry de in more) ht[de.Key] = de.Value;
                }
                // &= does not stop early, so every validator runs and can report even after an
                // earlier failure.
                bOk &= note.validator.Validate(ht, silent);
            }
            return bOk;
        }
        /// <summary>
        /// 执行单项验证,验证器为validator 验证过程需要的数据和控件为para，
        /// </summary>
        public virtual bool Validate(Hashtable para, ValidateProcessorBase validator, bool silent = false)
        {
            return validator.Validate(para, silent);
        }
        /// <summary>
        /// 执行多项验证,验证器为validators 验证过程需要的数据和控件为paras.
        /// </summary>
        public virtual bool Validate(List<Hashtable> paras, List<ValidateProcessorBase> validators, bool silent = false)
        {
            bool bOk = true;
            for (int i = 0; i < validators.Count; i++)
            {
                // Validators past the end of paras get null, and extra paras are ignored.
                bOk &= validators[i].Validate(i < paras.Count ? paras[i] : null, silent);
            }
            return bOk;
        }
    }
}
