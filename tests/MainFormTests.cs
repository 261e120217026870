/*
 * Runs a MainForm from a fresh temp folder holding a dicts.ini with one EDICT definition
 * serialized by BinaryFormatter. It checks the text shown for a word that is found, for one that
 * is not, and what the clipboard reading gives when the clipboard is empty.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace DLTool.Tests
{
	public class MainFormTests
	{
		[Fact]
		public void CopiedTextShowsItsEntryOrNotFound()
		{
			String folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			// dicts.ini is written below by a relative path, so it lands in this folder.
			Directory.SetCurrentDirectory(folder);
			DictionaryDefinition def = new DictionaryDefinition();
			def.Language = "Japanese";
			def.Filename = TestFiles.Write(TestFiles.Edict, 51932);
			def.CodePage = 51932;
			using (FileStream fs = new FileStream("dicts.ini", FileMode.Create))
			{
				new BinaryFormatter().Serialize(fs, new ArrayList(new[] { def }));
			}

			using (MainForm form = new MainForm())
			{
				form.Lookup("日本");
				// Each matched line ends with "\n", in the order of a Loose lookup.
				Assert.Equal("日本 [にほん] /(n) Japan/(P)/\n日本語 [にほんご] /(n) Japanese (language)/\n日本人 [にほんじん] /(n) Japanese person/\n",
					form.Controls[0].Text);
				form.Lookup("xyzzy");
				Assert.Equal("xyzzy -- not found in dictionary", form.Controls[0].Text);
				// an empty clipboard has no data object at all
				System.Windows.Forms.Clipboard.Clear();
				// A cleared clipboard must give an empty string.
				Assert.Equal(String.Empty, form.GetClipText());
			}
		}
	}
}
