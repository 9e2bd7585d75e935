/*
 * Holds run state, namely a dictionary from address version names to numbers that is filled with
 * three fixed entries when it is built.
 */
using System.Collections.Generic;

namespace VelriFen.ControllerFrame.WorkEnvironment
{
	///<summary>
	///应用程序的运行状态
	///</summary>
	public class CWorkState
	{
		public SortVerDic DicSortVer = new SortVerDic();
	}

	///<summary>
	///地址版本（MemAddress.SortVer）的各个取值：未变VerNoChanged，机器默认VerMachineDefault，
	///机器自有VerMachineHasSelf；初始为helpers.CGlobalConst.VERINITIAL
	///</summary>
	public class SortVerDic : Dictionary<string, int>
	{
		public SortVerDic()
		{
			this["VerNoChanged"] = 1;
			this["VerMachineDefault"] = 2;
			this["VerMachineHasSelf"] = 3;
		}

		public int GetMem(string name)
		{
			// An unknown name throws KeyNotFoundException, like the Dictionary indexer.
			return this[name];
		}
	}
}
