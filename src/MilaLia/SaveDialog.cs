/*
 * Runs the save confirmation as a two-step state machine on the shared CommonDialog. Open picks
 * one of three prompts: a large OK-only ticket notice when the play data's ticketType is set, a
 * large part-finished prompt when constructed with bFinish, and otherwise a small save question.
 * In step 0 Proc waits for an answer. Yes stores the current play data and saves it under its
 * label, and with bFinish it also marks the script finished. Proc then either closes at once or
 * reopens the dialog as an OK notice and moves to step 1, where a Yes result closes it.
 */
namespace MilaLia
{
    using PrileLin;

    public class SaveDialog : DialogBase
    {
        /// <summary>
        /// Holds 0 while the first answer is awaited and 1 while the follow-up OK notice is shown.
        /// Open resets it to 0.
        /// </summary>
        private byte m_step;
        private bool m_bFinish;
        /// <summary>
        /// Proc and Open compare this with 3 to pick the second-half wording. Any other value gets
        /// the first-half wording, which says a save is needed to read the second half.
        /// </summary>
        private int m_nLabel;

        public SaveDialog(bool bFinish, int nLabel)
        {
            this.m_nLabel = 1;
            this.m_bFinish = bFinish;
            this.m_nLabel = nLabel;
        }

        private void ButtonChange(byte type)
        {
        }

        public override void Close()
        {
            CommonDialog.Inst().Close();
        }

        public override void Init()
        {
            this.m_parent.name = "セーブ";
            base.Close();
        }

        public override bool IsDone(byte count)
        {
            this.Init();
            return true;
        }

        public override void Load(byte count)
        {
        }

        public override void Open()
        {
            if (GameState.GetScriptPlayData().ticketType)
            {
                CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
                // A tryalcnt above zero picks the ticket-used text. Zero or below picks the
                // out-of-tickets text.
                if (DataBase.Inst().User().User().tryalcnt > 0)
                {
                    CommonDialog.Inst().SetText(string.Empty, "物語券を1枚消費しました。\n\n自動セーブして終了します。");
                }
                else
                {
                    CommonDialog.Inst().SetText(string.Empty, "物語券が無くなりました。\n物語券は朝５時に配布されますが、\n購入したエピソードは\n読み放題になります。\n\n自動セーブして終了します。");
                }
            }
            else if (this.m_bFinish)
            {
                CommonDialog.Inst().Open(CommonDialog.emType.YesNo, CommonDialog.emSize.Large);
                CommonDialog.Inst().SetText((this.m_nLabel == 3) ? "後編が終わりました。\n\nセーブしますか？" : "前編が終わりました。\n\t後編を読むためには、\nここでセーブが必要です。\n\nセーブしますか？");
            }
            else
            {
                CommonDialog.Inst().Open(CommonDialog.emType.YesNo, CommonDialog.emSize.Small);
                CommonDialog.Inst().SetText("セーブしますか？");
            }
            this.m_step = 0;
            this.m_result = DialogBase.emResult.None;
        }

        protected override void OnButton(NAButton button)
        {
        }

        public override void Proc()
        {
            CommonDialog.Inst().Proc();
            if (this.m_step == 0)
            {
                if (CommonDialog.Inst().Result != DialogBase.emResult.None)
                {
                    string message = string.Empty;
                    if (CommonDialog.Inst().Result == DialogBase.emResult.Yes)
                    {
                        // The play data is stored on the save object before the labelled
                        // ScriptSave call is made.
                        NAFileSave.Inst().ScriptSave().scriptData = GameState.GetScriptPlayData();
                        if (this.m_bFinish)
                        {
                            message = (this.m_nLabel == 3) ? "後編が終わりました。" : "前編が終わりました。\n後編をお楽しみください！";
                            GameState.Scriptinish(true);
                        }
                        else
                        {
                            message = "セーブが完了しました";
                        }
                        NAFileSave.Inst().ScriptSave(GameState.GetScriptPlayData().label);
                    }
                    else if (CommonDialog.Inst().Result == DialogBase.emResult.No)
                    {
                        message = "セーブをキャンセルしました";
                    }
                    // In ticket mode without bFinish the dialog closes straight after any answer,
                    // with no follow-up notice. On every path m_result ends as Yes, whether the
                    // player answered Yes or No, so it marks completion rather than the answer.
                    if (GameState.GetScriptPlayData().ticketType && !this.m_bFinish)
                    {
                        CommonDialog.Inst().Close();
                        this.m_result = DialogBase.emResult.Yes;
                    }
                    else
                    {
                        CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Small);
                        CommonDialog.Inst().SetText(message);
                        // Moves to step 1. The reopened OK notice must report Yes before Proc
                        // closes it.
                        this.m_step = (byte) (this.m_step + 1);
                    }
                }
            }
            else if ((this.m_step == 1) && (CommonDialog.Inst().Result == DialogBase.emResult.Yes))
            {
                CommonDialog.Inst().Close();
                this.m_result = DialogBase.emResult.Yes;
            }
        }

        public override void Release()
        {
            base.Release();
        }
    }
}
