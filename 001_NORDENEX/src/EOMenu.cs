/*
 * Helpers for WinForms drop-down menus: find a child item by exact text, and insert an item so
 * alphabetically ordered children stay in order.
 */
using System;
using System.Windows.Forms;

internal static class EOMenu
{	public static ToolStripItem FindItemWithText(ToolStripMenuItem ParentItem,
		string Text)
	{
		// A null parent gives null. A text with no match also gives null, and with duplicate texts
		// the first match wins.
		if (null == ParentItem) return null;

		for (int i = 0; i < ParentItem.DropDownItems.Count; i++)
			if (ParentItem.DropDownItems[i].Text == Text)
				return ParentItem.DropDownItems[i];

		return null;
	}

	public static void InsertItemSorted(ToolStripMenuItem Parent, ToolStripItem ToInsert)
	{
		// linear search on the sorted thing
		int i = 0;
		// The item goes before the first child whose text is not smaller, so it lands ahead of an
		// equal text. It is appended when every child is smaller.
		for (int endCount = Parent.DropDownItems.Count; i < endCount; i++)
			if (0 >= ToInsert.Text.CompareTo(Parent.DropDownItems[i].Text))
				break;

		Parent.DropDownItems.Insert(i, ToInsert);
	}
}
