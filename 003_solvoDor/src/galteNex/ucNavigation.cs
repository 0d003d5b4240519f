/*
 * Builds a white panel with one link per page, stacked 24 pixels apart from y=16. Each link's Tag
 * holds its page key, and a click passes that key to the owning plug-in's ShowControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace solvoDor.galteNex
{
	/// <summary>
	/// The plug-in's navigation panel: one link per page, each showing its page through
	/// galteNex.ShowControl.
	/// </summary>
	internal class ucNavigation : UserControl
	{
		private galteNex m_iqf = null;

		public ucNavigation(galteNex Plugin)
		{
			m_iqf = Plugin;
			this.BackColor = Color.White;
			this.Name = "ucNavigation";

			int iTop = 16;
			// Each pair is {key, caption}: the key names and tags the link, and the caption is
			// shown, so "Add" displays "Add Assets".
			foreach (string[] page in new string[][] { new string[] { "Assets", "Assets" }, new string[] { "Add", "Add Assets" }, new string[] { "Reports", "Reports" }, new string[] { "Setup", "Setup" } })
			{
				LinkLabel link = new LinkLabel();
				link.Name = "lnk" + page[0];
				link.Tag = page[0];
				link.Text = page[1];
				link.Location = new Point(16, iTop);
				link.AutoSize = true;
				link.LinkClicked += new LinkLabelLinkClickedEventHandler(link_LinkClicked);
				this.Controls.Add(link);
				iTop += 24;
			}
		}

		private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The cast only holds for senders built in the constructor, whose Tag is always a
			// string key.
			m_iqf.ShowControl((string)((Control)sender).Tag);
		}
	}
}
