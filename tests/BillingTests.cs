using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using MilaLia;
using PrileLin;
using UnityEngine;
using Xunit;

// Buying game money: the game starts (main) against the game server stand-in, then the purchase
// dialog opens, validates the products with the store (NAKPController over the HSP stand-in's
// payment) and buys one. The store answers unpaid; only this test's own switch makes it answer paid.
[Collection("UnityHost")]
public class BillingTests : IDisposable
{
	private static GameServer.Server s_server;
	private readonly string m_dir;

	public BillingTests()
	{
		// The game reaches the server only through HTTP_PROXY, read once by the HTTP client.
		if (s_server == null) {
			s_server = new GameServer.Server(null);
			s_server.Log = s => { };
			Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + s_server.Start(0));
		}
		m_dir = Path.Combine(Path.GetTempPath(), "billingtests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_dir);
		Host.PersistentDataPath = m_dir;
	}

	public void Dispose()
	{
		HSPPayment.TestPaid = false;
		Host.Unload();
		Directory.Delete(m_dir, true);
	}

	// One frame as the Player runs it; while a request is in flight, frames take real time.
	private static void Frame(PurchaseGameMoneyDialog dialog)
	{
		Host.BeginFrame();
		Host.Update();
		if (dialog != null) dialog.Proc();
		Host.OnGUI();
		if (!Host.Idle) Thread.Sleep(5);
	}

	private static void Until(Func<bool> done, PurchaseGameMoneyDialog dialog = null)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done()) {
			Assert.True(sw.ElapsedMilliseconds < 30000, "timed out");
			Frame(dialog);
		}
	}

	private static string Shown()
	{
		StringWriter w = new StringWriter();
		Host.Dump(w);
		return w.ToString();
	}

	// A dialog's button, pressed as its layout reports a tap on it.
	private static void Press(DialogBase dialog, int id)
	{
		NALayOut layout = (NALayOut)typeof(DialogBase).GetField("m_layout", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
		MethodInfo onButton = dialog.GetType().GetMethod("OnButton", BindingFlags.NonPublic | BindingFlags.Instance);
		onButton.Invoke(dialog, new object[] { layout.GetButton(id) });
	}

	[Fact]
	public void GameMoneyPurchaseEndsUnpaidAndIsCreditedOnlyWhenTheStorePays()
	{
		// From the start to the title: sign-in, master data, login and the user's data.
		GameObject go = Host.LoadScene("LoadSoundObject", typeof(main));
		main game = (main)go.GetComponent(typeof(main));
		FieldInfo sceneField = typeof(main).GetField("m_scene", BindingFlags.NonPublic | BindingFlags.Instance);
		FieldInfo nowField = typeof(SceneMng).GetField("m_now", BindingFlags.NonPublic | BindingFlags.Instance);
		Until(() => sceneField.GetValue(game) != null && nowField.GetValue(sceneField.GetValue(game)) is SceneTitle);
		SceneMng scene = (SceneMng)sceneField.GetValue(game);
		int silver = DataBase.Inst().User().User().silver;

		PurchaseGameMoneyDialog dialog = new PurchaseGameMoneyDialog(ref scene);
		dialog.Load(0);
		Until(() => dialog.IsDone(0));

		// Opening asks the age, then the server's products, then the store's validation.
		dialog.Open(PurchaseGameMoneyDialog.emType.Normal);
		Until(() => dialog.IsOpen, dialog);
		string screen = Shown();
		Assert.Contains("text \"100G\"", screen);
		Assert.Contains("text \"¥120\"", screen);
		Assert.Contains("text \"1200G\"", screen);

		// The store answers unpaid: the dialog's failure message, the balance as it was.
		Press(dialog, (int)layOut_dialog_silver.btn_silver_waku_01);
		Until(() => NAKPController.GetPurchaseState() == NAKPController.emPurchaseState.Failure, dialog);
		Frame(dialog);
		Assert.Contains("通信に失敗しました。", Shown());
		Assert.Equal(silver, DataBase.Inst().User().User().silver);

		// OK on the message closes the purchase dialog too.
		Press(CommonDialog.Inst(), 4);
		Until(() => !dialog.IsOpen, dialog);

		// Paid by the test's own switch: the first product's G is credited, as the dialog does.
		HSPPayment.TestPaid = true;
		dialog.Open(PurchaseGameMoneyDialog.emType.Normal);
		Until(() => dialog.IsOpen, dialog);
		Press(dialog, (int)layOut_dialog_silver.btn_silver_waku_01);
		Until(() => NAKPController.GetPurchaseState() == NAKPController.emPurchaseState.Success, dialog);
		Frame(dialog);
		Assert.Equal(silver + 100, DataBase.Inst().User().User().silver);
	}

	[Fact]
	public void PurchaseOfAProductTheStoreDidNotValidateFails()
	{
		NAKPController.Initialize(NAKPDefine.AndroidLicenseKey);
		NAKPController.RequestProductValidation(new[] { "kh.gold.100" });
		for (int i = 0; i < 3; i++) Frame(null);
		Assert.Equal(NAKPController.emValidationState.Success, NAKPController.GetValidationState());

		HSPPayment.TestPaid = true;
		NAKPController.ProductPurchase("kh.gold.500", "10000001", string.Empty);
		Assert.Equal(NAKPController.emPurchaseState.Failure, NAKPController.GetPurchaseState());
	}

	[Fact]
	public void BillingWithoutALicenseKeyValidatesNothing()
	{
		NAKPController.Initialize(string.Empty);
		NAKPController.RequestProductValidation(new[] { "kh.gold.100" });
		for (int i = 0; i < 3; i++) Frame(null);
		Assert.Equal(NAKPController.emValidationState.Failure, NAKPController.GetValidationState());
	}
}
