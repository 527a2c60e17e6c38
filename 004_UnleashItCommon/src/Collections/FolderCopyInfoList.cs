/*
 * Looks up FolderCopyInfo entries by their Path, ignoring case, so that either a path string or a
 * FolderCopyInfo (through its ToString) can be searched for.
 */
using System;
using System.Collections;

namespace UnleashIt.Common.Collections
{
	public class FolderCopyInfoList : TypedList<FolderCopyInfo>
	{
		#region Methods

		public override bool Contains(object item)
		{
			bool retvalue = false;

			foreach(FolderCopyInfo fci in this)
			{
                // A null item throws NullReferenceException here, unless the list is empty and the
                // loop body never runs.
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
				FolderCopyInfo item = (FolderCopyInfo)this[i];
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
