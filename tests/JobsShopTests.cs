using System.Collections.Generic;
using System.Text.Json.Nodes;
using Xunit;

// Jobs of the shop: the gacha (list, draw, result, content list, the
// mini-collection gacha), the pending rewards of the menu's present box, and the purchase of game
// money; each through the Player running `main` against the server stand-in (GameRun), from a
// fresh install's first run.
public class JobsShopTests
{
	// The voice gacha's list, a draw (the day's free one) and its result, then back on the
	// gacha its content list.
	[Fact]
	public void AGachaDrawShowsItsResultAndTheContentList()
	{
		using (GameRun run = new GameRun()) {
			string output = run.PlayNoException(GameRun.FirstRunToMenu + "tap 246 375\nwait 200\ndump\n" + VOICE_GACHA_FREE_DRAW + "dump\n" +
				"tap 78 44\nwait 150\ntap 206 550\nwait 150\ndump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("tex gacha_list", dumps[0]);
			Assert.Contains(Text("ボイコレ　ボイスコレクション"), dumps[0]);
			Assert.Contains(Text("獲得品"), dumps[1]);
			JsonNode account = run.Account();
			string voice = Assert.Single(account["voices"].AsArray()).GetValue<string>();
			Assert.Contains("tex " + voice, dumps[1]);
			Assert.NotNull(account["freedraw"]["G_001"]);
			Assert.Contains("tex gacha_subject", dumps[2]);
			foreach (string caption in new[] { "おはよう", "おつかれさま", "おやすみ" }) Assert.Contains(Text(caption), dumps[2]);
		}
	}

	// The mini-collection gacha's list, a draw paid in G with its result, and back on the
	// gacha its episodes with the count drawn.
	[Fact]
	public void TheMiniCollectionGachaDrawsForGameMoney()
	{
		using (GameRun run = new GameRun()) {
			string output = run.PlayNoException(GameRun.FirstRunToMenu + "tap 562 375\nwait 200\ndump\ntap 326 210\nwait 200\n" +
				"tap 815 155\nwait 30\ndump\ntap 437 415\nwait 200\ndump\ntap 78 44\nwait 200\ndump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains(Text("ミニコレ　ミニエピソードコレクション"), dumps[0]);
			Assert.Contains(Text("200Gを消費して\nミニエピソード召喚\nを1回購入します"), dumps[1]);
			Assert.Contains(Text("獲得品"), dumps[2]);
			JsonNode account = run.Account();
			Assert.Equal(0, account["silver"].GetValue<int>());
			List<string> drawn = new List<string>();
			foreach (KeyValuePair<string, JsonNode> story in account["stories"].AsObject()) drawn.Add(story.Key);
			foreach (JsonNode film in account["films"].AsArray()) drawn.Add(film.GetValue<string>());
			Assert.Contains("tex " + Assert.Single(drawn), dumps[2]);
			foreach (string episode in new[] { "屋上の昼休み", "雨の昇降口", "放課後の図書室" }) Assert.Contains(Text(episode), dumps[3]);
			Assert.Contains(Text("1 / 5"), dumps[3]);
		}
	}

	// On the mini-collection gacha the episode buttons past its three stories take no tap.
	[Fact]
	public void TheMiniCollectionsEmptyEpisodeButtonsTakeNoTap()
	{
		using (GameRun run = new GameRun()) {
			string output = run.PlayNoException(GameRun.FirstRunToMenu + "tap 562 375\nwait 200\ntap 326 210\nwait 200\n" +
				"tap 160 364\nwait 60\ndump\n");
			Assert.Contains(Text("屋上の昼休み"), GameRun.Dumps(output)[0]);
		}
	}

	// The day's free draw, once drawn, is off: back on the gacha a tap on it asks nothing, while the
	// ticket draw beside it asks as ever.
	[Fact]
	public void TheFreeDrawIsOnceADay()
	{
		using (GameRun run = new GameRun()) {
			string output = run.PlayNoException(GameRun.FirstRunToMenu + "tap 246 375\nwait 200\n" + VOICE_GACHA_FREE_DRAW +
				"tap 78 44\nwait 150\ntap 700 275\nwait 30\ndump\ntap 700 395\nwait 30\ndump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.DoesNotContain(Text("はい"), dumps[0]);
			Assert.Contains(Text("ボイコレ無料券を1枚消費して\nボイス召喚\nを1回購入します"), dumps[1]);
			Assert.Single(run.Account()["voices"].AsArray());
		}
	}

	// A draw that costs more G than the player has opens the purchase of game money, telling so.
	[Fact]
	public void ADrawThePlayerCannotPayForOpensTheGameMoneyPurchase()
	{
		using (GameRun run = new GameRun()) {
			string output = run.PlayNoException(GameRun.FirstRunToMenu + "tap 562 375\nwait 200\ntap 326 210\nwait 200\ntap 815 275\nwait 60\ndump\n");
			string shown = GameRun.Dumps(output)[0];
			Assert.Contains(Text("Ｇが不足しています。購入してください。\n（未成年者の方は、購入前に保護者の許可を得てください。）"), shown);
			Assert.Contains("tex dialog_silver", shown);
			Assert.Equal(200, run.Account()["silver"].GetValue<int>());
		}
	}

	// A reward the server could not be reached for (the request and the game's one retry)
	// waits in the menu's present box, and is received from there.
	[Fact]
	public void APendingRewardIsReceivedFromThePresentBox()
	{
		using (GameRun run = new GameRun()) {
			int refused = 0;
			run.Server.Refuse = path => path.EndsWith("/receiveReward.privilix") && refused++ < 2;
			string output = run.PlayNoException(GameRun.Boot + GameRun.TitleStart + "tap 568 576\nwait 100\ntap 568 516\nwait 60\ndump\n" +
				"tap 568 489\nwait 60\n" + GameRun.Names + GameRun.NameOk + GameRun.SmallOk + "tap 184 580\nwait 60\ndump\ntap 568 516\nwait 60\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("「報酬再受取ボタン", dumps[0]);
			Assert.Contains(Text("ログインボーナス"), dumps[1]);
			Assert.Contains(Text("召喚無料券1枚"), dumps[1]);
			JsonNode account = run.Account();
			Assert.Empty(account["bonus"].AsArray());
			Assert.Equal(2, account["ticket"].GetValue<int>());
		}
	}

	// A login reward the server refuses again from the present box stays pending there, and the
	// menu goes on.
	[Fact]
	public void ARewardRefusedFromThePresentBoxStaysPending()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Refuse = path => path.EndsWith("/receiveReward.privilix");
			string output = run.PlayNoException(GameRun.Boot + GameRun.TitleStart + "tap 568 576\nwait 100\ntap 568 516\nwait 60\n" +
				"tap 568 489\nwait 60\n" + GameRun.Names + GameRun.NameOk + GameRun.SmallOk +
				"tap 184 580\nwait 60\ntap 568 516\nwait 100\ntap 568 489\nwait 300\ndump\ntap 184 580\nwait 60\ndump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.DoesNotContain("タイトルに戻ります。", dumps[0]);
			Assert.Contains(Text("召喚無料券1枚"), dumps[1]);
			Assert.Single(run.Account()["bonus"].AsArray());
		}
	}

	// With nothing pending the present box says so.
	[Fact]
	public void ThePresentBoxWithNothingPendingSaysSo()
	{
		using (GameRun run = new GameRun()) {
			string output = run.PlayNoException(GameRun.FirstRunToMenu + "tap 184 580\nwait 60\ndump\n");
			Assert.Contains(Text("受け取り可能な報酬が\nありません。"), GameRun.Dumps(output)[0]);
		}
	}

	// The purchase of game money asks the age, shows the server's products, and a purchase
	// the store answers unpaid ends with the dialog's failure message, the balance as it was.
	[Fact]
	public void AGameMoneyPurchaseEndsUnpaid()
	{
		using (GameRun run = new GameRun()) {
			string output = run.PlayNoException(GameRun.FirstRunToMenu + "tap 1032 44\nwait 60\ndump\ntap 580 152\nwait 60\ndump\n" +
				"tap 568 489\nwait 30\ntap 1032 44\nwait 60\ndump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("HSP alert view: age", output);
			foreach (string t in new[] { "100G", "¥120", "1200G", "3000G", "¥2800", "6000G", "¥5400" }) Assert.Contains(Text(t), dumps[0]);
			Assert.Contains(Text("通信に失敗しました。"), dumps[1]);
			Assert.Contains("tex dialog_silver", dumps[2]);
			Assert.Contains(Text("200"), dumps[2]);
			Assert.Equal(200, run.Account()["silver"].GetValue<int>());
		}
	}

	// On the voice gacha's list: its banner, then the day's free draw and Yes.
	private const string VOICE_GACHA_FREE_DRAW = "tap 326 210\nwait 200\ntap 700 275\nwait 30\ntap 437 415\nwait 200\n";

	private static string Text(string s)
	{
		return "text \"" + s.Replace("\n", "\\n") + "\"";
	}
}
