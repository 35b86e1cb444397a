using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using MilaLia;
using PrileLin;
using UnityEngine;
using Xunit;

// Buying game money: the game's start against the game server stand-in, then the purchase dialog
// opens, validates the products with the store (NAKPController over the HSP stand-in's
// payment) and buys one. The store answers unpaid; only this test's own switch makes it answer paid.
[Collection("UnityHost")]
public class BillingTests : InProcessServer
{
	public override void Dispose()
	{
		HSPPayment.TestPaid = false;
		base.Dispose();
	}

	// One frame as the Player and the scene manager run it; while a request is in flight, frames
	// take real time.
	private static void Frame(PurchaseGameMoneyDialog dialog)
	{
		Host.BeginFrame();
		Host.Update();
		if (dialog != null) dialog.Proc();
		Loading.Inst().Proc();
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

	// The game as main.Start and the start scenes leave it: the subsystems up, the member signed in
	// through NAHsp, master data, login and the user's data fetched. The data update is taken as
	// done: the saved data version is the server's.
	private void StartGame()
	{
		ResourceManager.Initialize();
		NAKPController.Initialize(NAKPDefine.AndroidLicenseKey);
		NAUtil.Init();
		NATouch.Initialize();
		CommonDialog.Inst().Load(0);
		Until(() => CommonDialog.Inst().IsDone(0));
		Loading.Inst().Load();
		Until(() => Loading.Inst().IsDone());
		Loading.Inst().Init();
		CommonSE.Inst().Load();
		Until(() => CommonSE.Inst().IsDone());
		CommonSE.Inst().Init();

		NAHsp.Init();
		NAHsp.Login();
		Until(() => NAHsp.LoginFlg());
		Assert.True(NAHsp.LoginSuccessFlg());
		NAFileSave.Inst().Version().file = m_server.DataVersion;
		DataBase.Inst().Master().Command(0);
		Request(DataBase.Type.Master);
		DataBase.Inst().Login().Command(0);
		Request(DataBase.Type.Login);
		DataBase.Inst().User().CreateUserItems();
		DataBase.Inst().User().Command(0);
		Request(DataBase.Type.User);
	}

	private static void Request(DataBase.Type type)
	{
		DataBase.Inst().Access(type, true);
		Until(() => DataBase.Inst().IsDone(true));
		Assert.Equal(0, DataBase.Inst().ErrorCode());
	}

	[Fact]
	public void GameMoneyPurchasePaidByTheStoreIsCredited()
	{
		StartGame();
		int silver = DataBase.Inst().User().User().silver;
		SceneMng scene = null;
		PurchaseGameMoneyDialog dialog = new PurchaseGameMoneyDialog(ref scene);
		dialog.Load(0);
		Until(() => dialog.IsDone(0));

		// Opening asks the age, then the server's products, then the store's validation.
		dialog.Open(PurchaseGameMoneyDialog.emType.Normal);
		Until(() => dialog.IsOpen, dialog);
		string shown = Shown();
		Assert.Contains("text \"100G\"", shown);
		Assert.Contains("text \"¥120\"", shown);
		Assert.Contains("text \"1200G\"", shown);

		// Paid by the test's own switch: the first product's G is credited, as the dialog does.
		HSPPayment.TestPaid = true;
		Press(dialog, (int)layOut_dialog_silver.btn_silver_waku_01);
		Until(() => NAKPController.GetPurchaseState() == NAKPController.emPurchaseState.Success, dialog);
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
}
