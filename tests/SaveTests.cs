/*
 * Round-trips save data through NAFileSave: values are set on one instance and written, then read
 * by a fresh instance, so only what reached disk can match. The constructor points
 * Host.PersistentDataPath at a new temp directory, and Dispose deletes it, so files from one test
 * never reach another. The tests cover every file type below Type.Max, one story's script save
 * keyed by its label, and an option file too short to read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PrileLin;
using UnityEngine;
using Xunit;
using Version = PrileLin.Version;

// Save data: what NAFileSave writes, NAFileSave reads back the same.
// Application.persistentDataPath is global, so these share one collection with the other tests that set it.
[Collection("UnityHost")]
public class SaveTests : IDisposable
{
	private readonly string m_dir;

	public SaveTests()
	{
		// The Guid gives each test instance its own directory name, so tests never share save
		// files.
		m_dir = Path.Combine(Path.GetTempPath(), "savetests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_dir);
		// NAFileSave reads and writes under this path; the third test puts its short file at
		// save/option.dat below it.
		Host.PersistentDataPath = m_dir;
	}

	public void Dispose()
	{
		// The recursive delete also removes the save folder and every file the test wrote.
		Directory.Delete(m_dir, true);
	}

	/// <summary>
	/// Builds a flag map where even keys map to true and odd keys to false, so both values get
	/// round-tripped. For example, Flags(2, 7, 9) gives {2: true, 7: false, 9: true}, and Flags()
	/// gives an empty map. A repeated key makes Add throw.
	/// </summary>
	private static Dictionary<int, bool> Flags(params int[] keys)
	{
		var d = new Dictionary<int, bool>();
		for (int i = 0; i < keys.Length; i++) d.Add(keys[i], (keys[i] & 1) == 0);
		return d;
	}

	[Fact]
	public void EverySaveFileReadsBackEqual()
	{
		var a = new NAFileSave();
		Version v = a.Version();
		v.app = "2015111201"; v.file = "2013111501";
		v.uid = "u-12"; v.sno = "さつき"; v.address = "a@example"; v.app_url = "http://app"; v.db_url = "db.example";
		Option o = a.Option();
		o.bgm = 7; o.se = 0; o.voice = 10; o.vib = false; o.msg = 3;
		Menu m = a.Menu();
		m.menu = Flags(2, 7, 9); m.mainStory = Flags(1); m.epilogue = Flags(); m.sequel = Flags(3, 4);
		m.extra = Flags(5); m.top = Flags(0, 1); m.shop = Flags(11); m.gacha = Flags(12, 13);
		var c = new Collection();
		c.still = Flags(1, 2); c.film = Flags(); c.voice = Flags(3); c.sp = Flags(4, 5, 6);
		// Key 4 holds an untouched Collection, so an entry whose fields were never set must also
		// come back.
		m.collection = new Dictionary<int, Collection> { { 1, c }, { 4, new Collection() } };
		var t = new CollectionTab();
		t.tab = Flags(8, 11);
		m.collectionTab = new Dictionary<int, CollectionTab> { { 1, t } };
		m.movie = false; m.voicegachaHelp = true; m.minigachaHelp = true;
		a.GachaTime("2015/11/12 10:00:00");
		a.ClerInfo().AddRange(new[] { 3, 1002 });
		// Writes each file type from 0 up to, but not including, Max. The load below uses a new
		// instance, so nothing can come from memory.
		for (int i = 0; i < (int)NAFileSave.Type.Max; i++) a.FileSave((NAFileSave.Type)i);

		var b = new NAFileSave();
		for (int i = 0; i < (int)NAFileSave.Type.Max; i++) b.FileLoad((NAFileSave.Type)i);

		Version bv = b.Version();
		Assert.Equal(new[] { v.app, v.file, v.uid, v.sno, v.address, v.app_url, v.db_url },
			new[] { bv.app, bv.file, bv.uid, bv.sno, bv.address, bv.app_url, bv.db_url });
		Option bo = b.Option();
		Assert.Equal((o.bgm, o.se, o.voice, o.vib, o.msg), (bo.bgm, bo.se, bo.voice, bo.vib, bo.msg));
		Menu bm = b.Menu();
		Assert.Equal(m.menu, bm.menu);
		Assert.Equal(m.mainStory, bm.mainStory);
		Assert.Equal(m.epilogue, bm.epilogue);
		Assert.Equal(m.sequel, bm.sequel);
		Assert.Equal(m.extra, bm.extra);
		Assert.Equal(m.top, bm.top);
		Assert.Equal(m.shop, bm.shop);
		Assert.Equal(m.gacha, bm.gacha);
		// Assert.Equal compares the keys as a sequence, so they must come back as 1 then 4, in
		// that order.
		Assert.Equal(new[] { 1, 4 }, bm.collection.Keys);
		foreach (var pair in m.collection)
		{
			Collection bc = bm.collection[pair.Key];
			Assert.Equal(pair.Value.still, bc.still);
			Assert.Equal(pair.Value.film, bc.film);
			Assert.Equal(pair.Value.voice, bc.voice);
			Assert.Equal(pair.Value.sp, bc.sp);
		}
		Assert.Equal(new[] { 1 }, bm.collectionTab.Keys);
		Assert.Equal(t.tab, bm.collectionTab[1].tab);
		Assert.Equal((m.movie, m.voicegachaHelp, m.minigachaHelp), (bm.movie, bm.voicegachaHelp, bm.minigachaHelp));
		Assert.Equal(a.GachaTime(), b.GachaTime());
		Assert.Equal(a.ClerInfo(), b.ClerInfo());
	}

	[Fact]
	public void ScriptSaveReadsBackEqual()
	{
		var a = new NAFileSave();
		ScriptSave s = a.ScriptSave();
		var d = new ScriptPlayData();
		d.Heroine = 1; d.Kind = 2; d.No = 6; d.Part = 3; d.Branch = 1; d.NextNo = 6; d.NextPart = 4; d.NextBranch = 2;
		d.flg = 1; d.label = "sat_main_06"; d.no = 9; d.type = 2; d.id = 301; d.cnt = -1; d.line = 1234; d.state = 5;
		d.finish = true; d.voiceType = true;
		d.tagData = new List<string> { "bg,01", "chara,さつき,02" };
		s.scriptData = d;
		s.param = new Select();
		s.param.sel = new Dictionary<string, int> { { "sel_01_1_2", 1 }, { "sel_02_1_0", 3 } };
		s.log = new List<string> { "一行目", "second line" };
		// The record is stored under the story label, and ScriptLoad below must use the same label
		// to find it.
		a.ScriptSave("sat_main_06");

		var b = new NAFileSave();
		b.ScriptLoad("sat_main_06");
		ScriptPlayData r = b.ScriptSave().scriptData;
		Assert.Equal(new object[] { d.Heroine, d.Kind, d.No, d.Part, d.Branch, d.NextNo, d.NextPart, d.NextBranch, d.flg, d.label,
				d.no, d.type, d.id, d.cnt, d.line, d.state, d.finish, d.voiceType },
			new object[] { r.Heroine, r.Kind, r.No, r.Part, r.Branch, r.NextNo, r.NextPart, r.NextBranch, r.flg, r.label,
				r.no, r.type, r.id, r.cnt, r.line, r.state, r.finish, r.voiceType });
		Assert.Equal(d.tagData, r.tagData);
		Assert.Equal(s.param.sel, b.ScriptSave().param.sel);
		Assert.Equal(s.log, b.ScriptSave().log);
		// isStoryFinish reads the finish flag and No/Part from the same record.
		Assert.True(b.isStoryFinish("sat_main_06"));
		Assert.Equal((6, 3), (b.getNo(), b.getPart()));
	}

	[Fact]
	public void ShortOptionFileGivesTheDefaults()
	{
		Directory.CreateDirectory(Path.Combine(m_dir, "save"));
		// Three bytes is fewer than the five Option fields.
		File.WriteAllBytes(Path.Combine(m_dir, "save", "option.dat"), new byte[] { 9, 9, 9 });

		var f = new NAFileSave();
		f.FileLoad(NAFileSave.Type.Option);

		Option o = f.Option();
		// The defaults 2, 4, 10, true, 1 replace even the first three bytes of 9s. So a short file
		// is dropped whole rather than read in part.
		Assert.Equal(((byte)2, (byte)4, (byte)10, true, (byte)1), (o.bgm, o.se, o.voice, o.vib, o.msg));
	}
}
