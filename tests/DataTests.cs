using System;
using System.Collections;
using System.Linq;
using Run;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class DataTests
	{
		const string Login =
			"<Result><Succeeded><Profile>" +
			"<UserAccount><Id>7</Id><Username>alice</Username><Auth>tok7</Auth><Status>0</Status><Xp>12.5</Xp><Level>3</Level>" +
			"<Friends>" +
			"<Friend><Id>31</Id><Record><FriendRelation><Id>31</Id><OwnerUserId>7</OwnerUserId><FriendUserId>8</FriendUserId><AcceptPending>1</AcceptPending></FriendRelation></Record></Friend>" +
			"<Friend><Id>32</Id><Record><FriendRelation><Id>32</Id><OwnerUserId>7</OwnerUserId><FriendUserId>9</FriendUserId><Blocked>1</Blocked></FriendRelation></Record></Friend>" +
			"</Friends>" +
			"<Flag>FR</Flag><UnlockFlags>5</UnlockFlags></UserAccount>" +
			"<UserPlatformStats><Id>7</Id><Coins>100</Coins><SubscriptionExpiration>2030-01-01 00:00:07</SubscriptionExpiration></UserPlatformStats>" +
			"<GlobalRank>1</GlobalRank>" +
			"</Profile></Succeeded></Result>";

		public DataTests()
		{
			// The cached records are static per table and survive between tests, so every table is
			// emptied before each test.
			foreach (Type table in Scenes.TableTypes())
			{
				((IList)table.BaseType.GetField("CachedRecords").GetValue(null)).Clear();
			}
		}

		/// <summary>Reads an answer as the requests do: each record's opening tag hands the reader to its table.</summary>
		static void ReadAnswer(string xml)
		{
			DbTableBase[] tables = UnityEngine.Object.FindObjectOfType<DbSystem>().tables;
			DbXmlReader reader = new DbXmlReader(xml);
			// One TimeStamp is shared by every record in the answer.
			object[] args = { reader, new TimeStamp(false) };
			while (reader.Read())
			{
				// Only an opening tag that names a table hands over to that table. Closing tags
				// and other names are passed over.
				DbTableBase table = reader.isOpeningTag ? tables.FirstOrDefault(t => t.TableName() == reader.tagName) : null;
				if (table != null)
				{
					// Reflection picks the UpdateRecord overload that takes the reader and a
					// TimeStamp on the concrete table type.
					table.GetType().GetMethod("UpdateRecord", new[] { typeof(DbXmlReader), typeof(TimeStamp) }).Invoke(table, args);
				}
			}
		}

		static Program Start()
		{
			Program program = new Program();
			// Table is set once the Database scene's tables are awake.
			Assert.True(program.RunUntil(() => DbRecord<DbUserAccount>.Table != null, 5f));
			return program;
		}

		#region Reading server answers

		[Fact]
		public void ALoginAnswerBuildsTheAccountWithItsFriendsAndStats()
		{
			using (Start())
			{
				ReadAnswer(Login);

				DbUserAccount account = DbRecord<DbUserAccount>.Table.FindRecord(7);
				Assert.Equal("alice", account.Username);
				Assert.Equal("tok7", account.Auth);
				Assert.Equal(12.5f, account.Xp);
				Assert.Equal(3u, account.Level);
				Assert.Equal(5u, account.UnlockFlags);
				Assert.Equal(Country.Code.FR, Country.LookUpCountryCode(account.Flag));
				Assert.Equal(new[] { 31, 32 }, account.Friends.Select(f => f.Id).ToArray());
				Assert.Equal(8, account.Friends[0].record.FriendUserId);
				Assert.True(account.Friends[0].record.AcceptPending);
				Assert.True(account.Friends[1].record.Blocked);
				// Records nested in the account, such as friend relations, go to their own table,
				// once each.
				Assert.Equal(2, DbTable<DbFriendRelationTable, DbFriendRelation>.CachedRecords.Count);

				DbUserPlatformStats stats = DbRecord<DbUserPlatformStats>.Table.FindRecord(7);
				Assert.Equal(100u, stats.Coins);
				Assert.Equal("2030-01-01 00:00:07", stats.SubscriptionExpiration.DbFormat);
			}
		}

		// DbSong and DbChart join the build with Song.cs; then this test joins too (drop the #if).
		[Fact]
		public void ASongListBuildsTheSongWithItsChartsAndVisualOffsets()
		{
			const string song =
				"<Song><Id>1</Id><FileName>demo</FileName><ContentType>1</ContentType><Title>{0}</Title><CoverLoadingColor>FF8000</CoverLoadingColor>" +
				"<ReleaseDate>2015-02-03 04:05:06</ReleaseDate>" +
				"<VisualOffsets><VisualOffset><Id>41</Id><Record><SongVisualOffset><Id>41</Id><ParentSong><Id>1</Id></ParentSong>" +
				"<Offset>0.25</Offset><Platform>2</Platform><Device>Pixel</Device></SongVisualOffset></Record></VisualOffset></VisualOffsets>" +
				"<EasyChart><Id>11</Id><Record><Chart><Id>11</Id><ParentSong><Id>1</Id></ParentSong><Difficulty>0</Difficulty><ScoringVersion>2</ScoringVersion>" +
				"<CacheVersion>3</CacheVersion><Checksum>1A2B3C4D</Checksum><Available>1</Available></Chart></Record></EasyChart>" +
				"<BossChart><Id>14</Id><Record><Chart><Id>14</Id><ParentSong><Id>1</Id></ParentSong><Difficulty>3</Difficulty>" +
				"<SubscriptionRequired>1</SubscriptionRequired></Chart></Record></BossChart>" +
				"</Song>";
			using (Start())
			{
				// A WordFilter after the song is read in the same answer.
				ReadAnswer("<Result><Succeeded>" + string.Format(song, "Demo") + "<WordFilter><Id>1</Id><Word>bad</Word></WordFilter></Succeeded></Result>");

				DbSong record = DbRecord<DbSong>.Table.FindRecord(1);
				Assert.Equal("demo", record.FileName);
				// ContentType 1 reads as Premium.
				Assert.Equal(Song.ContentType.Premium, record.ContentType);
				// The colour "FF8000" reads as red 255, green 128, blue 0, with alpha 255.
				Assert.Equal(new Color32(255, 128, 0, 255), record.CoverLoadingColor);
				Assert.Equal(new DateTime(2015, 2, 3, 4, 5, 6), record.ReleaseDate);
				// A chart absent from the answer leaves its link with a null record.
				Assert.Null(record.HardChart.record);

				DbChart easy = record.EasyChart.record;
				Assert.Equal(Song.Difficulty.Easy, easy.difficulty);
				Assert.Equal(2u, easy.version);
				Assert.Equal(3u, easy.CacheVersion);
				Assert.Equal("1A2B3C4D", easy.ExpectedChecksum);
				Assert.True(easy.Available);
				Assert.Same(record, easy.ParentSong.record);
				// BossChart difficulty 3 reads as Wild.
				Assert.Equal(Song.Difficulty.Wild, record.BossChart.record.difficulty);
				Assert.True(record.BossChart.record.SubscriptionRequired);

				DbSongVisualOffset offset = record.VisualOffsets.Single().record;
				Assert.Equal(0.25f, offset.Offset);
				Assert.Equal("Pixel", offset.Device);
				Assert.Same(record, offset.ParentSong.record);
				Assert.Equal("bad", DbRecord<DbWordFilter>.Table.FindRecord(1).Word);

				// Reading the same ids again updates the song and its charts in place, still one
				// song and two charts, with the new title.
				ReadAnswer("<Result><Succeeded>" + string.Format(song, "Demo 2") + "</Succeeded></Result>");
				Assert.Single(DbTable<DbSongTable, DbSong>.CachedRecords);
				Assert.Equal(2, DbTable<DbChartTable, DbChart>.CachedRecords.Count);
				Assert.Equal("Demo 2", record.Title);
			}
		}

		[Fact]
		public void ARecordFoundAgainByIdIsUpdatedNotDuplicated()
		{
			using (Start())
			{
				ReadAnswer(Login);
				DbUserAccount account = DbRecord<DbUserAccount>.Table.FindRecord(7);

				ReadAnswer("<Result><Succeeded><Profile><UserAccount><Id>7</Id><Username>alice</Username><Level>4</Level><Friends/>" +
					"<UnlockFlags>6</UnlockFlags></UserAccount></Profile></Succeeded></Result>");

				Assert.Single(DbTable<DbUserAccountTable, DbUserAccount>.CachedRecords);
				Assert.Same(account, DbRecord<DbUserAccount>.Table.FindRecord(7));
				Assert.Equal(4u, account.Level);
				Assert.Equal(6u, account.UnlockFlags);
				// Fields missing from the later answer are reset: Auth to empty, and an empty
				// Friends tag clears the list.
				Assert.Equal(string.Empty, account.Auth);
				Assert.Empty(account.Friends);
			}
		}

		[Fact]
		public void ARecordWithoutAValidIdIsNotAdded()
		{
			using (Start())
			{
				// A record with no Id or with Id 0 is skipped.
				ReadAnswer("<Result><Succeeded><Profile><UserAccount><Username>nobody</Username></UserAccount>" +
					"<UserAccount><Id>0</Id><Username>zero</Username></UserAccount></Profile></Succeeded></Result>");

				Assert.Empty(DbTable<DbUserAccountTable, DbUserAccount>.CachedRecords);
				Assert.Null(DbRecord<DbUserAccount>.Table.FindRecord(0));
			}
		}

		#endregion

		#region The reader

		[Fact]
		public void TheReaderIsSafeBeforeItsFirstReadAndOnEmptyTextAndThrowsOnAnUnclosedTag()
		{
			DbXmlReader reader = new DbXmlReader(string.Empty);
			Assert.Equal(string.Empty, reader.tagName);
			Assert.Equal(string.Empty, reader.content);
			Assert.False(reader.Read());
			Assert.False(reader.Read(false));
			// Null text reads like empty text.
			Assert.False(new DbXmlReader(null).Read("Result"));
			DbXmlReader unclosed = new DbXmlReader("<Result><Succeeded");
			Assert.True(unclosed.Read());
			// The unclosed tag throws only on the read that reaches it; the first read still
			// succeeds.
			Assert.Throws<FormatException>(() => unclosed.Read());
		}

		[Fact]
		public void TheReaderWalksSeveralTopLevelElementsAndGivesLeafTextOnBothTags()
		{
			// The declaration is skipped, &amp; is decoded, and a self-closing tag gives both an
			// opening and a closing tag with empty content.
			DbXmlReader reader = new DbXmlReader("<?xml version=\"1.0\"?><Ticket><Id>1</Id><Code>a &amp; b</Code></Ticket><Ticket><Id>2</Id><Empty/></Ticket>");
			string[] seen = new string[16];
			int n = 0;
			while (reader.Read())
			{
				seen[n++] = (reader.isOpeningTag ? "<" : "</") + reader.tagName + ">" + reader.content;
			}
			Assert.Equal(new[]
			{
				"<Ticket>", "<Id>1", "</Id>1", "<Code>a & b", "</Code>a & b", "</Ticket>",
				"<Ticket>", "<Id>2", "</Id>2", "<Empty>", "</Empty>", "</Ticket>",
			}, seen.Take(n).ToArray());
			// After the last element, tagName is back to empty.
			Assert.Equal(string.Empty, reader.tagName);
		}

		[Fact]
		public void ReadingToAnEndTagStopsOnItsClosingTagOnly()
		{
			DbXmlReader reader = new DbXmlReader("<Offers><Offer><Id>1</Id></Offer><Offers2/></Offers><After/>");
			// Positions the reader on the opening Offers tag.
			reader.Read();
			int tags = 0;
			while (reader.Read("Offers"))
			{
				tags++;
			}
			// The six tags are Offer, Id and Offers2, each opening and closing. Offers2 does not
			// end the loop; only the closing Offers does.
			Assert.Equal(6, tags);
			Assert.Equal("Offers", reader.tagName);
			Assert.False(reader.isOpeningTag);
			Assert.True(reader.Read());
			Assert.Equal("After", reader.tagName);
		}

		#endregion
	}
}
