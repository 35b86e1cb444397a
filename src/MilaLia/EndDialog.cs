/*
 * Runs a yes/no quit confirmation on the shared CommonDialog singleton. Open shows the prompt and
 * clears m_result. The caller must then call Proc each frame; once the shared dialog reports Yes
 * or No, Proc copies that answer into m_result and closes the dialog.
 */
namespace MilaLia
{
    using PrileLin;

    public class EndDialog : DialogBase
    {
        public override void Close()
        {
            CommonDialog.Inst().Close();
        }

        private void ButtonChange(byte type)
        {
        }

        public override void Init()
        {
            this.m_parent.name = "終了";
            base.Close();
        }

        /// <summary>
        /// Loading finishes on the first poll. IsDone runs Init, which names the parent and calls
        /// the base Close, then reports done at once.
        /// </summary>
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
            CommonDialog.Inst().Open(CommonDialog.emType.YesNo, CommonDialog.emSize.Small);
            CommonDialog.Inst().SetText("終了しますか？");
            // Resetting m_result means a caller polling it sees None until a button is pressed,
            // even when the dialog was used before.
            this.m_result = DialogBase.emResult.None;
        }

        protected override void OnButton(NAButton button)
        {
        }

        public override void Proc()
        {
            CommonDialog.Inst().Proc();
            if (CommonDialog.Inst().Result != DialogBase.emResult.None)
            {
                if (CommonDialog.Inst().Result == DialogBase.emResult.Yes)
                {
                    this.m_result = DialogBase.emResult.Yes;
                    CommonDialog.Inst().Close();
                }
                else if (CommonDialog.Inst().Result == DialogBase.emResult.No)
                {
                    this.m_result = DialogBase.emResult.No;
                    CommonDialog.Inst().Close();
                }
            }
        }

        public override void Release()
        {
            base.Release();
        }
    }
}
