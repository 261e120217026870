/*
 * Checks each Dictionary match mode against the small EDICT and CEDICT texts of TestFiles, plus
 * the code page, the display of both forms and the load failures. The texts are written to temp
 * files in their code page and read back through LoadFile, so the encoding round trip is tested
 * too.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

namespace DLTool.Tests
{
	public class DictionaryTests
	{
		static Dictionary Load(String text, int codePage)
		{
			Dictionary d = new Dictionary();
			d.LoadFile(TestFiles.Write(text, codePage), codePage);
			return d;
		}

		static String[] Lookup(Dictionary d, String text, Dictionary.MatchMode mode)
		{
			return (String[])d.Lookup(text, mode).ToArray(typeof(String));
		}

		/// <summary>
		/// xUnit makes a new instance per test, so each test loads its own EDICT file; 51932 is
		/// EUC-JP.
		/// </summary>
		readonly Dictionary m_edict = Load(TestFiles.Edict, 51932);

		[Fact]
		public void ExactFindsTheHeadwordOnly()
		{
			Assert.Equal(new[] { "日本 [にほん] /(n) Japan/(P)/" }, Lookup(m_edict, "日本", Dictionary.MatchMode.Exact));
		}

		[Fact]
		public void LooseFindsTheExactEntryFirstThenLongerWordsInFileOrder()
		{
			// Ordinal order puts 日本人 before 日本語, since 人 is U+4EBA and 語 is U+8A9E; the FileOrder
			// sort restores their order in the file.
			Assert.Equal(new[] { "日本 [にほん] /(n) Japan/(P)/", "日本語 [にほんご] /(n) Japanese (language)/", "日本人 [にほんじん] /(n) Japanese person/" },
				Lookup(m_edict, "日本", Dictionary.MatchMode.Loose));
		}

		[Fact]
		public void SubphrasesFindsTheWordsOfAPhraseInItsOrder()
		{
			String[] found = Lookup(m_edict, "日本語の本", Dictionary.MatchMode.Subphrases);
			// With the longest form at 3 characters, each start tries lengths 3, 2 and 1: start 0
			// finds 日本語 and 日本, start 1 finds 本, start 2 finds 語, and start 4 finds 本 again, which
			// is skipped.
			Assert.Equal(new[] { "日本語", "日本", "本", "語" }, Array.ConvertAll(found, s => s.Split(' ')[0]));
		}

		[Fact]
		public void SubcharsLooksUpEachCharacterOnce()
		{
			// The second 語 is dropped by the seen table.
			String[] found = Lookup(m_edict, "語本語", Dictionary.MatchMode.Subchars);
			Assert.Equal(new[] { "語 [ご] /(n) word/", "本 [ほん] /(n) book/" }, found);
		}

		[Fact]
		public void ReverseLookupMatchesAWholeWordIgnoringCase()
		{
			// "japan" is bounded by a space and a slash; "japanese" fails because 'e' follows.
			Assert.Equal(new[] { "日本 [にほん] /(n) Japan/(P)/" }, Lookup(m_edict, "JAPAN", Dictionary.MatchMode.ReverseLookup));
		}

		[Fact]
		public void PronounciationMatchesTheReadingOrAKanaHeadword()
		{
			Assert.Equal(new[] { "日本 [にほん] /(n) Japan/(P)/" }, Lookup(m_edict, "にほん", Dictionary.MatchMode.Pronounciation));
			// すし has no brackets, so its headword is its reading.
			Assert.Equal(new[] { "すし /(n) sushi/" }, Lookup(m_edict, "すし", Dictionary.MatchMode.Pronounciation));
			Dictionary cedict = Load(TestFiles.Cedict, 65001);
			Assert.Equal(new[] { "中国 [Zhong1 guo2] /China/" }, Lookup(cedict, "zhong1 guo2", Dictionary.MatchMode.Pronounciation));
		}

		[Fact]
		public void BothCharsShowsTraditionalAndSimplifiedForms()
		{
			Dictionary cedict = Load(TestFiles.Cedict, 65001);
			Assert.Equal(65001, cedict.CodePage);
			// Without both forms, a two-form entry shows its simplified form, even when found by
			// the traditional one.
			Assert.Equal(new[] { "中国 [Zhong1 guo2] /China/" }, Lookup(cedict, "中國", Dictionary.MatchMode.Exact));
			cedict.SetBothChars(true);
			Assert.Equal(new[] { "中國 中国 [Zhong1 guo2] /China/" }, Lookup(cedict, "中国", Dictionary.MatchMode.Exact));
			// 人 is indexed twice for one entry, but Add keeps it once.
			Assert.Equal(new[] { "人 人 [ren2] /person/" }, Lookup(cedict, "人", Dictionary.MatchMode.Loose));
		}

		[Fact]
		public void AFileThatIsNoDictionaryThrowsFileLoadException()
		{
			Dictionary d = new Dictionary();
			Assert.False(d.CanLookup);
			String good = TestFiles.Write(TestFiles.Edict, 51932);
			Assert.Throws<FileLoadException>(() => d.LoadFile(good + ".missing", 51932));
			Assert.Throws<FileLoadException>(() => d.LoadFile(good, 12345678));
			// Neither line yields an entry, so the load throws for the empty result.
			Assert.Throws<FileLoadException>(() => d.LoadFile(TestFiles.Write("# comment\nno glosses here\n", 65001), 65001));
			// Each failed load has reset CanLookup first.
			Assert.False(d.CanLookup);
			d.LoadFile(good, 51932);
			Assert.True(d.CanLookup);
		}
	}
}
