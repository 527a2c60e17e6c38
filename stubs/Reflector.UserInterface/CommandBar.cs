// Stand-in for the Reflector.UserInterface command-bar library, which no registry serves. It holds
// only the members that Unleash It calls and hands the work to Windows Forms' MenuStrip and
// ToolStrip. An item may stand on several bars (a menu and the toolbar): each place gets its own
// ToolStripItem, and the item keeps them all in step.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Reflector.UserInterface
{
	public enum CommandBarStyle
	{
		Menu,
		ToolBar
	}

	/// <summary>Holds the command bars at the top of a form and runs their shortcut keys.</summary>
	public class CommandBarManager : Control
	{
		private ArrayList m_commandBars = new ArrayList();

		public CommandBarManager()
		{
			this.Dock = DockStyle.Top;
		}

		public CommandBarCollection CommandBars
		{
			get { return new CommandBarCollection(this); }
		}

		internal void AddBar(CommandBar bar)
		{
			m_commandBars.Add(bar);
			ToolStrip strip = bar.CreateStrip();
			strip.Dock = DockStyle.Top;
			this.Controls.Add(strip);
			strip.BringToFront();
			this.Height = 0;
			foreach (Control control in this.Controls)
				this.Height += control.Height;
		}

		/// <summary>Clicks the enabled button whose shortcut is the key pressed, and says whether there was one.</summary>
		public override bool PreProcessMessage(ref Message msg)
		{
			const int WM_KEYDOWN = 0x100, WM_SYSKEYDOWN = 0x104;
			if (msg.Msg != WM_KEYDOWN && msg.Msg != WM_SYSKEYDOWN)
				return false;

			Keys keys = (Keys)(int)msg.WParam | Control.ModifierKeys;
			foreach (CommandBar bar in m_commandBars)
			{
				CommandBarButton button = bar.Items.FindShortcut(keys);
				if (button != null)
				{
					button.PerformClick();
					return true;
				}
			}
			return false;
		}
	}

	public class CommandBarCollection
	{
		private CommandBarManager m_manager;

		internal CommandBarCollection(CommandBarManager manager)
		{
			m_manager = manager;
		}

		public void Add(CommandBar commandBar)
		{
			m_manager.AddBar(commandBar);
		}
	}

	public class CommandBar
	{
		private CommandBarStyle m_style;
		private CommandBarItemCollection m_items;

		public CommandBar(CommandBarStyle style)
		{
			m_style = style;
			m_items = new CommandBarItemCollection();
		}

		public CommandBarItemCollection Items
		{
			get { return m_items; }
		}

		internal ToolStrip CreateStrip()
		{
			ToolStrip strip = (m_style == CommandBarStyle.Menu) ? new MenuStrip() : new ToolStrip();
			bool onToolbar = m_style == CommandBarStyle.ToolBar;
			m_items.Changed += delegate { m_items.Fill(strip.Items, onToolbar); };
			m_items.Fill(strip.Items, onToolbar);
			return strip;
		}
	}

	/// <summary>The items of a bar or a menu; any change fills their places again.</summary>
	public class CommandBarItemCollection : IEnumerable
	{
		private ArrayList m_items = new ArrayList();

		internal event EventHandler Changed;

		public CommandBarMenu AddMenu(string text)
		{
			return (CommandBarMenu)Add(new CommandBarMenu(text));
		}

		public CommandBarMenu AddMenu(Image image, string text, EventHandler clickHandler)
		{
			return (CommandBarMenu)Add(new CommandBarMenu(text), image, clickHandler);
		}

		public CommandBarButton AddButton(string text, EventHandler clickHandler)
		{
			return AddButton(null, text, clickHandler, Keys.None);
		}

		public CommandBarButton AddButton(string text, EventHandler clickHandler, Keys shortcut)
		{
			return AddButton(null, text, clickHandler, shortcut);
		}

		public CommandBarButton AddButton(Image image, string text, EventHandler clickHandler)
		{
			return AddButton(image, text, clickHandler, Keys.None);
		}

		public CommandBarButton AddButton(Image image, string text, EventHandler clickHandler, Keys shortcut)
		{
			return (CommandBarButton)Add(new CommandBarButton(text, shortcut), image, clickHandler);
		}

		public CommandBarCheckBox AddCheckBox(string text)
		{
			return (CommandBarCheckBox)Add(new CommandBarCheckBox(text));
		}

		public CommandBarComboBox AddComboBox(string text, ComboBox comboBox)
		{
			return (CommandBarComboBox)Add(new CommandBarComboBox(text, comboBox));
		}

		public void AddSeparator()
		{
			Add(new CommandBarSeparator());
		}

		public CommandBarItem Add(CommandBarItem item)
		{
			m_items.Add(item);
			OnChanged();
			return item;
		}

		public void Clear()
		{
			m_items.Clear();
			OnChanged();
		}

		public IEnumerator GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		private CommandBarItem Add(CommandBarItem item, Image image, EventHandler clickHandler)
		{
			item.Image = image;
			if (clickHandler != null)
				item.Click += clickHandler;
			return Add(item);
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		/// <summary>Puts a place of each item into a strip's or a drop-down's items, in place of what stood there.</summary>
		internal void Fill(ToolStripItemCollection places, bool onToolbar)
		{
			foreach (ToolStripItem place in places)
				((CommandBarItem)place.Tag).RemovePlace(place);
			places.Clear();
			foreach (CommandBarItem item in m_items)
				places.Add(item.CreatePlace(onToolbar));
		}

		internal CommandBarButton FindShortcut(Keys keys)
		{
			foreach (CommandBarItem item in m_items)
			{
				CommandBarButton button = item as CommandBarButton;
				if (button != null && button.Shortcut == keys && button.IsEnabled)
					return button;

				CommandBarMenu menu = item as CommandBarMenu;
				if (menu != null && menu.IsEnabled && (button = menu.Items.FindShortcut(keys)) != null)
					return button;
			}
			return null;
		}
	}

	public abstract class CommandBarItem
	{
		private ArrayList m_places = new ArrayList();
		private string m_text;
		private Image m_image;
		private bool m_isEnabled = true;
		private object m_tag;

		public event EventHandler Click;

		protected CommandBarItem(string text)
		{
			m_text = text;
		}

		public string Text
		{
			get { return m_text; }
			set { m_text = value; foreach (ToolStripItem place in m_places) place.Text = value; }
		}

		public Image Image
		{
			get { return m_image; }
			set { m_image = value; foreach (ToolStripItem place in m_places) place.Image = value; }
		}

		public bool IsEnabled
		{
			get { return m_isEnabled; }
			set { m_isEnabled = value; foreach (ToolStripItem place in m_places) place.Enabled = value; }
		}

		public object Tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		public void PerformClick()
		{
			if (Click != null)
				Click(this, EventArgs.Empty);
		}

		/// <summary>The ToolStripItem that shows this item in one place.</summary>
		protected abstract ToolStripItem NewPlace(bool onToolbar);

		protected ArrayList Places
		{
			get { return m_places; }
		}

		internal ToolStripItem CreatePlace(bool onToolbar)
		{
			ToolStripItem place = NewPlace(onToolbar);
			place.Text = m_text;
			place.Image = m_image;
			place.Enabled = m_isEnabled;
			place.Tag = this;
			m_places.Add(place);
			return place;
		}

		internal virtual void RemovePlace(ToolStripItem place)
		{
			m_places.Remove(place);
		}
	}

	public class CommandBarMenu : CommandBarItem
	{
		private CommandBarItemCollection m_items = new CommandBarItemCollection();

		public CommandBarMenu(string text) : base(text)
		{
			m_items.Changed += delegate
			{
				foreach (ToolStripDropDownItem place in Places)
					m_items.Fill(place.DropDownItems, false);
			};
		}

		public CommandBarItemCollection Items
		{
			get { return m_items; }
		}

		protected override ToolStripItem NewPlace(bool onToolbar)
		{
			ToolStripDropDownItem place = onToolbar ? (ToolStripDropDownItem)new ToolStripDropDownButton() : new ToolStripMenuItem();
			m_items.Fill(place.DropDownItems, false);
			return place;
		}

		internal override void RemovePlace(ToolStripItem place)
		{
			base.RemovePlace(place);
			foreach (ToolStripItem child in ((ToolStripDropDownItem)place).DropDownItems)
				((CommandBarItem)child.Tag).RemovePlace(child);
		}
	}

	public class CommandBarButton : CommandBarItem
	{
		private Keys m_shortcut;

		public CommandBarButton(string text, Keys shortcut) : base(text)
		{
			m_shortcut = shortcut;
		}

		public Keys Shortcut
		{
			get { return m_shortcut; }
		}

		protected override ToolStripItem NewPlace(bool onToolbar)
		{
			ToolStripItem place;
			if (onToolbar)
			{
				place = new ToolStripButton();
				place.DisplayStyle = ToolStripItemDisplayStyle.Image;
			}
			else
			{
				ToolStripMenuItem menuItem = new ToolStripMenuItem();
				menuItem.ShortcutKeyDisplayString = m_shortcut == Keys.None ? null : new KeysConverter().ConvertToString(m_shortcut);
				place = menuItem;
			}
			place.Click += delegate { PerformClick(); };
			return place;
		}
	}

	public class CommandBarCheckBox : CommandBarButton
	{
		private bool m_isChecked;

		public CommandBarCheckBox(string text) : base(text, Keys.None)
		{
		}

		public bool IsChecked
		{
			get { return m_isChecked; }
			set
			{
				m_isChecked = value;
				foreach (ToolStripItem place in Places)
					((ToolStripMenuItem)place).Checked = value;
			}
		}

		protected override ToolStripItem NewPlace(bool onToolbar)
		{
			ToolStripMenuItem place = (ToolStripMenuItem)base.NewPlace(false);
			place.Checked = m_isChecked;
			return place;
		}
	}

	public class CommandBarComboBox : CommandBarItem
	{
		private ComboBox m_comboBox;

		public CommandBarComboBox(string text, ComboBox comboBox) : base(text)
		{
			m_comboBox = comboBox;
		}

		protected override ToolStripItem NewPlace(bool onToolbar)
		{
			return new ToolStripControlHost(m_comboBox);
		}
	}

	internal class CommandBarSeparator : CommandBarItem
	{
		public CommandBarSeparator() : base("-")
		{
		}

		protected override ToolStripItem NewPlace(bool onToolbar)
		{
			return new ToolStripSeparator();
		}
	}
}
