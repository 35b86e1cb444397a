using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Jobs of reading a story and of the settings: a bought story downloaded
// and read with its pages, choice, auto, hold-to-skip, backlog and settings, saved in the middle,
// continued at the next start, read to its ending and the result's next step; the volumes and the
// text speed saved and read back at the next start. Each through the Player running `main` against
// the server stand-in (GameRun).
public class JobsStoryTests
{
	// The voiceless edition bought for 200 G, its reward closed, START: the story's data is
	// downloaded, OK reads it.
	private const string BUY_AND_START = @"
tap 844 512
wait 30
tap 437 415
wait 60
tap 568 516
wait 60
tap 196 512
wait 200
dump
tap 568 560
wait 300
";

	// Menu: the other menu, then its settings button (layout button 4).
	private const string TO_SETTINGS = @"
tap 748 580
wait 200
tap 562 170
wait 60
";

	// One part of the story stand-in read to its end, then the result's save prompt answered Yes and
	// its message closed.
	private const string READ_PART = GameRun.ToPartEnd + "tap 437 415\nwait 30\ntap 568 415\nwait 60\n";

	// The next part's card shown, then the part read.
	private static string Parts(int n)
	{
		return string.Concat(Enumerable.Repeat("wait 240\n" + READ_PART, n));
	}

	// The story is downloaded and read: a page with its background and character, auto on
	// up to the choice, the backlog, the text speed set from the story menu, a save at the choice.
	// At the next start CONTINUE comes back to that choice; hold-to-skip reads on to the part's
	// end, whose result saves and goes on to the next part's card, and after the chapter's 10th part
	// to the next chapter's; the last part of the last (5th) chapter is the file of the ending
	// reached, its ending screen is held (3 s of the clock) before the save prompt, the server hears
	// the story was read, and the story select follows.
	[Fact]
	public void AStoryIsDownloadedReadSavedContinuedAndFinished()
	{
		using (GameRun run = new GameRun()) {
			List<string> dumps = GameRun.Dumps(run.Play(GameRun.FirstRunToMenu + GameRun.MenuToMainStory + BUY_AND_START + @"
dump
tap 976 495
wait 60
dump
tap 203 595
wait 30
dump
tap 568 592
wait 20
tap 976 587
wait 20
tap 976 311
wait 60
tap 845 448
wait 5
tap 568 536
wait 20
tap 976 403
wait 30
tap 437 415
wait 30
dump
tap 568 415
wait 30
"));
			Assert.Contains("\"完了\"", dumps[0]);
			Assert.True(File.Exists(Path.Combine(run.Data, "script", "YMT", "HON", "YMTHON_01_01A.nasb")));
			Assert.Contains("tex bg_001", dumps[1]);
			Assert.Contains("tex m_ymt_cos_01", dumps[1]);
			Assert.Contains("\"花子、おはよう。\"", dumps[1]);
			Assert.DoesNotContain("\"屋上へ行く\"", dumps[1]);
			Assert.Contains("\"屋上へ行く\"", dumps[2]);
			Assert.Contains("\"ヤマト\\n花子、おはよう。\\n放課後はどうする？\"", dumps[3]);
			Assert.Contains("\"セーブが完了しました\"", dumps[4]);
			Assert.True(File.Exists(Path.Combine(run.Data, "save", "script", GameRun.MainStory + ".dat")));
			Assert.Equal(3, File.ReadAllBytes(Path.Combine(run.Data, "save", "option.dat"))[4]);

			dumps = GameRun.Dumps(run.Play(GameRun.LaterStartToMenu + GameRun.MenuToMainStory + @"
tap 412 512
wait 300
dump
tap 568 141
wait 5
hold 568 400 40
wait 100
dump
tap 437 415
wait 30
tap 568 415
wait 60
dump
" + Parts(9) + "dump\n" + Parts(39) + "wait 240\n" + GameRun.ToPartEnd + @"dump
sleep 3.2
wait 30
dump
tap 437 489
wait 30
tap 568 415
wait 60
dump
tap 568 516
wait 200
dump
", frames: 40000));
			Assert.Contains("\"屋上へ行く\"", dumps[0]);
			Assert.Contains("\"セーブしますか？\"", dumps[1]);
			Assert.Contains("tex txt_str_next", dumps[1]);
			Assert.Contains("\"パート2\"", dumps[2]);
			Assert.Contains("tex txt_str_02", dumps[3]);
			Assert.Contains("tex bg_end_00", dumps[4]);
			Assert.DoesNotContain("セーブしますか？", dumps[4]);
			Assert.Contains("前編が終わりました。", dumps[5]);
			Assert.Contains("\"思い出開放\"", dumps[6]);
			Assert.Contains("tex story_choice", dumps[7]);
			Assert.Contains(GameRun.MainStory, run.Account()["read"].ToJsonString());
		}
	}

	// A story with a save started over from START warns that a save in the story will
	// overwrite it; No stays on the story's page.
	[Fact]
	public void StartingOverASavedStoryWarnsBeforeOverwriting()
	{
		using (GameRun run = new GameRun()) {
			run.Play(GameRun.FirstRunToMenu + GameRun.MenuToMainStory + BUY_AND_START + @"
tap 976 587
wait 20
tap 976 403
wait 30
tap 437 415
wait 30
tap 568 415
wait 30
");
			List<string> dumps = GameRun.Dumps(run.Play(GameRun.LaterStartToMenu + GameRun.MenuToMainStory + @"
tap 196 512
wait 30
dump
tap 699 489
wait 60
dump
"));
			Assert.Contains("既存のデータに上書きされます", dumps[0]);
			Assert.Contains("tex story_explanation", dumps[1]);
			Assert.DoesNotContain("既存のデータに上書きされます", dumps[1]);
		}
	}

	// From the other menu, the music slider dragged past its top, the effects slider past
	// its bottom, the voice slider to the middle and the fastest text speed; closing saves them,
	// and at the next start the dialog opens with the knobs where they were left.
	[Fact]
	public void SettingsAreSavedAndReadBackAtTheNextStart()
	{
		using (GameRun run = new GameRun()) {
			List<string> dumps = GameRun.Dumps(run.Play(GameRun.FirstRunToMenu + TO_SETTINGS + @"
dump
drag 526 210 1000 210
wait 5
drag 622 290 300 290
wait 5
drag 910 372 670 372
wait 5
tap 845 448
wait 5
tap 568 536
wait 30
"));
			Assert.Contains("pos (526, 210, 7)  size 48x48  tex setting_dialog", dumps[0]);
			Assert.Equal(new byte[] { 10, 0, 5, 1, 3 }, File.ReadAllBytes(Path.Combine(run.Data, "save", "option.dat")));

			dumps = GameRun.Dumps(run.Play(GameRun.LaterStartToMenu + TO_SETTINGS + "dump\n"));
			Assert.Contains("pos (910, 210, 7)  size 48x48  tex setting_dialog", dumps[0]);
			Assert.Contains("pos (430, 290, 7)  size 48x48  tex setting_dialog", dumps[0]);
			Assert.Contains("pos (670, 372, 7)  size 48x48  tex setting_dialog", dumps[0]);
		}
	}

	// Settings changed but the dialog never closed (the app ended with it open) are not
	// saved: the next start shows the defaults.
	[Fact]
	public void SettingsLeftOpenAreNotSaved()
	{
		using (GameRun run = new GameRun()) {
			run.Play(GameRun.FirstRunToMenu + TO_SETTINGS + "drag 526 210 1000 210\nwait 5\ntap 845 448\nwait 5\n");
			Assert.False(File.Exists(Path.Combine(run.Data, "save", "option.dat")));

			List<string> dumps = GameRun.Dumps(run.Play(GameRun.LaterStartToMenu + TO_SETTINGS + "dump\n"));
			Assert.Contains("pos (526, 210, 7)  size 48x48  tex setting_dialog", dumps[0]);
		}
	}
}
