/*
 * Wraps one NotifyIcon so the owning form can show a tray icon with a menu, a tooltip text and
 * balloon messages. Every property and the DoubleClick event pass straight through to the wrapped
 * icon, and disposing this component disposes it too.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace UnleashIt.CustomControls
{
	/// <summary>
	/// The notification-area icon, with its menu and balloon messages.
	/// </summary>
	public class NotifyIconXP : Component
	{
		/// <summary>
		/// The values are declared in the same order as ToolTipIcon's None, Info, Warning and
		/// Error, which lets ShowBalloon cast one to the other by number.
		/// </summary>
		public enum NotifyInfoFlags
		{
			None,
			Info,
			Warning,
			Error
		}

		private NotifyIcon m_icon = new NotifyIcon();

		public event EventHandler DoubleClick
		{
			add { m_icon.DoubleClick += value; }
			remove { m_icon.DoubleClick -= value; }
		}

		public ContextMenu ContextMenu
		{
			get { return m_icon.ContextMenu; }
			set { m_icon.ContextMenu = value; }
		}

		public Icon Icon
		{
			get { return m_icon.Icon; }
			set { m_icon.Icon = value; }
		}

		public string Text
		{
			get { return m_icon.Text; }
			set { m_icon.Text = value; }
		}

		public bool Visible
		{
			get { return m_icon.Visible; }
			set { m_icon.Visible = value; }
		}

		/// <summary>Shows a balloon message by the icon for the given milliseconds.</summary>
		public void ShowBalloon(string title, string text, NotifyInfoFlags type, int timeout)
		{
			m_icon.ShowBalloonTip(timeout, title, text, (ToolTipIcon)type);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_icon.Dispose();
			base.Dispose(disposing);
		}
	}
}
