/*
 * Runs the screen shown after a story script part ends. It loads a reward dialog, a save dialog, a
 * layout and two textures over four numbered load steps. It then steps through a chain of methods
 * held in m_mainFunc, which Proc calls each frame. FadeInWait looks up a story mission, advances
 * the shared ScriptPlayData to the next chapter, part and branch, and moves on to the reward loop,
 * the save dialog or a timed wait. Every route ends in FadeOut, which may first show an unlocked
 * memory or send a trial-read request. FadeOutWait then picks the next scene and, for continuing
 * stories, sets the next script file path.
 */
namespace MilaLia
{
    using PrileLin;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    /// <summary>
    /// A scene whose work after loading is a state machine: each step method does its part and then
    /// replaces m_mainFunc with the next step, so only one step runs per Proc call.
    /// </summary>
    public class ScriptResult : Scene
    {
        /// <summary>
        /// Layout whose meshes 0 and 1 receive the background and text materials, and whose mesh 2
        /// positions the chapter label.
        /// </summary>
        private NALayOut m_layout;
        /// <summary>
        /// Holds two textures queued in LoadMaterial: selection 0 is the background and selection 1
        /// is the text overlay, in the order they were added.
        /// </summary>
        private NAFileMng m_file;
        /// <summary>
        /// Set to -1 when the story continues, or to the play data state on the last chapter;
        /// values of 100 and above are the ending codes named in TypeEnd. It stays 0 for story
        /// types that skip that branch of LoadMaterial.
        /// </summary>
        private int m_type;
        private RewardDialog m_rewardDialog;
        private SaveDialog m_save;
        private float m_time;
        /// <summary>
        /// Set from the master entry in Load step 1 and read nowhere in this class.
        /// </summary>
        private int m_label;
        private bool m_bFinalPart;
        /// <summary>
        /// Mission IDs already shown in the reward dialog, passed to GetStoryMissionID by Reward so
        /// the same mission is not offered twice.
        /// </summary>
        private List<int> m_missionList;
        private GachaInfo m_gachaInfo;
        private bool m_bFromResult;
        /// <summary>
        /// Defaults are placeholders until Load step 1 overwrites them with the chapter and part
        /// counts from the story master.
        /// </summary>
        private int m_maxStory = 10;
        private int m_maxPart = 2;
        private NATextMesh m_chapterTextMesh;
        /// <summary>
        /// Set in FadeIn so FadeInWait can hold ending screens for a few seconds before continuing.
        /// </summary>
        private DateTime m_startTime;
        /// <summary>
        /// Chapter and part numbers captured in FadeInWait before the play data is advanced; Reward
        /// parses m_chapNo, so it must be set before Reward runs.
        /// </summary>
        private string m_chapNo = string.Empty;
        private string m_partNo = string.Empty;
        private StoryMst m_master;
        /// <summary>
        /// Branch whose memory was newly added in Load step 1, or -1 when nothing was added;
        /// FadeOut shows the memory dialog only when this is 0 or more.
        /// </summary>
        private int m_nAddMemoryBranch = -1;
        /// <summary>
        /// Index of the next entry in the trial-read mission list to show; it starts at 0 and goes
        /// up by one for each reward dialog opened.
        /// </summary>
        private int m_rewardCount;

        public ScriptResult(SceneMng scene, GachaInfo gachaInfo, bool bFromResult)
        {
            this.m_scene = scene;
            this.m_gachaInfo = gachaInfo;
            this.m_missionList = new List<int>();
            this.m_bFromResult = bFromResult;
        }

        /// <summary>
        /// Runs only after all four load steps are done, which the scene manager reports as a load
        /// count of 3.
        /// </summary>
        public override void Init()
        {
            if (this.m_scene.GetLoadCount() == 3)
            {
                // Selection index follows the Add order in LoadMaterial: 0 is the background for
                // mesh 0 and 1 is the text for mesh 1.
                this.m_file.SetSelect(0);
                this.m_layout.GetMesh(0).ChangeMaterial(this.m_file.GetMaterial());
                this.m_file.SetSelect(1);
                this.m_layout.GetMesh(1).ChangeMaterial(this.m_file.GetMaterial());
                // Reuses the label mesh if Init runs again, and hides it until the text for this
                // story type is known.
                if (this.m_chapterTextMesh == null)
                {
                    this.m_chapterTextMesh = new NATextMesh();
                    this.m_chapterTextMesh.SetPositionToNAMesh(this.m_layout.GetMesh(2), NATextMesh.AnchorType.CENTER_MID, false);
                }
                this.m_chapterTextMesh.Visible(false);
                string label = GameState.GetScriptPlayData().label;
                COMMDefine.StoryType type = NAUtil.CheckStoryType(GameState.GetScriptPlayData().label);
                StringBuilder builder = new StringBuilder();
                // Main volume non-ending screens show only the part; prologue screens show chapter
                // and part; any other type leaves the builder empty, so the label stays hidden.
                if (type == COMMDefine.StoryType.MainVolume)
                {
                    // Ending screens (m_type 100 or more) get no part label, so their ending
                    // texture stands alone.
                    if (this.m_type < 100)
                    {
                        builder.Append("パート");
                        builder.Append(GameState.GetScriptPlayData().Part.ToString());
                    }
                }
                else if (type == COMMDefine.StoryType.Prologue)
                {
                    builder.Append("第");
                    builder.Append(GameState.GetScriptPlayData().No.ToString());
                    builder.Append("話　");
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
                this.m_rewardDialog.Init();
                // Starts the state machine; Proc runs FadeIn on the next call.
                this.m_mainFunc = new CommonFunc(this.FadeIn);
            }
        }

        /// <summary>
        /// Load step counts 0 to 2 each advance the scene manager's load count once their resource
        /// is ready. Step 3 pumps the texture loader and reports done without advancing, so the
        /// count ends at the value Init checks for.
        /// </summary>
        public override bool IsDone(byte count)
        {
            switch (count)
            {
                case 0:
                    if (this.m_rewardDialog.IsDone(0))
                    {
                        this.m_scene.OneMoreLoad();
                        return true;
                    }
                    break;

                case 1:
                    if (this.m_save.IsDone(1))
                    {
                        this.m_scene.OneMoreLoad();
                        return true;
                    }
                    break;

                case 2:
                    if (this.m_layout.FileWait())
                    {
                        this.m_scene.OneMoreLoad();
                        return true;
                    }
                    break;

                case 3:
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
        /// Chooses a background and a text texture under the start_end folder, using story type and
        /// chapter, and queues both in m_file. Epilogue and sequel use the end text once the
        /// chapter is at or past maxStory. Single-chapter stories use the end text, except mini
        /// stories whose master label is 1 or 2.
        /// </summary>
        private void LoadMaterial()
        {
            string label = GameState.GetScriptPlayData().label;
            NADebug.Log("label:" + label);
            string prefix = "Texture/start_end/";
            COMMDefine.StoryType type = NAUtil.CheckStoryType(label);
            this.m_file = new NAFileMng();
            string refTextureStr = string.Empty;
            string maskTextureStr = string.Empty;
            int maxStory = this.m_maxStory;
            int maxPart = this.m_maxPart;
            if (type == COMMDefine.StoryType.Prologue)
            {
                refTextureStr = "bg_startend";
                maskTextureStr = "txt_str_next";
            }
            else if ((type == COMMDefine.StoryType.Epilogue) || (type == COMMDefine.StoryType.Sequel))
            {
                if (GameState.GetScriptPlayData().No >= maxStory)
                {
                    refTextureStr = "bg_startend";
                    maskTextureStr = "txt_str_end";
                }
                else
                {
                    refTextureStr = "bg_startend";
                    maskTextureStr = "txt_str_next";
                }
            }
            else if (maxStory == 1)
            {
                refTextureStr = "bg_startend";
                maskTextureStr = "txt_str_end";
                if ((type == COMMDefine.StoryType.Mini) && ((this.m_master.storyList[label].label == 1) || (this.m_master.storyList[label].label == 2)))
                {
                    maskTextureStr = "txt_str_next";
                }
            }
            else
            {
                // Only the multi-chapter branch sets m_type: it stays -1 before the last chapter,
                // and on the last chapter it takes the play data state, which selects the ending
                // art below.
                this.m_type = -1;
                if (GameState.GetScriptPlayData().No >= maxStory)
                {
                    this.m_type = GameState.GetScriptPlayData().state;
                }
                // Cases match TypeEnd: continued, love ends, normal end and the three bad ends.
                // Any other state leaves both names empty, so only the bare prefix is queued.
                switch (this.m_type)
                {
                    case -1:
                        refTextureStr = "bg_startend";
                        maskTextureStr = "txt_str_next";
                        break;

                    case 100:
                    case 0x65:
                    case 0x6a:
                    case 0x6b:
                        refTextureStr = "bg_end_00";
                        maskTextureStr = "txt_end_00";
                        break;

                    case 0x69:
                        refTextureStr = "bg_end_03";
                        maskTextureStr = "txt_end_05";
                        break;

                    case 0x66:
                        refTextureStr = "bg_end_02";
                        maskTextureStr = "txt_end_02";
                        break;

                    case 0x67:
                        refTextureStr = "bg_end_02";
                        maskTextureStr = "txt_end_03";
                        break;

                    case 0x68:
                        refTextureStr = "bg_end_02";
                        maskTextureStr = "txt_end_04";
                        break;
                }
            }
            string item = prefix + refTextureStr;
            string str3 = prefix + maskTextureStr;
            NADebug.Log("material_path_bg:" + item);
            NADebug.Log("material_path_txt:" + str3);
            // Background is added first and text second; Init relies on this order through
            // SetSelect(0) and SetSelect(1).
            this.m_file.Add(item);
            this.m_file.Add(str3);
            this.m_file.LoadStart(false, 0);
        }

        public override void Load(byte count)
        {
            switch (count)
            {
                case 0:
                    // Dialogs are built in separate load steps so IsDone can wait on each one in
                    // turn before the layout and textures load.
                    this.m_rewardDialog = new RewardDialog(ref this.m_scene);
                    this.m_rewardDialog.Load(0);
                    break;

                case 1:
                {
                    string label = GameState.GetScriptPlayData().label;
                    COMMDefine.StoryType storyType = NAUtil.CheckStoryType(GameState.GetScriptPlayData().label);
                    // Takes the first master entry whose storytype matches; the lookups below need
                    // a match and an entry for the current label.
                    List<StoryMst> list = DataBase.Inst().Master().Story();
                    this.m_master = null;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].storytype == ((int) storyType))
                        {
                            this.m_master = list[i];
                            break;
                        }
                    }
                    this.m_maxStory = this.m_master.storyList[label].chaptercnt;
                    this.m_maxPart = this.m_master.storyList[label].partcnt;
                    this.m_label = this.m_master.storyList[label].label;
                    // On the last chapter of a main volume whose master label is 3, the part count
                    // is forced to 5 instead of the master value.
                    if (((storyType == COMMDefine.StoryType.MainVolume) && (GameState.GetScriptPlayData().No == this.m_maxStory)) && (this.m_master.storyList[label].label == 3))
                    {
                        this.m_maxPart = 5;
                    }
                    this.m_bFinalPart = false;
                    // Example: with maxPart 2, Part 2 sets the final-part flag and Part 1 does
                    // not.
                    if (GameState.GetScriptPlayData().Part >= this.m_maxPart)
                    {
                        this.m_bFinalPart = true;
                    }
                    // The very last part means the last chapter and its final part; the save
                    // dialog is built with this flag and the master label.
                    bool bLast = (GameState.GetScriptPlayData().No >= this.m_maxStory) && this.m_bFinalPart;
                    this.m_save = new SaveDialog(bLast, this.m_master.storyList[label].label);
                    // A memory is unlocked on the last part of a prologue, or of a main volume
                    // read without a trial ticket. It is added and saved only once per branch, and
                    // the branch is recorded so FadeOut can announce it.
                    if (bLast && (((storyType == COMMDefine.StoryType.MainVolume) && !GameState.GetScriptPlayData().ticketType) || (storyType == COMMDefine.StoryType.Prologue)))
                    {
                        if (!NAFileSave.Inst().isExistMemories(GameState.GetScriptPlayData().Branch))
                        {
                            NAFileSave.Inst().addMemories(GameState.GetScriptPlayData().Branch);
                            NAFileSave.Inst().ScriptMemorySave(this.m_master.storyList[label].id);
                            this.m_nAddMemoryBranch = GameState.GetScriptPlayData().Branch;
                        }
                    }
                    this.m_save.Load(1);
                    break;
                }
                case 2:
                    this.m_layout = new NALayOut();
                    this.m_layout.FileLoad("ui/str_end/story_str_end", new NAButtonFunc(this.OnButton), false);
                    break;

                case 3:
                    this.LoadMaterial();
                    break;
            }
        }

        /// <summary>
        /// Reward loop step: each time the dialog is accepted it asks for another mission not yet
        /// in m_missionList. While one is found it opens it and stays in this step; otherwise it
        /// closes the dialog and moves to save or fade-out.
        /// </summary>
        public void Reward()
        {
            this.m_rewardDialog.Proc();
            if (this.m_rewardDialog.Result == DialogBase.emResult.Yes)
            {
                string chapNo = string.Empty;
                string partNo = string.Empty;
                COMMDefine.StoryType type = NAUtil.CheckStoryType(GameState.GetScriptPlayData().label);
                // Uses the saved chapter number, not the advanced play data. On a multi-chapter
                // main volume at or past its last chapter, the ending state is passed as the
                // chapter, matching the lookup FadeInWait made.
                if (((int.Parse(this.m_chapNo) >= this.m_maxStory) && (this.m_maxStory != 1)) && (type == COMMDefine.StoryType.MainVolume))
                {
                    chapNo = GameState.GetScriptPlayData().state.ToString();
                    partNo = this.m_partNo;
                }
                else
                {
                    chapNo = this.m_chapNo;
                    partNo = this.m_partNo;
                }
                NADebug.Log("lavel:" + GameState.GetScriptPlayData().label);
                NADebug.Log("capNo:" + chapNo);
                int num = UIUtil.GetStoryMissionID(GameState.GetScriptPlayData().label, chapNo, partNo, this.m_missionList);
                if (num != -1)
                {
                    this.m_missionList.Add(num);
                    // The second argument is false only for mission ID 0x3eb.
                    this.m_rewardDialog.Open(num, num != 0x3eb);
                    this.m_mainFunc = new CommonFunc(this.Reward);
                }
                else
                {
                    this.m_rewardDialog.Close();
                    // Only main volume stories not replayed from memories offer the save dialog;
                    // others go straight to fade-out.
                    if (!GameState.GetScriptPlayData().fromMemories && (type == COMMDefine.StoryType.MainVolume))
                    {
                        this.m_save.Open();
                        this.m_mainFunc = new CommonFunc(this.Save);
                    }
                    else
                    {
                        this.m_mainFunc = new CommonFunc(this.FadeOut);
                    }
                }
            }
        }

        /// <summary>
        /// Waits until the save dialog is accepted, then closes it and starts the fade-out route.
        /// </summary>
        public void Save()
        {
            this.m_save.Proc();
            if (this.m_save.Result == DialogBase.emResult.Yes)
            {
                this.m_save.Close();
                this.m_mainFunc = new CommonFunc(this.FadeOut);
            }
        }

        /// <summary>
        /// Releases every owned resource and nulls each reference, so calling it again does nothing
        /// for those already gone.
        /// </summary>
        public override void Release()
        {
            if (this.m_rewardDialog != null)
            {
                this.m_rewardDialog.Release();
                this.m_rewardDialog = null;
            }
            if (this.m_save != null)
            {
                this.m_save.Release();
                this.m_save = null;
            }
            if (this.m_file != null)
            {
                this.m_file.Release();
                this.m_file = null;
            }
            if (this.m_layout != null)
            {
                this.m_layout.Release();
                this.m_layout = null;
            }
            if (this.m_missionList != null)
            {
                this.m_missionList.Clear();
                this.m_missionList = null;
            }
            if (this.m_chapterTextMesh != null)
            {
                this.m_chapterTextMesh.Release();
                this.m_chapterTextMesh = null;
            }
        }

        /// <summary>
        /// Starts the fade-in and stamps the start time that FadeInWait measures the hold delay
        /// from.
        /// </summary>
        private void FadeIn()
        {
            this.m_fade.FadeIn(0, true);
            this.m_mainFunc = new CommonFunc(this.FadeInWait);
            this.m_startTime = DateTime.Now;
        }

        /// <summary>
        /// Once past the hold delay, it looks up the first mission, stores the current chapter and
        /// part, advances the play data, and picks the next step. Ending screens (m_type 100 or
        /// more) hold for 3 seconds; others continue at once.
        /// </summary>
        private void FadeInWait()
        {
            if (!this.m_fade.EndFlg())
            {
                DateTime now = DateTime.Now;
                int num = 0;
                if (this.m_type >= 100)
                {
                    num = 3;
                }
                if ((now - this.m_startTime).Seconds >= num)
                {
                    string mNo = string.Empty;
                    string mPart = string.Empty;
                    NADebug.Log("script_num:" + GameState.GetScriptPlayData().No);
                    NADebug.Log("script_max:" + this.m_maxStory);
                    COMMDefine.StoryType type = NAUtil.CheckStoryType(GameState.GetScriptPlayData().label);
                    // Multi-chapter main volumes at or past the last chapter look missions up by
                    // ending state instead of chapter number; stories replayed from memories skip
                    // the lookup and keep -1.
                    if (((GameState.GetScriptPlayData().No >= this.m_maxStory) && (this.m_maxStory != 1)) && (type == COMMDefine.StoryType.MainVolume))
                    {
                        mNo = GameState.GetScriptPlayData().state.ToString();
                        mPart = GameState.GetScriptPlayData().Part.ToString();
                    }
                    else
                    {
                        mNo = GameState.GetScriptPlayData().No.ToString();
                        mPart = GameState.GetScriptPlayData().Part.ToString();
                    }
                    NADebug.Log("lavel:" + GameState.GetScriptPlayData().label);
                    NADebug.Log("capNo:" + mNo);
                    int missionID = -1;
                    if (!GameState.GetScriptPlayData().fromMemories)
                    {
                        missionID = UIUtil.GetStoryMissionID(GameState.GetScriptPlayData().label, mNo, mPart, null);
                    }
                    // Captured before the advance below so Reward and its mission lookups see the
                    // part just finished.
                    this.m_chapNo = GameState.GetScriptPlayData().No.ToString();
                    this.m_partNo = GameState.GetScriptPlayData().Part.ToString();
                    // Chapter 0 is treated as chapter 1 before advancing, so a final part of
                    // chapter 0 moves to chapter 2.
                    if (GameState.GetScriptPlayData().No == 0)
                    {
                        GameState.GetScriptPlayData().No = 1;
                    }
                    // Final part: next chapter, part 1, next branch. Otherwise the play data's
                    // Next values are copied in and the state is reset to -1. Example: chapter 3
                    // final part becomes chapter 4, part 1.
                    if (this.m_bFinalPart)
                    {
                        ScriptPlayData data1 = GameState.GetScriptPlayData();
                        data1.No = (byte) (data1.No + 1);
                        GameState.GetScriptPlayData().Part = 1;
                        GameState.GetScriptPlayData().Branch = GameState.GetScriptPlayData().NextBranch;
                    }
                    else
                    {
                        GameState.GetScriptPlayData().No = GameState.GetScriptPlayData().NextNo;
                        GameState.GetScriptPlayData().Part = GameState.GetScriptPlayData().NextPart;
                        GameState.GetScriptPlayData().Branch = GameState.GetScriptPlayData().NextBranch;
                        GameState.GetScriptPlayData().state = -1;
                    }
                    if (missionID != -1)
                    {
                        this.m_missionList.Add(missionID);
                        this.m_rewardDialog.Open(missionID, missionID != 0x3eb);
                        this.m_mainFunc = new CommonFunc(this.Reward);
                    }
                    else
                    {
                        COMMDefine.StoryType type2 = NAUtil.CheckStoryType(GameState.GetScriptPlayData().label);
                        if ((type2 != COMMDefine.StoryType.Prologue) && (GameState.GetScriptPlayData().No == this.m_maxStory))
                        {
                            // After reaching the last chapter, the state picks the branch: state
                            // 100 gives branch 2 and state 101 gives branch 1. Negative states
                            // leave the branch unchanged.
                            this.m_type = GameState.GetScriptPlayData().state;
                            if (this.m_type >= 0)
                            {
                                GameState.GetScriptPlayData().Branch = (byte) (2 - (this.m_type - 100));
                            }
                        }
                        NADebug.Log("script_num:" + GameState.GetScriptPlayData().No);
                        NADebug.Log("script_max:" + this.m_maxStory);
                        if (!GameState.GetScriptPlayData().fromMemories && (type == COMMDefine.StoryType.MainVolume))
                        {
                            this.m_save.Open();
                            this.m_mainFunc = new CommonFunc(this.Save);
                        }
                        else
                        {
                            this.m_mainFunc = new CommonFunc(this.Wait);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Before fading, a non-memories replay may first show the newly unlocked memory, or spend
        /// a trial read and report it to the server. Both detours return through FadeOut2, so these
        /// checks are not repeated.
        /// </summary>
        private void FadeOut()
        {
            COMMDefine.StoryType type = NAUtil.CheckStoryType(GameState.GetScriptPlayData().label);
            if (!GameState.GetScriptPlayData().fromMemories)
            {
                if (this.m_nAddMemoryBranch >= 0)
                {
                    this.m_rewardDialog.Open(type, this.m_master.storyList[GameState.GetScriptPlayData().label], this.m_nAddMemoryBranch);
                    this.m_mainFunc = new CommonFunc(this.waitMemoryGetDialog);
                    return;
                }
                if ((type == COMMDefine.StoryType.MainVolume) && GameState.GetScriptPlayData().ticketType)
                {
                    // The trial count is only decremented while positive, and the new count is
                    // sent with the label, chapter and part in the trial-read request.
                    if (DataBase.Inst().User().User().tryalcnt > 0)
                    {
                        DataBase.Inst().User().User().tryalcnt--;
                    }
                    DataBase.Inst().TrialRead().Command(GameState.GetScriptPlayData().label, (int) GameState.GetScriptPlayData().No, (int) GameState.GetScriptPlayData().Part, DataBase.Inst().User().User().tryalcnt);
                    DataBase.Inst().Access(DataBase.Type.TrialRead, true);
                    this.m_mainFunc = new CommonFunc(this.waitCommunicate);
                    return;
                }
            }
            this.m_fade.FadeOut(0);
            this.m_mainFunc = new CommonFunc(this.FadeOutWait);
        }

        /// <summary>
        /// Plain fade-out used after the memory dialog or trial-read handling, skipping FadeOut's
        /// checks so neither runs twice.
        /// </summary>
        private void FadeOut2()
        {
            this.m_fade.FadeOut(0);
            this.m_mainFunc = new CommonFunc(this.FadeOutWait);
        }

        /// <summary>
        /// Chooses the next scene once the fade-out is requested. Memory replays return to the
        /// memories scene, a finished prologue goes to main volume selection, and trial reads go to
        /// the story explanation. Other finished stories return to selection or gacha screens, and
        /// anything else continues with ScriptStart.
        /// </summary>
        private void FadeOutWait()
        {
            COMMDefine.StoryType type = NAUtil.CheckStoryType(GameState.GetScriptPlayData().label);
            if (GameState.GetScriptPlayData().fromMemories)
            {
                StoryInfo info = DataBase.Inst().StoryInfo().StoryInfo(GameState.GetScriptPlayData().label);
                this.m_scene.ChangeScene(new SceneMemories(this.m_scene, type, (COMMDefine.StoryPurchase) info.possessiontype, GameState.GetScriptPlayData().label));
            }
            else
            {
                // The advanced chapter is above maxStory only after the last chapter's final part;
                // a first-time finish also moves the tutorial flag from 0 to 2.
                if ((type == COMMDefine.StoryType.Prologue) && ((GameState.GetScriptPlayData().No > this.m_maxStory) && this.m_bFinalPart))
                {
                    if (DataBase.Inst().User().User().tutorialflg == 0)
                    {
                        DataBase.Inst().User().User().tutorialflg = 2;
                    }
                    this.m_scene.ChangeScene(new SceneSelectStory(this.m_scene, COMMDefine.StoryType.MainVolume, false));
                }
                else
                {
                    if ((type == COMMDefine.StoryType.MainVolume) && GameState.GetScriptPlayData().ticketType)
                    {
                        StoryInfo info2 = DataBase.Inst().StoryInfo().StoryInfo(GameState.GetScriptPlayData().label);
                        this.m_scene.ChangeScene(new SceneExplainStory(this.m_scene, type, (COMMDefine.StoryPurchase) info2.possessiontype, GameState.GetScriptPlayData().label));
                    }
                    else if ((GameState.GetScriptPlayData().No > this.m_maxStory) && this.m_bFinalPart)
                    {
                        // Rewinds the finished story to chapter maxStory - 1 and branch 0 before
                        // leaving. Mini and sample stories opened with gacha info return to the
                        // gacha result or mini collection scene; others return to story selection.
                        GameState.GetScriptPlayData().No = (byte) (this.m_maxStory - 1);
                        GameState.GetScriptPlayData().Branch = 0;
                        if (((type == COMMDefine.StoryType.Mini) || (type == COMMDefine.StoryType.Sample)) && (this.m_gachaInfo != null))
                        {
                            if (this.m_bFromResult)
                            {
                                this.m_scene.ChangeScene(new SceneGachaResult(this.m_scene, this.m_gachaInfo.id, true, 2, this.m_gachaInfo));
                            }
                            else
                            {
                                this.m_scene.ChangeScene(new SceneGacha_minicolle(this.m_scene, this.m_gachaInfo));
                            }
                        }
                        else
                        {
                            this.m_scene.ChangeScene(new SceneSelectStory(this.m_scene, type, (type == COMMDefine.StoryType.MainVolume) || (type == COMMDefine.StoryType.Extra)));
                        }
                    }
                    else
                    {
                        // Same branch choice as in FadeInWait, so the branch is set even when the
                        // reward or save route was taken.
                        if (GameState.GetScriptPlayData().No == this.m_maxStory)
                        {
                            this.m_type = GameState.GetScriptPlayData().state;
                            if (this.m_type >= 0)
                            {
                                GameState.GetScriptPlayData().Branch = (byte) (2 - (this.m_type - 100));
                            }
                        }
                        this.m_scene.ChangeScene(new ScriptStart(this.m_scene, this.m_gachaInfo, this.m_bFromResult));
                    }
                    NADebug.Log("ScriptChara_Len:" + COMMDefine.ScriptChara.Length);
                    NADebug.Log("Heroine:" + GameState.GetScriptPlayData().Heroine);
                    NADebug.Log("ScriptKind:_Len" + COMMDefine.ScriptKind.Length);
                    NADebug.Log("Kind:" + GameState.GetScriptPlayData().Kind);
                    NADebug.Log("ScriptType_Len:" + GameState.GetScriptPlayData().Branch);
                    // Builds the next script path as chara/kind/chara+kind_NN[_PP]+branch suffix,
                    // with chapter and part two-digit padded. Example: chapter 3, part 2 gives
                    // "_03_02"; part 0 drops the part segment.
                    string str = string.Empty;
                    str = COMMDefine.ScriptChara[GameState.GetScriptPlayData().Heroine] + "/";
                    str = str + COMMDefine.ScriptKind[GameState.GetScriptPlayData().Kind] + "/";
                    str = (str + COMMDefine.ScriptChara[GameState.GetScriptPlayData().Heroine]) + COMMDefine.ScriptKind[GameState.GetScriptPlayData().Kind] + "_" + GameState.GetScriptPlayData().No.ToString("D2") + ((GameState.GetScriptPlayData().Part == 0) ? string.Empty : ("_" + GameState.GetScriptPlayData().Part.ToString("D2"))) + COMMDefine.ScriptType[GameState.GetScriptPlayData().Branch];
                    GameState.ScriptFile(str);
                }
            }
        }

        /// <summary>
        /// Polls the trial-read request. On success it opens the first returned mission and moves
        /// to waitRewardDialog; with no missions it releases the request and fades out. On failure
        /// it shows a retry dialog.
        /// </summary>
        private void waitCommunicate()
        {
            if (DataBase.Inst().IsDone(true))
            {
                if (DataBase.Inst().ErrorCode() == 0)
                {
                    List<int> missionIDList = DataBase.Inst().TrialRead().missionIDList;
                    if (missionIDList != null)
                    {
                        for (int i = 0; i < missionIDList.Count; i++)
                        {
                            NADebug.Log("mission:" + missionIDList[i]);
                        }
                        if (missionIDList.Count > 0)
                        {
                            // m_rewardCount is 0 here on the first success, so this opens the
                            // first mission and leaves the index at 1 for waitRewardDialog.
                            this.m_rewardDialog.Open(missionIDList[this.m_rewardCount], false);
                            this.m_mainFunc = new CommonFunc(this.waitRewardDialog);
                            this.m_rewardCount++;
                            return;
                        }
                    }
                    DataBase.Inst().TrialRead().Release();
                    this.m_mainFunc = new CommonFunc(this.FadeOut2);
                }
                else
                {
                    DataBase.Inst().SetErrorType(DataBase.ErrorType.DisplayOnly);
                    CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
                    CommonDialog.Inst().SetTextDirect("エラー", "通信に失敗しました。\n通信状態の良い場所で\nリトライしてください。");
                    // Error dialog title and message are fixed text; errorDialogWait resends the
                    // same request when it is confirmed.
                    this.m_mainFunc = new CommonFunc(this.errorDialogWait);
                }
            }
        }

        /// <summary>
        /// Shows the remaining trial-read missions one per accepted dialog, using m_rewardCount as
        /// the cursor. Results other than Yes leave it waiting.
        /// </summary>
        private void waitRewardDialog()
        {
            this.m_rewardDialog.Proc();
            switch (this.m_rewardDialog.Result)
            {
                case DialogBase.emResult.Yes:
                {
                    this.m_rewardDialog.Close();
                    List<int> missionIDList = DataBase.Inst().TrialRead().missionIDList;
                    if (missionIDList != null)
                    {
                        for (int i = 0; i < missionIDList.Count; i++)
                        {
                            NADebug.Log("mission:" + missionIDList[i]);
                        }
                        if (this.m_rewardCount < missionIDList.Count)
                        {
                            this.m_rewardDialog.Open(missionIDList[this.m_rewardCount], false);
                            this.m_rewardCount++;
                            this.m_mainFunc = new CommonFunc(this.waitRewardDialog);
                            return;
                        }
                    }
                    DataBase.Inst().TrialRead().Release();
                    this.m_mainFunc = new CommonFunc(this.FadeOut2);
                    return;
                }
            }
        }

        /// <summary>
        /// Any result from the memory dialog closes it and continues to the plain fade-out.
        /// </summary>
        private void waitMemoryGetDialog()
        {
            this.m_rewardDialog.Proc();
            if (this.m_rewardDialog.Result != DialogBase.emResult.None)
            {
                this.m_rewardDialog.Close();
                this.m_mainFunc = new CommonFunc(this.FadeOut2);
            }
        }

        /// <summary>
        /// On confirmation, resends the trial-read request with the already reduced trial count, so
        /// a retry does not spend another trial.
        /// </summary>
        private void errorDialogWait()
        {
            CommonDialog.Inst().Proc();
            switch (CommonDialog.Inst().Result)
            {
                case DialogBase.emResult.Yes:
                {
                    CommonDialog.Inst().Close();
                    DataBase.Inst().TrialRead().Command(GameState.GetScriptPlayData().label, (int) GameState.GetScriptPlayData().No, (int) GameState.GetScriptPlayData().Part, DataBase.Inst().User().User().tryalcnt);
                    DataBase.Inst().Access(DataBase.Type.TrialRead, true);
                    this.m_mainFunc = new CommonFunc(this.waitCommunicate);
                    return;
                }
            }
        }

        /// <summary>
        /// Holds the screen until over 2 seconds of frame time have built up in m_time, then starts
        /// the fade-out route.
        /// </summary>
        private void Wait()
        {
            this.m_time += Time.deltaTime;
            if (this.m_time > 2f)
            {
                this.m_mainFunc = new CommonFunc(this.FadeOut);
            }
        }

        /// <summary>
        /// Runs the current step, if any; before Init sets FadeIn nothing happens.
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

        /// <summary>
        /// Names the ending values that LoadMaterial compares as raw numbers; -1 is the continuing
        /// case.
        /// </summary>
        private enum TypeEnd
        {
            BadEnd1 = 0x66,
            BadEnd2 = 0x67,
            BadEnd3 = 0x68,
            Continued = -1,
            LoveEnd1 = 100,
            LoveEnd2 = 0x65,
            LoveEnd3 = 0x6a,
            LoveEnd4 = 0x6b,
            NormalEnd = 0x69
        }
    }
}
