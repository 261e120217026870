using System;

namespace DLTool
{
	/// <summary>
	/// One dictionary the user has set up: its name in the Dictionary menu, its file and the
	/// file's code page.  dicts.ini holds an ArrayList of these, written by a BinaryFormatter.
	/// </summary>
	[Serializable]
	public class DictionaryDefinition
	{
		public String Language;
		public String Filename;
		public int CodePage;
	}
}
