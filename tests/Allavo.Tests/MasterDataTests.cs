/*
 * Checks that the character master table is read from a TSV file written into the master data
 * folder, and that the local file manager reads back the text and bytes it wrote and removes the
 * folder afterwards.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;
using Amazing;
using UnityEngine;
using Xunit;

namespace Allavo.Tests
{
	public class MasterDataTests
	{
		[Fact]
		public void MasterTableIsReadFromTheDownloadFolder()
		{
			FrameStepper.Reset();
			// Two data rows follow the header and a blank line ends the file; the count of two
			// below shows that the blank line yields no entry.
			Singleton<LocalFileManager>.Instance.writeFileData(MasterDataManager.MasterDataPath, "m_chara.tsv",
				"chara_id\tname\tname_ruby\tposition_style_id\tposition_id\tfield_skill_id1\tfield_skill_id2\tbench_skill_id\n" +
				"1\tAoi\tあおい\t1\t2\t11\t12\t13\n" +
				"10001\tMob\tもぶ\t3\t4\t0\t0\t0\n\n");
			// Cleanup comes after the write, so the table asked for next reflects the file just
			// written.
			MasterDataManager.Instance.Cleanup();

			var master = MasterDataManager.Instance.MasterChara;
			Assert.Equal(2, master.FindAll().Count);
			Assert.Equal("Aoi", master.Find(1).Name);
			Assert.Equal(13, master.Find(1).BenchSkillId);
			// Only id 10001 is expected among the mob characters, so id 1 is not one.
			Assert.Equal(10001, Assert.Single(master.GetMobCharacterIdList()).CharaId);
			Assert.Throws<KeyNotFoundException>(() => master.Find(2));
		}

		[Fact]
		public void LocalFileWriteThenRead()
		{
			var files = Singleton<LocalFileManager>.Instance;
			files.writeFileData("TestData/RoundTrip/", "text.txt", "1.行\n2.終了");
			Assert.True(files.isFile("TestData/RoundTrip/text.txt"));
			Assert.Equal("1.行\n2.終了", files.readFileString("TestData/RoundTrip/text.txt"));
			// The first two bytes are the ASCII digit 1 and the dot, so the byte read returns the
			// text's raw bytes.
			Assert.Equal(new byte[] { 0x31, 0x2e }, files.readFileByteArray("TestData/RoundTrip/text.txt")[..2]);
			files.deleteDirectory("TestData/RoundTrip");
			Assert.False(files.isDirectory("TestData/RoundTrip"));
		}
	}
}
