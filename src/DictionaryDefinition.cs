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

		public DictionaryDefinition Clone()
		{
			return (DictionaryDefinition)MemberwiseClone();
		}

		// dicts.ini is read anew after each edit, so a definition is known again by its values
		public override bool Equals(object obj)
		{
			DictionaryDefinition d = obj as DictionaryDefinition;
			return d != null && Language == d.Language && Filename == d.Filename && CodePage == d.CodePage;
		}

		public override int GetHashCode()
		{
			return (Language + "\n" + Filename).GetHashCode() ^ CodePage;
		}
	}
}
