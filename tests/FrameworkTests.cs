using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using MilaLia;
using PrileLin;
using UnityEngine;
using Xunit;

// The game's framework classes: touch input, the resource cache, layouts, headers and updates.
public class FrameworkTests
{
	// One frame of input as the Player feeds it: the mouse in Unity screen pixels (y up).
	private static void Frame(float x, float y, bool pressed)
	{
		Host.BeginFrame();
		// Host.Mouse is given Screen.height - y, so on a 640-high screen y 200 is passed as 440,
		// and NATouch reports it back as 200.
		Host.Mouse(x, Screen.height - y, pressed);
		NATouch.Update();
	}

	// Polls until done, as a scene does once a frame.
	private static void Poll(Action proc, Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done()) {
			// The assert inside the loop fails the test after 10 seconds instead of letting a poll
			// that never ends hang the run.
			Assert.True(sw.ElapsedMilliseconds < 10000, "timed out");
			proc();
		}
	}

	[Fact]
	public void TapIsPressHeldReleaseAtItsPosition()
	{
		// At the design size of 1136 by 640, screen pixels and design pixels are the same, so
		// positions come back unchanged.
		Host.SetScreen(1136, 640);
		NATouch.Initialize();

		Frame(300, 200, true);
		Assert.Equal(NATouch.TOUCH_PRESS, NATouch.GetAction());
		Assert.Equal(300f, NATouch.GetPos().x);
		Assert.Equal(200f, NATouch.GetPos().y);

		// A held button keeps reporting TOUCH_MOVE even when the position does not change.
		Frame(300, 200, true);
		Assert.Equal(NATouch.TOUCH_MOVE, NATouch.GetAction(0));
		Frame(300, 200, true);
		Assert.Equal(NATouch.TOUCH_MOVE, NATouch.GetAction(0));

		Frame(300, 200, false);
		Assert.Equal(NATouch.NAACTION_END, NATouch.GetAction(0));
		Assert.Equal(300f, NATouch.GetPos(0).x);
		Assert.Equal(200f, NATouch.GetPos(0).y);

		// With nothing held after the release frame, the action falls back to 0.
		Frame(300, 200, false);
		Assert.Equal(0, NATouch.GetAction(0));
	}

	[Fact]
	public void DragReportsMovementInDesignPixelsOnAnyScreen()
	{
		// A screen twice the design size: screen pixels halve into design pixels.
		Host.SetScreen(2272, 1280);
		NATouch.Initialize();
		Frame(200, 400, true);
		// The first pressed frame has no earlier position, so the movement is 0.
		Assert.Equal(0f, NATouch.GetMovePos(0).x);
		Frame(240, 360, true);
		// The screen goes back to the design size before the reads, so the test expects positions
		// already converted when the frame ran: 240 by 360 halves to 120 by 180, the old x 200 to
		// 100, giving a move of 20 and -20.
		Host.SetScreen(1136, 640);

		Assert.Equal(NATouch.NAACTION_MOVE, NATouch.GetAction(0));
		Assert.Equal(120f, NATouch.GetPos(0).x);
		Assert.Equal(180f, NATouch.GetPos(0).y);
		Assert.Equal(100f, NATouch.GetOldPos(0).x);
		Assert.Equal(20f, NATouch.GetMovePos(0).x);
		Assert.Equal(-20f, NATouch.GetMovePos(0).y);
	}

	// The settings' effects knob held past the bar's end: the step to 10 is applied to the sounds,
	// and 11 never is (the level stays at 10).
	[Fact]
	public void EffectsSliderAppliesEachLevelUpToTenAndNoMore()
	{
		Host.SetScreen(1136, 640);
		NATouch.Initialize();
		ResourceManager.Initialize();
		NAFileSave.Inst().Option().se = 9;
		CommonSE.Inst().Load();
		Poll(() => { }, CommonSE.Inst().IsDone);
		CommonSE.Inst().Init();
		SettingDialog dialog = new SettingDialog();
		dialog.Load(0);
		Poll(() => { }, () => dialog.IsDone(0));
		dialog.Open();
		// m_volume is private, so it is read by reflection to see the volume actually applied to
		// the sounds.
		FieldInfo volume = typeof(CommonSE).GetField("m_volume", BindingFlags.NonPublic | BindingFlags.Instance);

		// The knob of level 9 is at 430 + 9 * 48.
		Frame(862, 290, true);
		dialog.Proc();
		for (int i = 0; i < 3; i++) {
			// x 1000 lies past the bar's end; on each of the three frames the level must stay 10
			// and the applied volume 1.
			Frame(1000, 290, true);
			dialog.Proc();
			Assert.Equal(1f, (float)volume.GetValue(CommonSE.Inst()));
			Assert.Equal(10, NAFileSave.Inst().Option().se);
		}
		Frame(1000, 290, false);
		dialog.Release();
	}

	[Fact]
	public void CachedMaterialIsCountedAndFreedWithItsLastUser()
	{
		ResourceManager.Initialize();
		string file = "Texture/test/counted.unity3d";
		Material mat = new Material(Shader.Find("Unlit/Transparent"));
		ResourceManager.AddResource(file, mat);
		// A second user finds it and counts itself in, as NAFileMng does.
		Assert.Same(mat, ResourceManager.SearchMaterial(file));
		// The material now has two users, so the first DelMaterial only drops the count and the
		// second removes it from the cache.
		ResourceManager.incrementCountObject(file);

		ResourceManager.DelMaterial(file, false);
		Assert.Same(mat, ResourceManager.SearchMaterial(file));
		ResourceManager.DelMaterial(file, false);
		Assert.Null(ResourceManager.SearchMaterial(file));
	}

	[Fact]
	public void FixedMaterialSurvivesReleaseUntilForced()
	{
		ResourceManager.Initialize();
		string fix = "Texture/test/fixed.unity3d";
		string other = "Texture/test/scene.unity3d";
		ResourceManager.AddResource(fix, new Material(Shader.Find("Unlit/Transparent")));
		ResourceManager.AddResource(other, new Material(Shader.Find("Unlit/Transparent")));
		// Only fix is marked, so Release drops other while fix survives both it and an unforced
		// DelMaterial; only DelMaterial with true removes it.
		ResourceManager.setFix(fix, true);

		ResourceManager.DelMaterial(fix, false);
		ResourceManager.Release();
		Assert.NotNull(ResourceManager.SearchMaterial(fix));
		Assert.Null(ResourceManager.SearchMaterial(other));

		ResourceManager.DelMaterial(fix, true);
		Assert.Null(ResourceManager.SearchMaterial(fix));
	}

	[Fact]
	public void LayoutFileIsReadIntoItsTexturesPartsAndButtons()
	{
		// Two textures; a plain mesh on the second one and a button on the first; one button record.
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		// Three int counts head the file, matching the two textures, the two parts and the one
		// button record written below.
		w.Write(2); w.Write(2); w.Write(1);
		Tex(w, 0, "common/bg");
		Tex(w, 1, "common/parts");
		// common/parts has index 1 and button -1, which the test reads back as textureID 1 with no
		// button.
		Part(w, "common/parts", 0, 0, 1136, 640, 0, 0, -1);
		Part(w, "common/bg", 600, 400, 120, 40, 10, 20, 0);
		// Of the four shorts after the byte, the first, second and fourth are checked back as onU,
		// onV and ngV.
		w.Write((byte)1); w.Write((short)10); w.Write((short)60); w.Write((short)10); w.Write((short)100);
		string path = Path.Combine(Application.persistentDataPath, "test_layout.lda");
		ResourceManager.Initialize();
		File.WriteAllBytes(path, ms.ToArray());

		NAFile file = new NAFile();
		file.LocalNet(path, "test_layout.lda");
		Poll(() => { }, () => file.ConectState());
		LayoutData data = file.GetLayoutData();

		Assert.Equal("common/bg", data.TextureLists[0].file);
		Assert.Equal(2, data.TextureDatas.Count);
		LayoutData.TextureData mesh = data.TextureDatas[0];
		Assert.True(mesh.buttonID < 0);
		Assert.Equal(1, mesh.textureID);
		LayoutData.TextureData part = data.TextureDatas[1];
		Assert.Equal(0, part.textureID);
		Assert.Equal(600, part.x);
		Assert.Equal(400, part.y);
		Assert.Equal(120, part.w);
		Assert.Equal(40, part.h);
		Assert.Equal(10, part.u);
		Assert.Equal(20, part.v);
		// sx comes from the scale of 1.0 written as a double, and priority from the depth byte 5
		// in Part.
		Assert.Equal(1f, part.sx);
		Assert.Equal(5, part.priority);
		Assert.True(part.visible);
		LayoutData.ButtonList button = data.ButtonLists[part.buttonID];
		Assert.Equal(10, button.onU);
		Assert.Equal(60, button.onV);
		Assert.Equal(100, button.ngV);
		file.Release();
	}

	private static void Tex(BinaryWriter w, byte idx, string name)
	{
		w.Write(idx);
		w.Write(Encoding.UTF8.GetByteCount(name));
		w.Write(Encoding.UTF8.GetBytes(name));
	}

	private static void Part(BinaryWriter w, string tex, int x, int y, short width, short height, short u, short v, short button)
	{
		w.Write(Encoding.UTF8.GetByteCount(tex));
		w.Write(Encoding.UTF8.GetBytes(tex));
		// y is written before x, so the reader must take them in that order for part.x to come
		// back as 600 and part.y as 400.
		w.Write(y); w.Write(x);
		w.Write((short)0);			// rotation
		w.Write((byte)5);			// depth
		w.Write(width); w.Write(height); w.Write(u); w.Write(v);
		w.Write((short)1); w.Write((short)1);	// divisions
		w.Write(1.0); w.Write(1.0);	// scale
		w.Write((byte)0);			// depth test
		w.Write(button);
	}

	[Fact]
	public void StillHeaderIsReadFromPersistentData()
	{
		string dir = Path.Combine(Application.persistentDataPath, "still", "header");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "st_TEST_01.dat"), "{\"file\":\"script/still/st_TEST_01\",\"img0\":\"Texture/still/st_TEST_01\"}");

		ResourceManager.Initialize();
		HeaderLoad header = new HeaderLoad();
		// The path is relative to the persistent data folder where the file was written above;
		// header.Proc is polled until EndFlg.
		header.LoadFile(HeaderLoad.Type.Still, "still/header/st_TEST_01.dat", false);
		Poll(header.Proc, header.EndFlg);

		Assert.Equal("script/still/st_TEST_01", header.Still().file);
		Assert.Equal("Texture/still/st_TEST_01", header.Still().img0);
		header.Release();
	}

	private static string Zip(string folder, string name, string entry, string text)
	{
		string zip = Path.Combine(folder, name);
		using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create)) {
			using (StreamWriter sw = new StreamWriter(archive.CreateEntry(entry).Open())) {
				sw.Write(text);
			}
		}
		return zip;
	}

	[Fact]
	public void ZipIsFetchedAndUnpackedIntoPersistentData()
	{
		// A fresh folder under a new GUID keeps each run's zips apart.
		string src = Path.Combine(Path.GetTempPath(), "zipsrc-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(src);
		string zip = Zip(src, "pack_test01.zip", "cd/header/vo_TEST_01.dat", "{\"file\":\"sound/voice/TEST/01\"}");

		NAFileUpData update = new NAFileUpData();
		update.LoadZipStart(new Uri(zip).AbsoluteUri, false);
		Poll(update.Proc, update.EndFlg);

		Assert.False(update.ErrorFlg());
		Assert.Equal(100, update.Progress());
		string data = Application.persistentDataPath;
		Assert.Equal("{\"file\":\"sound/voice/TEST/01\"}", File.ReadAllText(Path.Combine(data, "cd", "header", "vo_TEST_01.dat")));
		// The entry lands under persistent data with its folders, and the downloaded zip is not
		// left there.
		Assert.False(File.Exists(Path.Combine(data, "pack_test01.zip")));
		update.Release();
	}

	[Fact]
	public void FailedDownloadLatchesAnErrorThatErrorUnlockRetries()
	{
		string src = Path.Combine(Path.GetTempPath(), "zipsrc-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(src);
		// The zip does not exist yet, so the first fetch ends with an error.
		string url = new Uri(Path.Combine(src, "pack_test02.zip")).AbsoluteUri;

		NAFileUpData update = new NAFileUpData();
		update.LoadZipStart(url, false);
		Poll(update.Proc, update.EndFlg);
		Assert.True(update.ErrorFlg());
		Assert.True(update.Progress() < 100);

		// The file is there now; the retry fetches it without a new start.
		Zip(src, "pack_test02.zip", "still/header/st_TEST_02.dat", "{}");
		// ErrorUnlock clears the latched error and EndFlg goes false, so polling the same update
		// fetches again.
		update.ErrorUnlock();
		Assert.False(update.EndFlg());
		Poll(update.Proc, update.EndFlg);

		Assert.False(update.ErrorFlg());
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "still", "header", "st_TEST_02.dat")));
		update.Release();
	}
}
