/*
 * Holds three configuration slots, Current, Backup and Backup2, which the whole process shares
 * through plain static get and set. Nothing here loads, copies or swaps them, so whatever assigns
 * a slot decides what it holds.
 */
using System.Runtime.CompilerServices;

using VelriFen.LittleDB;

namespace VelriFen.LittleDB
{
    public class ConfigFileManager
    {
        /// <summary>
        /// The slots are static, so every caller sees the same values, and each slot stays null
        /// until assigned.
        /// </summary>
        protected static IConfigBase current;
        protected static IConfigBase backup;
        protected static IConfigBase backup2;
        public static IConfigBase Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return current;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				current = value;
			}
        }
        public static IConfigBase Backup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return backup;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				backup = value;
			}
        }
        public static IConfigBase Backup2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return backup2;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				backup2 = value;
			}
        }
    }
}
