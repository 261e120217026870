using System;
using System.IO;
using System.Text;
using Xunit;

// the forms share one X connection: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DLTool.Tests
{
	// Small dictionary files, written in their code pages to a temp folder.
	static class TestFiles
	{
		public const String Edict =
			"\u3000？？？ /EDICT, test header/\n" +
			"日本語 [にほんご] /(n) Japanese (language)/\n" +
			"日本 [にほん] /(n) Japan/(P)/\n" +
			"日本人 [にほんじん] /(n) Japanese person/\n" +
			"本 [ほん] /(n) book/\n" +
			"語 [ご] /(n) word/\n" +
			"すし /(n) sushi/\n";

		public const String Cedict =
			"# CEDICT test file\n" +
			"中國 中国 [Zhong1 guo2] /China/\n" +
			"人 人 [ren2] /person/\n";

		public static String Write(String text, int codePage)
		{
			String path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".txt");
			File.WriteAllText(path, text, Encoding.GetEncoding(codePage));
			return path;
		}
	}
}
