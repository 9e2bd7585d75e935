/*
 * Describes one addressed memory unit: its address and address type, unit text, read-write
 * permission, limits, scaling factor and sign. Lstr2Object and Object2Lstr convert it to and from
 * ten text fields in a fixed order. The fields marked XmlIgnore hold runtime values outside that
 * form. ToMemAddr turns the address into a MemAddress, and GetStrC formats a raw value with a
 * decimal point.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using AppCommonClassLibrary.AppCommonClass;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.MemBase;

namespace VelriFen.LittleDB.MemDB
{
    public class MemUnit : DataItemBase,IToMemAddr
    {
        public int Offset;// 工业上的值
        public MemAddress.AddressType AddrType;// Offset 的寻址方式， 四种： COIL，DISCRETE，HOLDTREG，INPREG 其中的某一种．
        public int BitAddr;

        public int Len;			////单位数（兼 有效值长度）

        public string Unit;// 单位，米， 安培

        public RWPermission RWRight;// 读写权限．

        public long Min;// 最小值
        public long Max;// 最大值

        public double dMin;
        public double dMax;// 扩大了之后对应的最大值

        public double ScalingFactor;// 变换系数.  值db2 = (Value * ScalingFactor).ToString()

        public string sign;// 同义符.
        public string ValueStr;
        public Guid UnitGuid;
        [XmlIgnore]
        public int PageNo;
        [XmlIgnore]
        public string MemName;
        /// <summary>
        /// 地址的原值（显示用，不存）
        /// </summary>
        [XmlIgnore]
        public ulong memVal;

        /// <summary>
        /// 原值按放大的位数scaleUp显示成带小数的文字，如(1234, 2)为"12.34"
        /// </summary>
        public static string GetStrC(ulong value, int scaleUp)
        {
            // Dividing in decimal keeps the digits exact, and the invariant culture gives a '.'
            // separator.
            return ((decimal)value / (decimal)Math.Pow(10, scaleUp)).ToString("F" + scaleUp, System.Globalization.CultureInfo.InvariantCulture);
        }

        public MemAddress ToMemAddr()
        {
            return new MemAddress(AddrType, Offset);
        }
        
        public override bool Equals(object obj)
        {
            // Equality uses Offset and MemName only, so AddrType and the other fields play no
            // part.
            return ( obj is MemUnit && (obj as MemUnit).Offset == this.Offset && (obj as MemUnit).MemName == this.MemName);
        }
        public override void Lstr2Object(List<string> ls)
        {
            string tem = string.Empty;
            if (ls != null)
            {
                // Field order is 0 Offset, 1 address type name, 2 Unit, 3 permission, 4 Min, 5
                // Max, 6 dMin, 7 dMax, 8 ScalingFactor, 9 sign. Fewer than ten entries throws, and
                // a null list leaves every field as it was.
                int idx = 2;

                // A single entry is treated as one space-joined record and split into ls in place,
                // which changes the caller's list: every space-separated field becomes an entry.
                if (ls.Count == 1)
                { 
                    tem = ls[0];
                    int idxSpace = tem.IndexOf(' ');
                    if (idxSpace != -1)
                    {
                        ls.Clear();
                        ls.AddRange(tem.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    }                    
                }               
                    
                // Example: the single entry "100 HOLDTREG V READ 0 1000 0 100 0.1 V1" splits into
                // the ten fields above, so no field can contain a space in that form.
                Offset = Int32.Parse(ls[0].Trim());
                AddrType = (MemAddress.AddressType)Enum.Parse(typeof(MemAddress.AddressType), ls[1].Trim());

                Unit = ls[idx++].Trim();
                String RWRightStr = ls[idx++].Trim();
                Min = Int64.Parse(ls[idx++].Trim());
                Max = Int64.Parse(ls[idx++].Trim());
                // Double.Parse follows the current culture, as does ToString in Object2Lstr.
                dMin = Double.Parse(ls[idx++].Trim());
                dMax = Double.Parse(ls[idx++].Trim());
                ScalingFactor = Double.Parse(ls[idx++].Trim());
                sign = ls[idx++].Trim();
            
                // Permission text other than the three names leaves RWRight as it was.
                if (RWRightStr.Equals("READ"))
                {
                    RWRight = RWPermission.READ;
                }
                else if (RWRightStr.Equals("WRITE"))
                {
                    RWRight = RWPermission.WRITE;
                }
                else if (RWRightStr.Equals("READANDWRITE"))
                {
                    RWRight = RWPermission.READANDWRITE;
                }

                ValueStr = string.Empty;
 
            }
        }

        public override List<string> Object2Lstr()
        {
            List<string> ls = new List<string>();
            // Len, BitAddr, ValueStr and UnitGuid are not written, so they do not survive a round
            // trip; a null Unit throws NullReferenceException here.
            ls.Add(Offset.ToString().Trim());
            ls.Add(AddrType.ToString().Trim());
            ls.Add(Unit.ToString().Trim());
            ls.Add(RWRight.ToString().Trim());


            ls.Add(Min.ToString());
            ls.Add(Max.ToString());
            ls.Add(dMin.ToString());
            ls.Add(dMax.ToString());
            ls.Add(ScalingFactor.ToString().Trim());

            ls.Add(sign);
            return ls;
        }

    }
 
}
