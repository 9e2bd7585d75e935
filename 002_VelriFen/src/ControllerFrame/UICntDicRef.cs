/*
 * Process-wide static holders: UICntDicRef keeps up to three UI tables and SpringIoc up to three
 * Spring contexts. Each is null until some code assigns it, and nothing here loads or links them.
 */
namespace VelriFen.ControllerFrame
{
    public class UICntDicRef
    {
        /// <summary>
        /// Static fields, so every reader in the process sees the same table; the property
        /// accessors do no locking.
        /// </summary>
        protected static UICntDic dic = null;
        public static UICntDic Dic
        {
            get { return UICntDicRef.dic; }
            set { UICntDicRef.dic = value; }
        }

        protected static UICntDic dic2 = null;
        public static UICntDic Dic2
        {
            get { return UICntDicRef.dic2; }
            set { UICntDicRef.dic2 = value; }
        }

        protected static UICntDic dic3 = null;
        public static UICntDic Dic3
        {
            get { return UICntDicRef.dic3; }
            set { UICntDicRef.dic3 = value; }
        }
    }

    public class SpringIoc
    {
        private static Spring.Context.IApplicationContext cxt = null;
        public static Spring.Context.IApplicationContext Cxt
        {
            get { return SpringIoc.cxt; }
            set { SpringIoc.cxt = value; }
        }

        private static Spring.Context.IApplicationContext cxt2 = null;
        public static Spring.Context.IApplicationContext Cxt2
        {
            get { return SpringIoc.cxt2; }
            set { SpringIoc.cxt2 = value; }
        }

        private static Spring.Context.IApplicationContext cxt3 = null;
        public static Spring.Context.IApplicationContext Cxt3
        {
            get { return SpringIoc.cxt3; }
            set { SpringIoc.cxt3 = value; }
        }
    }
}
