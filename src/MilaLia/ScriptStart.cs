/*
 * Shows a chapter title card before a story script starts. It loads a layout and one title texture
 * chosen from story type and chapter, and draws a chapter and part label. It then stops the
 * background music, fades in, holds for 2 seconds, fades out and hands over to the Script scene
 * with the gacha info it was given. Each step swaps m_mainFunc, which Proc calls each frame.
 */
namespace MilaLia
{
    using PrileLin;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    public class ScriptStart : Scene
    {
        private GameObject m_parent;
        private NALayOut m_layout;
        private NATextMesh m_text;
        private Type m_type;
        private float m_time;
        private NAFileMng m_file;
        private GachaInfo m_gachaInfo;
        private bool m_bFromResult;
        private NATextMesh m_chapterTextMesh;

        public ScriptStart(SceneMng scene, GachaInfo gachaInfo, bool bFromResult)
        {
            this.m_scene = scene;
            this.m_gachaInfo = gachaInfo;
            this.m_bFromResult = bFromResult;
        }

        /// <summary>
        /// Runs once the scene manager reports at least one completed load step. Only mesh 1 gets
        /// the title material, while mesh 2 positions the label.
        /// </summary>
        public override void Init()
        {
            if (this.m_scene.GetLoadCount() >= 1)
            {
                this.m_file.SetSelect(0);
                this.m_layout.GetMesh(1).ChangeMaterial(this.m_file.GetMaterial());
                if (this.m_chapterTextMesh == null)
                {
                    this.m_chapterTextMesh = new NATextMesh();
                    this.m_chapterTextMesh.SetPositionToNAMesh(this.m_layout.GetMesh(2), NATextMesh.AnchorType.CENTER_MID, false);
                }
                this.m_chapterTextMesh.Visible(false);
                string label = GameState.GetScriptPlayData().label;
                COMMDefine.StoryType type = NAUtil.CheckStoryType(GameState.GetScriptPlayData().label);
                StringBuilder builder = new StringBuilder();
                // Prologue cards show chapter and part, main volume cards show the part, and other
                // types show no label.
                if (type == COMMDefine.StoryType.Prologue)
                {
                    builder.Append("第");
                    builder.Append(GameState.GetScriptPlayData().No.ToString());
                    builder.Append("話　");
                    builder.Append("パート");
                    builder.Append(GameState.GetScriptPlayData().Part.ToString());
                }
                else if (type == COMMDefine.StoryType.MainVolume)
                {
                    builder.Append("パート");
                    builder.Append(GameState.GetScriptPlayData().Part.ToString());
                }
                if (builder.Length > 0)
                {
                    this.m_chapterTextMesh.Visible(true);
                    this.m_chapterTextMesh.Align(1);
                    this.m_chapterTextMesh.Pos(new Vector2(0.5f, 0.6f));
                    this.m_chapterTextMesh.Draw(builder.ToString());
                    this.m_chapterTextMesh.FontSize(20f);
                    this.m_chapterTextMesh.ColorChange(new Color(0.455f, 0.463f, 0.475f));
                }
                CommonBGM.Inst().Stop();
                this.m_mainFunc = new CommonFunc(this.FadeIn);
            }
        }

        /// <summary>
        /// Step 0 waits for the layout and advances the load count; step 1 pumps the texture loader
        /// until it finishes.
        /// </summary>
        public override bool IsDone(byte count)
        {
            switch (count)
            {
                case 0:
                    if (this.m_layout.FileWait())
                    {
                        this.m_scene.OneMoreLoad();
                        return true;
                    }
                    break;

                case 1:
                    this.m_file.Proc();
                    if (this.m_file.EndFlg())
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Builds the title texture name as txt_str_ plus a suffix. Mini, sample and single-chapter
        /// stories use "start", prologues use "00", and the last chapter uses "final" unless the
        /// master label is 1. Every other chapter uses its two-digit number.
        /// </summary>
        private void LoadMaterial()
        {
            string label = GameState.GetScriptPlayData().label;
            NADebug.Log("label:" + label);
            string prefix = "Texture/start_end/";
            COMMDefine.StoryType type = NAUtil.CheckStoryType(label);
            this.m_file = new NAFileMng();
            string item = "txt_str_";
            string str3 = string.Empty;
            if ((type == COMMDefine.StoryType.Mini) || (type == COMMDefine.StoryType.Sample))
            {
                str3 = "start";
            }
            else if (type == COMMDefine.StoryType.Prologue)
            {
                str3 = "00";
            }
            else
            {
                // Takes the first master entry whose storytype matches; it must exist and contain
                // the current label.
                StoryMst mst = null;
                List<StoryMst> list = DataBase.Inst().Master().Story();
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].storytype == ((int) type))
                    {
                        mst = list[i];
                        break;
                    }
                }
                int chaptercnt = mst.storyList[label].chaptercnt;
                int partcnt = mst.storyList[label].partcnt;
                if (chaptercnt == 1)
                {
                    str3 = "start";
                }
                else
                {
                    byte no = GameState.GetScriptPlayData().No;
                    NADebug.Log("now_chapter:" + no);
                    NADebug.Log("chaptercnt:" + chaptercnt);
                    if (no >= chaptercnt && mst.storyList[label].label != 1)
                    {
                        str3 = "final";
                    }
                    else
                    {
                        // Pads one-digit chapter numbers: chapter 3 gives "03", while chapter 12
                        // stays "12".
                        string str4 = no.ToString();
                        if (str4.Length <= 1)
                        {
                            str4 = "0" + str4;
                        }
                        str3 = str4;
                    }
                }
            }
            string str5 = prefix + item + str3;
            NADebug.Log("material_path:" + str5);
            this.m_file.Add(str5);
            this.m_file.LoadStart(false, 0);
        }

        public override void Load(byte count)
        {
            switch (count)
            {
                case 0:
                    this.m_layout = new NALayOut();
                    this.m_layout.FileLoad("ui/str_end/story_str_end", new NAButtonFunc(this.OnButton), false);
                    break;

                case 1:
                    this.LoadMaterial();
                    break;
            }
        }

        public override void Release()
        {
            if (this.m_layout != null)
            {
                this.m_layout.Release();
                this.m_layout = null;
            }
            if (this.m_file != null)
            {
                this.m_file.Release();
                this.m_file = null;
            }
            if (this.m_chapterTextMesh != null)
            {
                this.m_chapterTextMesh.Release();
                this.m_chapterTextMesh = null;
            }
        }

        private void FadeIn()
        {
            this.m_fade.FadeIn(0, true);
            this.m_mainFunc = new CommonFunc(this.FadeInWait);
        }

        /// <summary>
        /// Once the fade-in check passes, it resets the timer so the 2-second hold starts from
        /// zero.
        /// </summary>
        private void FadeInWait()
        {
            if (!this.m_fade.EndFlg())
            {
                this.m_time = 0f;
                this.m_mainFunc = new CommonFunc(this.Wait);
            }
        }

        /// <summary>
        /// Adds frame time to m_time and requests the fade-out once more than 2 seconds have
        /// passed.
        /// </summary>
        private void Wait()
        {
            this.m_time += Time.deltaTime;
            if (this.m_time > 2f)
            {
                this.m_mainFunc = new CommonFunc(this.FadeOut);
            }
        }

        private void FadeOut()
        {
            this.m_fade.FadeOut(0);
            this.m_mainFunc = new CommonFunc(this.FadeOutWait);
        }

        /// <summary>
        /// Passes the gacha info and result flag on through the scene manager, then switches to the
        /// Script scene on this call, without checking the fade state itself.
        /// </summary>
        private void FadeOutWait()
        {
            this.m_scene.setGachaInfo(this.m_gachaInfo, this.m_bFromResult);
            this.m_scene.ChangeScene(SceneMng.emSceneNo.Script);
        }

        /// <summary>
        /// Runs the current step; nothing happens until Init sets FadeIn.
        /// </summary>
        public override void Proc()
        {
            if (this.m_mainFunc != null)
            {
                this.m_mainFunc();
            }
        }

        private void OnButton(NAButton button)
        {
        }
    }
}
