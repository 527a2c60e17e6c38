/*
 * Looks up FileCopyInfo entries by their Path, ignoring case, so that either a path string or a
 * FileCopyInfo (through its ToString) can be searched for.
 */
using System;
using System.Collections;

namespace UnleashIt.Common.Collections
{
	public class FileCopyInfoList : TypedList<FileCopyInfo>
	{
		#region Methods

		public override bool Contains(object item)
		{
			bool retvalue = false;

			foreach(FileCopyInfo fci in this)
			{
                if (fci.Path.ToLower() == item.ToString().ToLower())
				{
					retvalue = true;
					break;
				}
			}
			return retvalue;
		}

        public override int IndexOf(object value)
		{
			int retvalue = -1;

			for (int i=0;i<this.Count;i++)
			{	
				FileCopyInfo item = (FileCopyInfo)this[i];
				// The loop stops at the first match, so with duplicate paths the earliest index
				// wins; for example, "C:\A.txt" matches "c:\a.txt".
				if (item.Path.ToLower() == value.ToString().ToLower())
				{
					retvalue = i;
					break;
				}
			}
			return retvalue;
		}

		#endregion
	}
}
