using System;


namespace VelriFen.DataCHMapping
{
    //设置成这样是为了可序列化和反序列化用
    [Serializable]
    public  class MappingEntry
    {
        /// <summary>
        /// Every public field is serialized. Renaming or retyping one breaks data saved with the
        /// earlier shape.
        /// </summary>
        public int ID;
        public ETransitionInterfaceType MAType; 
        public ETransitionInterfaceType MBType;
        public string MAID;
        public string MBID;
        public string MAPara;
        public string MBPara;


        public string KeyID
        {
            get
            {
                return null;
            }
        }
    }

 

    public class ITransitionImp : ITransition
    {
        protected ETransitionInterfaceType iType ;
        protected string iid;

        /// <summary>
        /// These auto-properties have their own backing storage. Assigning IType or IID does not
        /// change the protected iType or iid fields.
        /// </summary>
        public ETransitionInterfaceType IType { get; set; }
        public string IID {get; set;}



        public virtual void TransData(byte[] tranData)
        {
            
        }

        protected dataRcved rcvedEvent;
        public dataRcved RcvedEvent
        {
            get
            {
                return null;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Separate from the virtual IsOpened property; subclasses may override IsOpened without
        /// reading this field.
        /// </summary>
        protected bool isOpened;
        public virtual bool Open()
        {
            return true;
        }

        public virtual void Close()
        {
           
        }

        /// <summary>
        /// Virtual auto-property; COMInterface overrides it with its own getter and setter.
        /// </summary>
        public virtual bool IsOpened { get; set; }
    }

    public class COMInterface : ITransitionImp
    {
        public string openPara;
        public CSerialPortForNoProtocal comPort;

        public COMInterface(string id, string openPara)
        {

        }

        public override void TransData(byte[] tranData)
        {

        }

        private void RecvData(string comid, byte[] recvData)
        {

        }

        public override bool Open()
        {
            return true;
        }

        public override void Close()
        {

        }

        public override bool IsOpened
        {
            get
            {
                return true;
            }
            set
            {

            }
        }
    }

}
