using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using PrileLin;
using UnityEngine;
using Xunit;

// The game server stand-in (stubs/GameServer) through the game's own DataBase and Interface classes:
// each test starts a server with no players on a free port, signs in, points DataBase at it and
// fetches master, login and user as SceneAppInit does. DataBase, NAFileSave and the host are
// process-wide, so these share the collection of the host's tests.
[Collection("UnityHost")]
public class GameServerTests : InProcessServer
{
	public GameServerTests()
	{
		// The data counts as downloaded already, so getMast does not send the player to the update.
		NAFileSave.Inst().Version().file = m_server.DataVersion;

		Environment.SetEnvironmentVariable("HSP_MEMBER_NO", "81234567");
		NAHsp.Init();
		NAHsp.Login();
		for (int i = 0; i < 30 && !NAHsp.LoginFlg(); i++) {
			Host.BeginFrame();
			Host.Update();
		}
		Assert.True(NAHsp.LoginSuccessFlg());

		DataBase.Inst().Master().Command(0);
		Run(DataBase.Type.Master);
		DataBase.Inst().Login().Command(0);
		Run(DataBase.Type.Login);
		FetchUser();
	}

	// One request, polled to its end as the scenes do; it must have been served without error.
	private static void Run(DataBase.Type type, bool expectOk = true)
	{
		Assert.True(DataBase.Inst().Access(type, false));
		Stopwatch watch = Stopwatch.StartNew();
		while (!DataBase.Inst().IsDone(false)) {
			Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "no answer to " + type);
			Thread.Sleep(10);
		}
		Assert.False(DataBase.Inst().ErrorFlag(), DataBase.Inst().Error());
		if (expectOk) Assert.Equal(0, DataBase.Inst().ErrorCode());
	}

	private static void FetchUser()
	{
		DataBase.Inst().User().Release();
		DataBase.Inst().User().CreateUserItems();
		DataBase.Inst().User().Command(0);
		Run(DataBase.Type.User);
	}

	private static StoryInfo FetchStory(string id)
	{
		DataBase.Inst().StoryInfo().Command(0);
		Run(DataBase.Type.StroyPrice);
		return DataBase.Inst().StoryInfo().StoryInfo(id);
	}

	[Fact]
	public void BuyingAStoryTakesItsPriceFromTheSilverAndGivesTheStory()
	{
		StoryInfo story = FetchStory(GameRun.MainStory);
		Assert.Equal((int)COMMDefine.StoryPurchase.None, story.possessiontype);
		SaleTypeList voiceless = story.list.First(l => l.saletype == (int)COMMDefine.StorySaleType.VoiceOff);
		int silver = DataBase.Inst().User().User().silver;

		DataBase.Inst().StoryBuy().Command(GameRun.MainStory, voiceless.saletype);
		Run(DataBase.Type.StoryBuy);

		StoryBuyInterface.StoryBuyReturnValue bought = DataBase.Inst().StoryBuy().Param();
		Assert.Equal(silver - voiceless.price, bought.silver);
		Assert.Equal((int)COMMDefine.StoryPurchase.VoiceOff, bought.possessiontype);
		// The first purchase clears its mission, whose reward dialog the story screen opens.
		int mission = Assert.Single(bought.missionIDList);
		Assert.Contains(mission, DataBase.Inst().User().Mission().Keys);
		Assert.Equal((int)COMMDefine.StoryPurchase.VoiceOff, FetchStory(GameRun.MainStory).possessiontype);
	}

	[Fact]
	public void AStoryDearerThanTheSilverIsRefusedWithAnError()
	{
		StoryInfo story = FetchStory(GameRun.MainStory);
		SaleTypeList voiced = story.list.First(l => l.saletype == (int)COMMDefine.StorySaleType.VoiceOn);
		int silver = DataBase.Inst().User().User().silver;
		Assert.True(silver < voiced.price);

		DataBase.Inst().StoryBuy().Command(GameRun.MainStory, voiced.saletype);
		Run(DataBase.Type.StoryBuy, false);

		Assert.NotEqual(0, DataBase.Inst().ErrorCode());
		Assert.NotEqual(string.Empty, DataBase.Inst().ErrorMsg());
		FetchUser();
		Assert.Equal(silver, DataBase.Inst().User().User().silver);
		Assert.Equal((int)COMMDefine.StoryPurchase.None, FetchStory(GameRun.MainStory).possessiontype);
	}

	[Fact]
	public void AGachaDrawGivesOneOfItsItemsForItsPrice()
	{
		DataBase.Inst().GachaInfo().Command(1);
		Run(DataBase.Type.GachaPrice);
		GachaInfo gacha = DataBase.Inst().GachaInfo().GachaInfo().Values.First();
		GachaList once = gacha.list.First(l => l.saletype == (int)COMMDefine.GachaSaleType.OneTime);
		int silver = DataBase.Inst().User().User().silver;

		DataBase.Inst().GachaBuy().Command(gacha.id, once.saletype);
		Run(DataBase.Type.GachaBuy);

		GachaItem item = Assert.Single(DataBase.Inst().GachaBuy().Item());
		Assert.Contains(DataBase.Inst().Master().Gacha()[gacha.id].itemlist, i => i.itemID == item.itemid && i.itemType == item.itemtype);
		Assert.Equal(silver - once.price, DataBase.Inst().GachaBuy().Money().silver);
		Assert.Equal(1, DataBase.Inst().GachaBuy().GachaInfo()[gacha.id].posscnt);
		FetchUser();
		Assert.True(DataBase.Inst().User().Voice().ContainsKey(item.itemid));
	}

	[Fact]
	public void AMissionRewardIsGivenOnce()
	{
		// Reading the prologue to its end clears its mission.
		string prologue = DataBase.Inst().Master().Story().First(s => s.storytype == (int)COMMDefine.StoryType.Prologue).storyList.Keys.First();
		DataBase.Inst().StoryRead().Command(prologue, 1);
		Run(DataBase.Type.StoryRead);
		FetchUser();
		int mission = DataBase.Inst().User().Clear().Values.Single().id;
		int tickets = DataBase.Inst().User().User().ticket;

		DataBase.Inst().Reward().Command(0, mission);
		Run(DataBase.Type.Reward);
		RewardInfo reward = DataBase.Inst().Reward().Item();
		Assert.Equal(tickets + reward.item.cnt, reward.user.ticket);

		DataBase.Inst().Reward().Command(0, mission);
		Run(DataBase.Type.Reward, false);
		Assert.NotEqual(0, DataBase.Inst().ErrorCode());
		FetchUser();
		Assert.Equal(tickets + reward.item.cnt, DataBase.Inst().User().User().ticket);
		Assert.Empty(DataBase.Inst().User().Clear());
	}

	[Fact]
	public void AStorySaveIsGivenBack()
	{
		DataBase.Inst().SetStorySave().Command(GameRun.MainStory, 2, 1, 0, "1111", false, 3);
		Run(DataBase.Type.SetStorySave);

		// GetStorySave writes the save file of each story it is given.
		DataBase.Inst().GetStorySave().Command(0);
		Run(DataBase.Type.GetStorySave);

		NAFileSave.Inst().ScriptLoad(GameRun.MainStory);
		ScriptSave save = NAFileSave.Inst().ScriptSave();
		Assert.Equal(2, save.scriptData.No);
		Assert.Equal(1, save.scriptData.Part);
		Assert.Equal(1, save.param.sel["ymthon_1_1_1_c001"]);
	}
}
