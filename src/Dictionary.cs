using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace DLTool
{
	/// <summary>
	/// A dictionary file in EDICT format (KANJI [KANA] /gloss/gloss/) or CEDICT format
	/// (TRADITIONAL SIMPLIFIED [pin1 yin1] /gloss/gloss/), loaded in its code page, and the
	/// lookups of the match modes in it.
	/// </summary>
	public class Dictionary
	{
		public enum MatchMode { Exact, Loose, Subphrases, Subchars, ReverseLookup, Pronounciation }

		private ArrayList m_entries = new ArrayList();
		private Hashtable m_byForm = new Hashtable();		// headword form -> ArrayList of Entry
		private Hashtable m_byReading = new Hashtable();	// lower-case reading -> ArrayList of Entry
		private String[] m_sortedForms = new String[0];		// the forms in ordinal order, for Loose
		private int m_maxFormLength;
		private int m_codePage;
		private bool m_canLookup;
		private bool m_bothChars;

		public bool CanLookup
		{
			get { return m_canLookup; }
		}

		public int CodePage
		{
			get { return m_codePage; }
		}

		public void SetBothChars(bool both)
		{
			m_bothChars = both;
		}

		/// <summary>
		/// Reads a dictionary file; throws FileLoadException for any file that can't be used.
		/// </summary>
		public void LoadFile(String filename, int codePage)
		{
			m_canLookup = false;
			m_codePage = 0;
			m_entries = new ArrayList();
			m_byForm = new Hashtable();
			m_byReading = new Hashtable();
			m_maxFormLength = 0;
			try
			{
				using (StreamReader reader = new StreamReader(filename, Encoding.GetEncoding(codePage)))
				{
					String line;
					while ((line = reader.ReadLine()) != null)
					{
						Entry entry = Parse(line.TrimEnd());
						if (entry == null) continue;
						entry.Index = m_entries.Count;
						m_entries.Add(entry);
						foreach (String form in entry.Forms)
						{
							Add(m_byForm, form, entry);
							m_maxFormLength = Math.Max(m_maxFormLength, form.Length);
						}
						Add(m_byReading, entry.Reading.ToLowerInvariant(), entry);
					}
				}
			}
			catch (Exception e)
			{
				throw new FileLoadException("Can't read dictionary file " + filename, filename, e);
			}
			if (m_entries.Count == 0)
			{
				throw new FileLoadException("No dictionary entry in " + filename, filename);
			}
			m_sortedForms = new String[m_byForm.Count];
			m_byForm.Keys.CopyTo(m_sortedForms, 0);
			Array.Sort(m_sortedForms, StringComparer.Ordinal);
			m_codePage = codePage;
			m_canLookup = true;
		}

		/// <summary>
		/// The display lines of the entries that match the text in the given mode.
		/// </summary>
		public ArrayList Lookup(String text, MatchMode mode)
		{
			ArrayList found = new ArrayList();
			Hashtable seen = new Hashtable();
			switch (mode)
			{
				case MatchMode.Exact:
					AddAll(found, seen, m_byForm[text] as ArrayList);
					break;
				case MatchMode.Loose:
					AddAll(found, seen, m_byForm[text] as ArrayList);
					ArrayList longer = new ArrayList();
					int i = Array.BinarySearch(m_sortedForms, text, StringComparer.Ordinal);
					for (i = i < 0 ? ~i : i; i < m_sortedForms.Length && m_sortedForms[i].StartsWith(text, StringComparison.Ordinal); i++)
					{
						AddAll(longer, seen, m_byForm[m_sortedForms[i]] as ArrayList);
					}
					longer.Sort(new FileOrder());
					found.AddRange(longer);
					break;
				case MatchMode.Subphrases:
					for (int start = 0; start < text.Length; start++)
					{
						for (int length = Math.Min(m_maxFormLength, text.Length - start); length > 0; length--)
						{
							AddAll(found, seen, m_byForm[text.Substring(start, length)] as ArrayList);
						}
					}
					break;
				case MatchMode.Subchars:
					TextElementEnumerator chars = StringInfo.GetTextElementEnumerator(text);
					while (chars.MoveNext())
					{
						AddAll(found, seen, m_byForm[chars.GetTextElement()] as ArrayList);
					}
					break;
				case MatchMode.ReverseLookup:
					String word = text.ToLowerInvariant();
					foreach (Entry entry in m_entries)
					{
						if (HoldsWord(entry.Glosses, word)) found.Add(entry);
					}
					break;
				case MatchMode.Pronounciation:
					AddAll(found, seen, m_byReading[text.ToLowerInvariant()] as ArrayList);
					break;
			}

			ArrayList lines = new ArrayList();
			foreach (Entry entry in found)
			{
				lines.Add(entry.Forms.Length == 2 && !m_bothChars ? entry.Forms[1] + " " + entry.Rest : entry.Line);
			}
			return lines;
		}

		// Blank, comment and malformed lines give null.
		private static Entry Parse(String line)
		{
			// '#' starts a CEDICT comment; the EDICT header line starts with an ideographic space
			if (line.Length == 0 || line[0] == '#' || line[0] == '\u3000') return null;
			int slash = line.IndexOf('/');
			if (slash < 0 || line.Substring(slash).Trim('/', ' ').Length == 0) return null;

			Entry entry = new Entry();
			entry.Line = line;
			entry.Glosses = line.Substring(slash).ToLowerInvariant();
			String head = line.Substring(0, slash);
			int open = head.IndexOf('[');
			int close = head.IndexOf(']');
			if (open >= 0)
			{
				if (close < open) return null;
				entry.Reading = head.Substring(open + 1, close - open - 1).Trim();
				head = head.Substring(0, open);
			}
			entry.Rest = line.Substring(head.Length).TrimStart();
			entry.Forms = head.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (entry.Forms.Length < 1 || entry.Forms.Length > 2) return null;
			if (entry.Reading == null)
			{
				// a word written in kana alone is its own reading
				entry.Reading = entry.Forms[0];
			}
			return entry;
		}

		private static void Add(Hashtable table, String key, Entry entry)
		{
			ArrayList list = table[key] as ArrayList;
			if (list == null)
			{
				list = new ArrayList();
				table[key] = list;
			}
			if (list.Count == 0 || list[list.Count - 1] != entry) list.Add(entry);
		}

		private static void AddAll(ArrayList found, Hashtable seen, ArrayList entries)
		{
			if (entries == null) return;
			foreach (Entry entry in entries)
			{
				if (seen.ContainsKey(entry)) continue;
				seen[entry] = entry;
				found.Add(entry);
			}
		}

		// The text stands in the glosses with no letter or digit just before or after it.
		private static bool HoldsWord(String glosses, String word)
		{
			for (int i = glosses.IndexOf(word, StringComparison.Ordinal); i >= 0; i = glosses.IndexOf(word, i + 1, StringComparison.Ordinal))
			{
				int end = i + word.Length;
				if ((i == 0 || !Char.IsLetterOrDigit(glosses[i - 1])) && (end == glosses.Length || !Char.IsLetterOrDigit(glosses[end])))
				{
					return true;
				}
			}
			return false;
		}

		private class Entry
		{
			public int Index;		// its place in the file, among the entries
			public String Line;		// the line as the file has it
			public String[] Forms;	// the headword, or the traditional then the simplified form
			public String Reading;
			public String Rest;		// the line from the reading (or the glosses) on
			public String Glosses;	// the glosses in lower case
		}

		private class FileOrder : IComparer
		{
			public int Compare(object a, object b)
			{
				return ((Entry)a).Index - ((Entry)b).Index;
			}
		}
	}
}
