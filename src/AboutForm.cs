/*
 * Shows a fixed-size about box with the program's name and the running assembly's version. Its one
 * OK button is both accept and cancel button, so Enter or Escape closes it with DialogResult.OK.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace DLTool
{
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label m_nameLabel;
		private System.Windows.Forms.Label m_versionLabel;
		private System.Windows.Forms.Button m_okButton;
		private System.ComponentModel.Container components = null;

		public AboutForm()
		{
			InitializeComponent();
			m_versionLabel.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_nameLabel = new System.Windows.Forms.Label();
			this.m_versionLabel = new System.Windows.Forms.Label();
			this.m_okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_nameLabel
			// 
			this.m_nameLabel.Location = new System.Drawing.Point(16, 16);
			this.m_nameLabel.Name = "m_nameLabel";
			this.m_nameLabel.Size = new System.Drawing.Size(232, 23);
			this.m_nameLabel.TabIndex = 1;
			this.m_nameLabel.Text = "Dictionary Tool";
			// 
			// m_versionLabel
			// 
			this.m_versionLabel.Location = new System.Drawing.Point(16, 40);
			this.m_versionLabel.Name = "m_versionLabel";
			this.m_versionLabel.Size = new System.Drawing.Size(232, 23);
			this.m_versionLabel.TabIndex = 2;
			// 
			// m_okButton
			// 
			this.m_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_okButton.Location = new System.Drawing.Point(96, 72);
			this.m_okButton.Name = "m_okButton";
			this.m_okButton.Size = new System.Drawing.Size(64, 32);
			this.m_okButton.TabIndex = 0;
			this.m_okButton.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.m_okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.m_okButton;
			this.ClientSize = new System.Drawing.Size(264, 116);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_okButton,
																		  this.m_versionLabel,
																		  this.m_nameLabel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About Dictionary Tool";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
