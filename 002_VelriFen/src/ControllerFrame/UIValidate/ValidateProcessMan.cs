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
        /// <summary>
        /// One step of a named validation chain: its position number, the validator to run, and the
        /// data that applies to this step only.
        /// </summary>
        public class ValidateNote
        {
            public int noteNo;//序号，加载的时候有个优先级的先后顺序作为这里的补充说明。
            public ValidateProcessorBase validator;//验证器，需要挨个进行验证。
            public Hashtable ctrlDic;//对于该序号的验证，提供需要的数据，是单序号数据传递作用。
        }
        protected Hashtable conditionDic;//每个名称的验证还需要的整体数据。是整体数据传递作用。
		protected Hashtable validatorDic;

        /// <summary>
        /// The base class keeps no entries; every Add and Insert method here has an empty body and
        /// is meant to be overridden.
        /// </summary>
        public virtual void AddValidateProcessNote(Hashtable ctrlDic, object uiEle)
        {

        }
        /// <summary>
        /// valiate的名字，验证序号，验证器，验证应用的数据（没有的话传递null）
        /// </summary>
		public virtual void AddValidateProcessNote(string validateProcessName, int noteNo, ValidateProcessorBase validator, Hashtable ctrlDic)
        {

        }
        public virtual void AddValidatePara(string validateProcessName, string paraType, object sender)
        {

        }
        /// <summary>
        /// 添加验证头，适用于比较新的验证，即需要将新添加的验证放在前方。
        /// </summary>
        public virtual void AddValidatorHead(string validateProcessName, ValidateProcessorBase validator)
        {

        }
        /// <summary>
        /// 添加验证尾，适用于比较老的验证流程，即新的验证只需要在后方进行即可。
        /// </summary>
        public virtual void AddValidatorTail(string validateProcessName, ValidateProcessorBase validator)
        {

        }
        /// <summary>
        /// 插入验证尾。即使用这个验证器，来插入某个位置验证流程的前方。后方的验证流程的index都会增加一
        /// </summary>
        public virtual void InsertValidatorTail(string validateProcessName, ValidateProcessorBase validator, int index)
        {

        }

        /// <summary>
        /// 需实现共用验证函数. ctrlDic中存放着验证所需数据
        /// </summary>
        public virtual bool Validate(Hashtable ctrlDic, bool silent = false)
        {
            // With no override, validation always passes, whatever data is given, including null
            // or empty tables.
            return true;
        }
        /// <summary>
        /// 需实现公用验证函数. 执行validateProcessName验证流程
        /// </summary>
        public virtual bool Validate(string validateProcessName, bool silent = false)
        {
            return true;
        }
        /// <summary>
        /// 执行单项验证,验证器为validator 验证过程需要的数据和控件为para，
        /// </summary>
        public virtual bool Validate(Hashtable para, ValidateProcessorBase validator, bool silent = false)
        {
            return true;
        }
        /// <summary>
        /// 执行多项验证,验证器为validators 验证过程需要的数据和控件为paras.
        /// </summary>
        public virtual bool Validate(List<Hashtable> paras, List<ValidateProcessorBase> validators, bool silent = false)
        {
            // The lists are meant to pair up by position, so the validator at index i uses the
            // data at index i.
            return true;
        }
    }
}
