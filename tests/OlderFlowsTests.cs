// The flows of the program's older versions that the live program still reaches: a premium
// song bought with coins on the way to playing it (PlaySong_RequirePremium and the pay-per-song states),
// driven from the start.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;
using static Tests.MarketplaceTests;

namespace Tests
{
	public class OlderFlowsTests
	{
		/// <summary>From the main menu to the premium song Offbeat's details, then Play: the premium prompt.</summary>
		static void PlayOffbeat(Program program)
		{
			TapAgain(program, "MainMenu", "BtnStart");
			program.Until("SongSelect");
			ItemList<Song, SongSelect.LstSongCoverItm> covers = State<SongSelect>.Instance.LstCovers;
			int offbeat = Enumerable.Range(0, covers.Count).Single(i => ItemList.CastItem<SongSelect.LstSongCoverItm>(covers.GetItem(i)).Data.Title2 == "Offbeat");
			program.Do("wait 0.3", "select LstCovers " + offbeat, "press BtnSelectSong");
			TapAgain(program, "SongDetails", "BtnPlay");
			program.Until("PlaySong_RequirePremium");
		}

		static string Message<T>() where T : State<T>
		{
			return ((Label2)typeof(T).GetField("LblMessage").GetValue(State<T>.Instance)).text;
		}

		/// <summary>A copy of the server's data in which a new account starts with the given coins.</summary>
		static string ServerDataWithNewAccountCoins(int coins)
		{
			return ServerDataWith(catalog => catalog.Element("NewAccount").SetAttributeValue("Coins", coins));
		}

		/// <summary>A copy of the server's data whose catalog the given change has edited.</summary>
		internal static string ServerDataWith(Action<XElement> change)
		{
			string from = Path.Combine(AppContext.BaseDirectory, "GameServer", "Data");
			string to = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(to, Path.GetRelativePath(from, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			string catalogPath = Path.Combine(to, "catalog.xml");
			XDocument catalog = XDocument.Load(catalogPath);
			change(catalog.Root);
			catalog.Save(catalogPath);
			return to;
		}

		[Fact]
		public void APremiumSongIsBoughtWithCoinsAndThenPlayed()
		{
			using (Program program = new Program(offline: false))
			{
				Register(program, "ann_1");
				PlayOffbeat(program);
				UIXConfirmDialog dialog = GameObject.Find("UIXConfirmDialog").GetComponent<UIXConfirmDialog>();
				program.Do("wait 0.3");
				Assert.True(dialog.IsVisible);
				Assert.Equal("This song costs 50 coins. You have 100 coins.", dialog.MessageLabel.Label.text);

				Assert.True(UICamera.Click(dialog.AcceptButton.Button.Button.gameObject));
				program.Until("PlaySong_BuySongSucceeded");
				Assert.Equal(50u, SubSystem<UserAccountMgr>.Instance.Coins);
				Assert.NotEmpty(SubSystem<GameplayMgr>.Instance.CurrentSong.ReceiptCode);

				TapAgain(program, "PlaySong_BuySongSucceeded", "BtnOK");
				program.Until("Gameplay", 20);
				Assert.Equal("Offbeat", SubSystem<GameplayMgr>.Instance.CurrentSong.Title2);
			}
		}

		[Fact]
		public void WithTooFewCoinsBuyOpensTheMarketplaceAndBuysTheSongOnceEnoughAreBought()
		{
			using (Program program = new Program(offline: false, serverData: ServerDataWithNewAccountCoins(20)))
			{
				Register(program, "ann_1");
				PlayOffbeat(program);
				TapAgain(program, "PlaySong_RequirePremium", "BtnOK");
				program.Until("Marketplace_ShowOffers");
				Assert.True(State<PlaySong_ShowMarketplace>.Instance.IsActive);

				TapAgain(program, "Marketplace_ShowOffers", "BtnBack");
				program.Until("PlaySong_RequirePremium");
				Assert.Equal(20u, SubSystem<UserAccountMgr>.Instance.Coins);

				TapAgain(program, "PlaySong_RequirePremium", "BtnOK");
				program.Until("Marketplace_ShowOffers");
				Unibiller.PayNextPurchaseForTest("receipt-1");
				program.Do("wait 0.3", "press LstCoinOffers[0].BtnBuy");
				Tap(program, "Marketplace_BuyOfferSucceeded", "BtnCancel");
				TapAgain(program, "Marketplace_ShowOffers", "BtnBack");
				program.Until("PlaySong_BuySongSucceeded");
				Assert.Equal(70u, SubSystem<UserAccountMgr>.Instance.Coins);
			}
		}

		[Fact]
		public void AFailedPurchaseSaysWhyAndReturnsToThePremiumPrompt()
		{
			using (Program program = new Program(offline: false))
			try
			{
				Register(program, "ann_1");
				PlayOffbeat(program);
				Application.internetReachability = NetworkReachability.NotReachable;
				TapAgain(program, "PlaySong_RequirePremium", "BtnOK");
				program.Until("PlaySong_BuySongFailed");
				Assert.Equal(Localize.GetText("NO_CONNECTION"), Message<PlaySong_BuySongFailed>());

				TapAgain(program, "PlaySong_BuySongFailed", "BtnOK");
				program.Until("PlaySong_RequirePremium");
				Assert.Equal(100u, SubSystem<UserAccountMgr>.Instance.Coins);
			}
			finally
			{
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}
	}
}
