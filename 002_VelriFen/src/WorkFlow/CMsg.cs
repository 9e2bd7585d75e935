/*
 * General message object passed through the workflow. It carries separate field sets for different
 * senders: typed properties (type, content, Para to Para5, return value, Handled, filter value),
 * window-message style fields, custom-command fields and a table of named byte-array properties.
 * Copy makes a shallow duplicate with its own property table. Handling is an empty hook for
 * subclasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VelriFen.WorkFlow
{
    public class CMsg : IMsg
    {
        protected int msgTypeInt;
        protected EMsgType msgType;
        protected object msgContent;
        protected afterProcess postProcessor;
        protected object para;
        protected object para1;
        protected object para2;
        protected object para3;
        protected object para4;
        protected object para5;
        protected string msgTypeStr;
        protected object retPara;
        protected bool handled;

        protected object filterPara;
        protected bool bPostProMsgOrdinal;


        /// <summary>
        /// 枚举类型转换的Int。
        /// 另外，小C中的Int值是为了节省通信的带宽。后续的值可以简单的赋值0
        /// </summary>
        public int MsgTypeInt
        {
            get{ return msgTypeInt;}
            set{msgTypeInt=value;}
        }

        /// <summary>
        /// 消息类型。 枚举类型8位，只能到达255
        /// </summary>
        public EMsgType MsgType
        {
            get { return msgType; }
            set { this.msgType = value; }
        }
        /// <summary>
        /// 消息内容这部分可以展开，丰富应用的。
        /// </summary>
        public object MsgContent
        {
            get { return this.msgContent; }
            set { this.msgContent = value; }
        }
        /// <summary>
        /// 后期的处理者，可以为None
        /// </summary>
        public afterProcess PostProcessor
        {
            get { return postProcessor; }
            set { postProcessor = value; }
        }

        /// <summary>
        /// 从中心管理者，往下传底层，依照FPD制造流程，也希望每个关卡的算法传入参数都大致一样
        /// </summary>
        public object Para
        {
            get { return para; }
            set { para = value; }
        }


        public object Para1
        {
            get { return para1; }
            set { para1 = value; }
        }

        public object Para2
        {
            get { return para2; }
            set { para2 = value; }
        }        
        
        public object Para3
        {
            get { return para3; }
            set { para3 = value; }
        }   
        
        public object Para4
        {
            get { return para4; }
            set { para4 = value; }
        }

        public object Para5
        {
            get { return para5; }
            set { para5 = value; }
        }

        /// <summary>
        /// 字符串类型的命令。 适用于客户端向服务器发送请求的时候使用。 当然也支持跨机器的扩散。
        /// </summary>
        public string MsgTypeStr
        {
            get { return msgTypeStr; }
            set { msgTypeStr = value; }
        }


        /// <summary>
        /// 用于获取消息处理完后的返回值。如某个模块处理完后，返回是否有破片
        /// </summary>
        public object RetPara
        {
            get { return retPara; }
            set{retPara=value;}
        }

        /// <summary>
        /// 决定消息是否需要后续处理。消息被接受者处理后，可以通过值换真，来表示处理的消息已经处理完成。这样就可以表示，不需要其他的接受者来进行处理这个消息了。简单例子就是，读取Menu配置的时候，如果Menu和操作我都不懂，但有一个人懂，那么处理到那个人的时候，就表示消息已经处理完毕了。这样就能变相的实现多态了。
        /// </summary>
        public  bool Handled
        {
            get { return handled; }
            set{handled=value;}
        }



        /// <summary>
        /// 接受者如果不是订阅者的话，可以用这个filter数据来对这个消息进行过滤；xxforFilter()=>if(msg.FilterPara == sender){}
        /// </summary>
        public object FilterPara
        {
            get { return filterPara; }
            set { filterPara = value; }
        }

        /// <summary>
        /// 后处理器观察者是否在所有的Router中都触发。true的时候只在一个Router中触发。
        /// </summary>
        public bool BPostProMsgOrdinal
        {
            get { return bPostProMsgOrdinal; }
            set {bPostProMsgOrdinal = value; }
        }

        #region 各模块使用的消息字段
        public enum enumType { MemChanged, DicSortVerChanged }

        public const string MSG_KEY_LOADROBOT = "MSG_KEY_LOADROBOT";
        public const int NET_RECV_PROTOCAL_BAG = 1;
        public const int NET_RECV_PROTOCAL_BAG_ERR = 2;
        public const int REFRESHING_MACDEVINFO = 3;
        public const int REFRESHING_FASTINFO = 4;
        public const int REFRESH_DATARECFILELIST = 5;
        public const int CLI_NOT_READY = 6;
        public const int BUSY_WAITTING = 7;
        public const int BUSY_WAITTING_TIMEOUT = 8;

        /// <summary>
        /// 消息种类：enumType的值，或字符串（如"Control"、"TransData"）
        /// </summary>
        public object type;
        public object from;
        public object to;
        public object sender;
        public object note;
        /// <summary>
        /// Each message creates these two tables, but Copy shares them between the copy and the
        /// original.
        /// </summary>
        public Hashtable addiInfomation = new Hashtable();
        public Hashtable msgData = new Hashtable();

        public int msg;
        public object wParam;
        public object lParam;

        public int msgId;
        public object param;
        public object paramObj;

        public int msgCode;
        public object msgRecevied;

        /// <summary>
        /// 自定义命令消息: 信息种类和命令参数
        /// </summary>
        public VelriFen.Resources.MsgInfoEnum infoType;
        public VelriFen.Resources.CMsgPara cmdPara;

        /// <summary>
        /// 消息属性，值以字节数组存放
        /// </summary>
        public class MsgProperty
        {
            public byte[] arrBytes;
        }

        /// <summary>
        /// Keyed by name. PropertyAdd with an existing name replaces the entry.
        /// </summary>
        protected Dictionary<string, MsgProperty> properties = new Dictionary<string, MsgProperty>();

        public CMsg()
        {
        }

        /// <summary>
        /// Sets only the window-message fields; all other fields keep their defaults.
        /// </summary>
        public CMsg(int msg, object wParam, object lParam)
        {
            this.msg = msg;
            this.wParam = wParam;
            this.lParam = lParam;
        }

        /// <summary>
        /// 自定义命令消息, sender 为发送者名称
        /// </summary>
        public CMsg(string sender, VelriFen.Resources.MsgInfoEnum infoType, VelriFen.Resources.CMsgPara cmdPara)
        {
            this.sender = sender;
            this.infoType = infoType;
            this.cmdPara = cmdPara;
        }

        /// <summary>
        /// 添加属性：byte[]原样存放，数值按小端字节序存放（arrBytes[0]为最低字节）
        /// </summary>
        public void PropertyAdd(string name, object value)
        {
            // A byte[] is stored by reference, so later changes to that array show in the
            // property. Any other value goes through Convert.ToInt64 and becomes 8 bytes: 258
            // gives 02 01 00 00 00 00 00 00, null gives eight zeros, and non-numeric text throws.
            properties[name] = new MsgProperty { arrBytes = value as byte[] ?? BitConverter.GetBytes(Convert.ToInt64(value)) };
        }

        /// <summary>
        /// 没有该属性时返回null
        /// </summary>
        public MsgProperty GetProperty(string name)
        {
            MsgProperty p;
            // TryGetValue leaves p null when the name is missing, and that null is returned.
            properties.TryGetValue(name, out p);
            return p;
        }

        public void PropertiesClear()
        {
            properties.Clear();
        }

        /// <summary>
        /// 复制消息（保持派生类型），属性表另复制一份
        /// </summary>
        public CMsg Copy()
        {
            // MemberwiseClone keeps the runtime type and copies fields shallowly, so content,
            // parameters and both Hashtables are the same objects in both messages.
            CMsg m = (CMsg)this.MemberwiseClone();
            // Only the dictionary is new; its MsgProperty entries and their arrays are still
            // shared. Adding or removing names is independent, but editing arrBytes affects both
            // messages.
            m.properties = new Dictionary<string, MsgProperty>(properties);
            return m;
        }

        /// <summary>
        /// 转发给下一批接收者用的副本
        /// </summary>
        public CMsg CloneForward()
        {
            return Copy();
        }

        /// <summary>
        /// 工作流的工作线程执行该消息，派生类重写
        /// </summary>
        public virtual void Handling()
        {
        }
        #endregion
    }
}
