/*
 * Drives ManageDictionariesForm as a real modal dialog. A Shown handler selects the first
 * definition, sets the name and code page fields by control name, then clicks Done or Cancel,
 * which ends ShowDialog. Done must hand back the edited list; Cancel must leave the caller's list
 * and its definition as they were.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace DLTool.Tests
{
	public class ManageDictionariesFormTests
	{
		// Opens the dialog as MainForm does, renames the first entry, types a code page too large for an int
		// and then a good one, then clicks the given button.
		static ManageDictionariesForm EditAndClick(ArrayList defs, String button, out DialogResult result)
		{
			ManageDictionariesForm m = new ManageDictionariesForm(defs);
			// ShowDialog blocks until the dialog closes, so the edits run from Shown, once the
			// form is up.
			m.Shown += delegate
			{
				((ListBox)m.Controls["m_listBox"]).SelectedIndex = 0;
				m.Controls["m_nameTextBox"].Text = "Renamed";
				// 99999999999 exceeds Int32.MaxValue (2147483647); the value typed next must still
				// be taken.
				m.Controls["m_codePageTextBox"].Text = "99999999999";
				m.Controls["m_codePageTextBox"].Text = "65001";
				((Button)m.Controls[button]).PerformClick();
			};
			result = m.ShowDialog();
			return m;
		}

		static ArrayList OneDefinition()
		{
			DictionaryDefinition def = new DictionaryDefinition();
			def.Language = "Japanese";
			def.Filename = TestFiles.Write(TestFiles.Edict, 51932);
			def.CodePage = 51932;
			return new ArrayList(new[] { def });
		}

		[Fact]
		public void DoneHandsBackTheEditedList()
		{
			DialogResult result;
			ManageDictionariesForm m = EditAndClick(OneDefinition(), "m_doneButton", out result);
			Assert.Equal(DialogResult.OK, result);
			DictionaryDefinition edited = (DictionaryDefinition)Assert.Single(m.DictionaryDefinitions);
			Assert.Equal("Renamed", edited.Language);
			Assert.Equal(65001, edited.CodePage);
		}

		[Fact]
		public void CancelLeavesTheCallersDefinitionsUnchanged()
		{
			ArrayList defs = OneDefinition();
			// Equals compares by value, so the clone stands for the values before the dialog ran.
			DictionaryDefinition before = ((DictionaryDefinition)defs[0]).Clone();
			DialogResult result;
			EditAndClick(defs, "m_cancelButton", out result);
			Assert.Equal(DialogResult.Cancel, result);
			Assert.Equal(before, Assert.Single(defs));
			// Language is checked by itself so a failure names the field.
			Assert.Equal("Japanese", ((DictionaryDefinition)defs[0]).Language);
		}
	}
}
