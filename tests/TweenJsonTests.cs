using System;
using System.Collections;
using System.IO;
using CyneVia;
using PrileLin;
using UnityEngine;
using Xunit;

// The script engine's moves (GoKit tweens, the wipe), the JSON version list the game keeps (ver.txt) and the
// server's user data.
// Host frames and Application.persistentDataPath are global, so these share the collection of the other tests that use them.
[Collection("UnityHost")]
public class TweenJsonTests
{
	// One frame as the Player runs it: the part's Proc (from the engine's Update), then the frame tick that moves the tweens.
	private static void Frame(Action proc)
	{
		Host.BeginFrame();
		proc();
		Host.Update();
	}

	[Fact]
	public void PopWindowScalesInAndReleasesTheEngineWaitFromItsCallback()
	{
		Material mat = new Material(Shader.Find("Unlit/Transparent"));
		mat.mainTexture = new Texture2D(256, 256, TextureFormat.RGBA32, false);
		ScriptPopWindow pop = new ScriptPopWindow();
		pop.Load(mat);
		Transform win = GameObject.Find("Pop Window").transform;
		try {
			// Tag 46: scale the pop-up in over 0.5 s; the engine waits until the tween's end calls back.
			pop.TagType(46, new string[] { "46", "0", "0.5" });
			Frame(pop.Proc);
			Assert.False(pop.EndFlg());
			for (int frames = 1; !pop.EndFlg() && frames < 30; frames++) Frame(pop.Proc);
			Assert.True(pop.EndFlg());
			Assert.Equal(1f, win.localScale.x);
			Assert.Equal(1f, win.localScale.y);
		} finally {
			pop.Release();
		}
	}

	[Fact]
	public void FadeTagHoldsTheScriptForThirtyFramesOfWipe()
	{
		ScriptFade fade = new ScriptFade();
		try {
			// Tag 10 with type 0 wipes the screen to black over 30 frames.
			fade.TagType(10, "0");
			for (int i = 0; i < 29; i++) {
				fade.Proc();
				Assert.False(fade.EndFlg());
			}
			fade.Proc();
			Assert.True(fade.EndFlg());

			// The engine's own fade steps pass "15", which names no wipe: nothing to wait for.
			fade.TagType(9, "15");
			Assert.True(fade.EndFlg());
		} finally {
			fade.Release();
		}
	}

	[Fact]
	public void VersionListReadsBack()
	{
		string dir = Path.Combine(Path.GetTempPath(), "tweenjson-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "save"));
		Host.PersistentDataPath = dir;
		try {
			NAFileSave a = new NAFileSave();
			a.VersionListLoad();
			VerList v = a.VersionList();
			v.ver = "2013111501";
			v.master.Add("master/storymst.dat");
			v.still.Add(new FileData { ver = "3", name = "still_0012" });
			v.still.Add(new FileData { ver = "1", name = "still_0013" });
			a.VersionListSave();

			NAFileSave b = new NAFileSave();
			b.VersionListLoad();
			VerList r = b.VersionList();
			Assert.Equal("2013111501", r.ver);
			Assert.Equal(new[] { "storymst.dat" }, r.master);
			Assert.Equal(2, r.still.Count);
			Assert.Equal("still_0013", r.still[1].name);
			Assert.Equal("1", r.still[1].ver);
			Assert.Empty(r.story);
		} finally {
			Directory.Delete(dir, true);
		}
	}

	// The user data fetched again (the campaign's or the reward check's refetch) repeats the owned
	// miteru and movie ids, and a login record without bonus entries is released.
	[Fact]
	public void UserInfoConvertedTwiceKeepsEachIdOnceAndReleases()
	{
		Hashtable table = Procurios.Public.JSON.JsonDecode("{\"retcode\": 0, \"retmsg\": \"\", \"retsubcode\": 0,"
			+ " \"miteruinfo\": [{\"miteruid\": \"3\"}], \"movieinfo\": [{\"movieid\": \"7\"}],"
			+ " \"logininfo\": {\"allcnt\": 1, \"addcnt\": 1}, \"clearinfo\": [{\"missionid\": 1001}]}") as Hashtable;
		UserInfoInterface user = new UserInfoInterface();
		user.ConvertData(table);
		user.ConvertData(table);
		Assert.Single(user.Miteru());
		Assert.Single(user.Movie());
		Assert.Equal(1001, user.Clear()[0].id);
		user.Release();
	}
}
