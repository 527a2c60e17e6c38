using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UnleashIt.Common;
using Xunit;

namespace UnleashIt.Tests
{
	public class GuiMainTests : SiteTest
	{
		private frmMain m_main;

		private frmMain Start()
		{
			m_main = Gui.Show(() => new frmMain());
			return m_main;
		}

		public override void Dispose()
		{
			if (m_main != null)
				Gui.Ui(() => m_main.Dispose());
			base.Dispose();
		}

		private string Status()
		{
			return Gui.Ui(() => Gui.Field<StatusBar>(m_main, "sbInformation").Text);
		}

		private void Set(string field, string text)
		{
			Gui.Ui(() => Gui.Field<Control>(m_main, field).Text = text);
		}

		private void Check(string radio)
		{
			Gui.Ui(() => Gui.Field<RadioButton>(m_main, radio).Checked = true);
		}

		/// <summary>Clicks Deploy and waits for the deployment to end.</summary>
		private void Deploy()
		{
			Gui.Click(m_main, "btnDeploy");
			Gui.WaitFor(() => Gui.Field<StatusBar>(m_main, "sbInformation").Text.StartsWith("Finished deployment") && !(bool)Gui.Field(m_main, "m_isCurrentlyDeploying"), "the deployment");
		}

		[Fact]
		public void StartShowsTheMenusToolbarAndTheQuickDeployProfile()
		{
			Start();

			string[] menus = Gui.Ui(() => ((Control)Gui.Field(m_main, "m_cmdBarMngr")).Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
			Assert.Equal(new[] { "&File", "&View", "&Tools", "&Help" }, menus);
			Assert.Equal("Quick Deploy Profile", Gui.Ui(() => Gui.Field<ComboBox>(m_main, "m_cbProfiles").Text));
			Assert.True(Gui.Ui(() => Gui.Field<CheckedListBox>(m_main, "clbFileMasks").Items.Contains("*.aspx")));
			Assert.True(File.Exists(Path.Combine(SettingsFolder, "UnleashItProfiles.xml")));
		}

		[Fact]
		public void DirectoryToDirectoryDeploysTheCheckedMasks()
		{
			string site = MakeSite();
			Start();
			Check("rbSourceDirectory");
			Set("tbSourceDirectory", site);
			Check("rbDestinationDirectory");
			Set("tbDestinationDirectory", Path.Combine(Root, "dest"));

			Deploy();

			Assert.Equal("Finished deployment", Status());
			Assert.True(File.Exists(Path.Combine(Root, "dest", "images", "logo.gif")));
			Assert.False(File.Exists(Path.Combine(Root, "dest", "Default.aspx.cs")));
		}
	}
}
