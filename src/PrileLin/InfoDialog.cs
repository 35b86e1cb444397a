/*
 * Drives a notice dialog with two views built from separate layouts. The list view in m_layout
 * shows up to four dated notices plus two banners, and the detail view in m_detail is parented
 * under m_detail_parent. Load and IsDone load the list layout at count 0 and the detail layout at
 * count 1, and Init then prepares both. m_proc_type is a small state machine that Proc dispatches
 * on each frame. Button handlers and the Open and Close methods switch it between the list, the
 * notice detail, the emergency notice, and the waits for banner communication, error dialog and
 * banner fade. The detail-view handler reads m_proc_type to decide what buttons 5 and 6 mean.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrileLin
{

public class InfoDialog:DialogBase
{
    /// <summary>
    /// Horizontal shift applied to button 5 in the emergency view when there is no detail link.
    /// DetailClose undoes it.
    /// </summary>
    private const float BTN_RIGHT_OFFSET = 128f;
    private const int INFO_NEW_MAX = 4;

    private	List<NATextMesh>		m_dayTextMeshs;
    private	NATextMesh				m_titleTextMesh;
    private	NAMsgTag				m_msg;

    private	NALayOut			    m_detail;
    private	GameObject				m_detail_parent;
    /// <summary>
    /// Row of the list view (0 to 3) whose notice the detail view shows. It indexes the Info master
    /// list.
    /// </summary>
    private	int						m_info_index;
    private enum ProcType
    {
        NewProc,
        DetailProc,
        Emergency,
        DBIsDone,
        CommonDialogWait,
        BannerFadeWait
    };
    /// <summary>
    /// Selects which per-frame routine Proc runs.
    /// </summary>
    private ProcType m_proc_type;

    //-------バナー関連--------
    public enum Info_Type
    {
        Normal,
        Emergency
    }

    private List<BannerButton> m_bannerButton;
    private MilaLia.SceneMng m_scene;
    /// <summary>
    /// Banner slot being handled: 0 is button 13 (top) and 1 is button 14 (bottom).
    /// </summary>
    private int m_touch_banner_index;
    
    public InfoDialog(ref MilaLia.SceneMng scene) : base()
    {
        m_dayTextMeshs = new List<NATextMesh>();
        m_titleTextMesh = new NATextMesh();
        m_titleTextMesh.FontSize(15);
        
        m_bannerButton = new List<BannerButton>();
        
        // The detail layout gets its own parent object so DetailOpen and DetailClose can toggle
        // the whole view with SetActiveRecursively.
        m_detail_parent = new GameObject();
        m_detail_parent.name = "detail_parent";
        m_detail_parent.layer = 16;

        m_parent.name = typeof(InfoDialog).Name + "_parent";
       
        m_scene = scene;
    }
    
    public override void Load(byte count)
    {
        switch (count)
        {
            case 0:
                m_layout = new NALayOut();
                m_layout.FileLoad("ui/dialog/dialog_info_new", OnButton, false);
            break;
            case 1:
                m_detail = new NALayOut();
                //ダイアログ
                m_detail.FileLoad("ui/dialog/dialog_info", OnButtonDetail, false);
            break;
        }
    }
    public override bool IsDone(byte count)
    {
        switch (count)
        {
            // Each count polls its own layout's Proc and FileWait, matching the load started by
            // Load for that count.
            case 0:
                m_layout.Proc();
                return m_layout.FileWait();
            case 1:
                m_detail.Proc();
                return m_detail.FileWait();
        }
        return false;
    }

    //-----------------
    // 新メニュー
    //-----------------
    private void NewOpen()
    {
        m_titleTextMesh.Draw("お知らせ");
        for (int i = 0; i < m_dayTextMeshs.Count; i++)
        {
            m_dayTextMeshs[i].Visible(true);
		}
        // Returning to the list view makes Proc run NewProc again, which recolors touched rows.
        m_proc_type = ProcType.NewProc;
        Visible(true);
        {//色変更

            int mesh_no = 0;
            for (int i = 0; i < 4; i++)
            {
                // Row k uses button 6 + 2k, so this covers buttons 6, 8, 10 and 12.
                m_layout.GetButton(6 + mesh_no).TextColor(2);//text_normalpush
                mesh_no += 2;
            }
        }
        // The invcode master's dispflg decides whether button 3 is shown. A missing master counts
        // as 0, which hides it.
        InvcodeMstr master_invcode = DataBase.Inst().Master().Invcode();
        int dispflg = 0;
        if (master_invcode != null)
        {
            dispflg = master_invcode.dispflg;
        }
        if (dispflg == 0)
        {//入力フォーム非表示
            m_layout.GetButton(3).Visible(false);
        }
    }
	private void NewClose()
    {
		for (int i = 0; i < m_dayTextMeshs.Count; i++)
        {
            m_dayTextMeshs[i].Visible(false);
        }
        Visible(false);
    }

    //-----------------
    // DETAIL MENU
    //-----------------
    private void DetailOpen()
    {
        if (m_detail != null)
        {
            m_detail_parent.SetActiveRecursively(true);
            //select index
            List<InfomationMst> infolist = DataBase.Inst().Master().Info();
            string title = string.Empty;
            string caption = string.Empty;
            bool open_button = false;
            // If the chosen row has no matching Info record, the title and caption stay empty and
            // the link buttons stay hidden.
            if (m_info_index < infolist.Count)
            {
                title = infolist[m_info_index].title;
                caption = infolist[m_info_index].caption;
                if (infolist[m_info_index].url.Length > 0)
                {//button open
                    open_button = true;
                }
            }
            m_titleTextMesh.Draw(title);

            //caption
            m_detail.GetButton(8).Visible(false);
            // The message tag is created once and reused on later opens. Only its text, position
            // and anchor are reset each time.
            if( m_msg == null )
            {
                m_msg = new NAMsgTag();
                m_msg.Size(13f);
                m_msg.Spacing(29f);
            }
            m_msg.SetMessage(caption);
			m_msg.Pos(new Vector3(240f,212f, 10f));
            NAMesh tagmesh = m_detail.GetButton(8).GetMesh();
            if( tagmesh != null )
            {
	            // The message's anchor area is built from button 8's mesh position and scale, so
	            // the caption fills the area of that hidden button.
	            Rect area = new Rect(tagmesh.Pos().x, tagmesh.Pos().y, tagmesh.Scale().x, tagmesh.Scale().y );
				m_msg.Anchor(4, area);
			}
			m_msg.Visible(true);

            //button
            {
                {//色変更
                    m_detail.GetButton(5).TextDraw("もどる");
                    m_detail.GetButton(5).TextColor(1);//text_normal

                    m_detail.GetButton(6).TextDraw("とじる");
                    m_detail.GetButton(6).TextColor(1);//text_normal
                }
                // With a link, buttons 2, 3 and 4 (back, close, details) are shown. Without one,
                // only buttons 5 and 6 (back, close) are shown.
                if (open_button)
                {
                    m_detail.GetButton(2).Visible(true);
                    m_detail.GetButton(3).Visible(true);
                    m_detail.GetButton(4).Visible(true);
                    m_detail.GetButton(5).Visible(false);
                    m_detail.GetButton(6).Visible(false);
                }
                else
                {
                    m_detail.GetButton(2).Visible(false);
                    m_detail.GetButton(3).Visible(false);
                    m_detail.GetButton(4).Visible(false);
                    m_detail.GetButton(5).Visible(true);
                    m_detail.GetButton(6).Visible(true);
                }
            }
        }
        // This is set even when m_detail is null, so Proc switches to DetailProc either way.
        m_proc_type = ProcType.DetailProc;
    }

	///緊急でこの画面には飛ばされる
    private void Emergency_Open()
    {
        //top_ope_info_detail
        UrgentInfoMst urgentinfo = DataBase.Inst().Master().UrgentInfo();
        bool open_button = false;
        // With no urgent record nothing is shown and m_proc_type keeps its previous value.
        if (urgentinfo != null)
        {
            string title   = urgentinfo.title;
            string caption = urgentinfo.caption;
            string url     = urgentinfo.url;
            NADebug.Log("title:" + title);
            NADebug.Log("text:" + caption);
            NADebug.Log("url:" + url);

            m_detail_parent.SetActiveRecursively(true);
            if (url.Length > 0)
            {//button open
                open_button = true;
            }
            m_detail.GetButton(2).Visible(false);
            m_detail.GetButton(3).Visible(false);
            m_detail.GetButton(4).Visible(false);
            // In this view buttons 5 and 6 are relabeled OK and details. OnButtonDetail reads the
            // Emergency state to give them those meanings.
            m_detail.GetButton(5).TextDraw("ＯＫ");
            m_detail.GetButton(5).TextColor(1);//text_normal

            m_detail.GetButton(6).TextDraw("詳細");
            m_detail.GetButton(6).TextColor(1);//text_normal
            if (open_button)
            {
                m_detail.GetButton(5).Visible(true);
                m_detail.GetButton(6).Visible(true);
            }
            else
            {
                m_detail.GetButton(5).Visible(true);
                // With no URL only the OK button remains, so it is shifted right by
                // BTN_RIGHT_OFFSET.
                m_detail.GetButton(5).SetOffset(new Vector2(BTN_RIGHT_OFFSET, 0.0f));
                 m_detail.GetButton(6).Visible(false);
            }
            m_titleTextMesh.Draw(title);
            m_detail.GetButton(8).TextFontSize(13.0f);
            // The emergency caption is drawn as button 8's own text rather than through m_msg.
            m_detail.GetButton(8).TextDraw(caption);//sizeね
			m_proc_type = ProcType.Emergency;
        }
    }

	private void DetailClose()
    {
        if (m_detail != null)
        {
            m_detail_parent.SetActiveRecursively(false);
		}
		if(m_msg!=null)
		{
			m_msg.Visible(false);
		}
        // This runs before m_proc_type changes, so the offset from Emergency_Open is undone while
        // the state still says Emergency.
        if (m_proc_type == ProcType.Emergency)
        {
            m_detail.GetButton(5).SetDefaultPos(); //offset
        }
    }

    //-----------------
    // Init  Release
    //-----------------
    private void New_Init()
    {
        base.Init();

        m_layout.SetParent(m_parent, 5);
        //TextMesh
        m_layout.GetMesh(4).Visible(false);
        {
	        int mesh_no =0;
			for (int i = 0; i < 4; i++)
        	{
            	// All four rows start hidden. The loop below shows only the rows whose notice has
            	// a non-empty title.
            	m_layout.GetButton(6 + mesh_no).Visible(false);
            	m_layout.GetButton(6 + mesh_no).SetValid(true);
            	m_layout.GetMesh(5 + mesh_no).Visible(false);
            	mesh_no += 2;
			}
        }
        NAMesh splane = m_layout.GetMesh(4);
        // The title is fitted to mesh 4's UV size times its scale and drawn slightly in front of
        // it on z.
        m_titleTextMesh.setPosition(splane.Pos().x, splane.Pos().y, splane.UV().width * splane.Scale().x,
                                   splane.UV().height * splane.Scale().y, NATextMesh.AnchorType.CENTER_MID);
        m_titleTextMesh.ColorNo(0);//<= text_normal
        m_titleTextMesh.PosZ(splane.PosZ() + 0.01f);
        m_titleTextMesh.Draw("お知らせ");
        m_titleTextMesh.Visible(false);

        List<InfomationMst> infolist = DataBase.Inst().Master().Info();
        {
            int new_count = 5;
            int memo_index = 0;
            int button_day_index = 6;
            // Worked example: with 2 Info records, rows 0 and 1 get day text and title buttons 6
            // and 8, and the loop stops at i = 2 on button 10.
            for (int i = 0; i < 4; i++)
            {
                // With fewer than four items the loop stops at the first empty slot, whose button
                // stays hidden and ignores input.
                if (i >= infolist.Count)
                {//数合わなければとめて
                    m_layout.GetButton(button_day_index).SetValid(true);
                    break;
                }

                NAMesh nummesh = m_layout.GetMesh(new_count);

                // memo_index and i advance together, so m_dayTextMeshs[memo_index] is the mesh
                // just added for row i.
                m_dayTextMeshs.Add(new NATextMesh());
                m_dayTextMeshs[memo_index].setPosition(nummesh.Pos().x, nummesh.Pos().y, nummesh.UV().width * nummesh.Scale().x,
                                                      nummesh.UV().height * nummesh.Scale().y, NATextMesh.AnchorType.LEFT_UP);
                m_dayTextMeshs[memo_index].ColorNo(0);		//<= text_normal
                m_dayTextMeshs[memo_index].PosZ(nummesh.PosZ() + 0.01f);
                m_dayTextMeshs[memo_index].Draw( infolist[i].data);
                if (infolist[i].title.Length > 0)
                {//info text exist open
                    m_layout.GetButton(button_day_index).Visible(true);
                }
                m_layout.GetButton(button_day_index).TextDraw( infolist[i].title);
                m_layout.GetButton(button_day_index).TextColor(1);	//text_normal
                m_layout.GetButton(button_day_index).setAnchor(NATextMesh.AnchorType.LEFT_UP);

                {//色変更
                    // These fixed labels are set inside the loop on every pass, with the same
                    // values each time.
                    m_layout.GetButton(2).TextDraw("とじる");
                    m_layout.GetButton(2).TextColor(1);//text_normal
                    m_layout.GetButton(3).TextDraw("過去の\nお知らせ");
                    m_layout.GetButton(3).TextColor(1);//text_normal
                    m_layout.GetButton(3).TextScale(new Vector2(0.7f, 0.7f));
                    m_layout.GetButton(3).TextAlign(1);
                }
                new_count += 2;
                memo_index++;
                button_day_index += 2;
            }
        }
        
        // SetBanner must run before the wrappers are built, because it assigns the banner
        // materials to buttons 13 and 14.
        SetBanner();
        m_bannerButton.Add(new BannerButton(m_layout.GetButton(13)));
        m_bannerButton.Add(new BannerButton(m_layout.GetButton(14)));
        List<BannerMst> infolist2 = DataBase.Inst().Master().Banner();
        int index = 0;
        // Banner records whose no equals 2 fill the wrappers in order and the loop stops once both
        // have data. With no values 1, 2, 2, 2, the second and third records are used.
        for (int i = 0; i < infolist2.Count; i++)
        {
            if( infolist2[i].no == 2 )
            {
                if (m_bannerButton[index] != null)
                {
                    m_bannerButton[index].BannerData = infolist2[i];
                }
                index++;
                if (index >= m_bannerButton.Count)
                {
                    break;
                }
            }
        }
        Close();
    }
    private void Detail_Init()
    {
        m_detail.SetParent(m_detail_parent, 5);

        //TextMesh
        m_detail.GetButton(7).Visible(false);
        m_detail.GetButton(8).Visible(false);
        {//色変更
            m_detail.GetButton(2).TextDraw("もどる");
            m_detail.GetButton(2).TextColor(1);//text_normal 
            m_detail.GetButton(3).TextDraw("とじる");
            m_detail.GetButton(3).TextColor(1);//text_normal
            m_detail.GetButton(4).TextDraw("詳細");
            m_detail.GetButton(4).TextColor(1);//text_normal

            m_detail.GetButton(5).TextDraw("もどる");
            m_detail.GetButton(5).TextColor(1);//text_normal
            m_detail.GetButton(6).TextDraw("とじる");
            m_detail.GetButton(6).TextColor(1);//text_normal

            m_detail.GetButton(8).TextDraw("ダミー");
            m_detail.GetButton(8).TextColor(1);//text_normal
        }
        DetailClose();
    }

    //-----------------
    // Proc
    //-----------------
    private void NewProc()
    {
        base.Proc();
        if (m_layout != null)
        {
            m_layout.Proc();
            int mesh_no = 6;
            for (int i = 0; i < 4; i++)
            {
                if (m_layout.GetButton(mesh_no).TouchFlag())
                {
                    m_layout.GetButton(mesh_no).TextColor(5);//text_touch
                }
                else
                {
                    m_layout.GetButton(mesh_no).TextColor(2);//text_normal_push
                }
                mesh_no += 2;
            }
        }
    }
    private void DetailProc()
    {
        if (m_detail != null)
        {
            m_detail.Proc();
        }
    }

	/// 緊急メニュー表示時のプロシージャ
    private void EmergencyProc()
    {
        if (m_detail != null)
        {
            m_detail.Proc();
        }
    }

    //-----------------
    // Init  Release
    //-----------------
    public override void Init()
    {
        // Detail_Init ends in DetailClose, so both views start hidden after Init.
        New_Init();
        Detail_Init();
    }
    public override void Release()
    {
        base.Release();
        for (int i = 0; i < m_dayTextMeshs.Count; i++)
        {
            if (m_dayTextMeshs[i] != null)
            {
                m_dayTextMeshs[i].Release();
                m_dayTextMeshs[i] = null;
            }
        }
		m_dayTextMeshs.Clear();
        if (m_titleTextMesh != null)
        {
            m_titleTextMesh.Release();
            m_titleTextMesh = null;
        }
        if (m_msg != null)
        {
            m_msg.Release();
            m_msg = null;
        }
        if(m_detail!=null)
        {
            m_detail.Release();
            m_detail = null;
        }
        if (m_detail_parent != null)
        {
            // m_detail_parent was created in the constructor rather than by a layout, so it is
            // destroyed explicitly here.
            UnityEngine.Object.Destroy(m_detail_parent);
            m_detail_parent = null;
        }
    }
    //-----------------
    // バナー初期化
    //----------------
    public void SetBanner()
    {
        m_layout.GetButton(13).ChangeMaterial(CommonBanner.Ins().GetMaterial(1));
        m_layout.GetButton(14).ChangeMaterial(CommonBanner.Ins().GetMaterial(2));
    }
    //-----------------
    // Proc
    //-----------------
    public override void Proc()
    {
        switch (m_proc_type)
        {
            case ProcType.NewProc:
                NewProc();
                break;
            case ProcType.DetailProc:
                DetailProc();
                break;
            case ProcType.Emergency:
                EmergencyProc();
                break;
            case ProcType.DBIsDone:
                waitBanner();
                break;
            case ProcType.CommonDialogWait:
                CommonDialogWait();
                break;
            case ProcType.BannerFadeWait:
                bannerFadeOutWait();
                break;
        }
    }

    private void waitBanner()
    {
        // Called every frame while m_proc_type is DBIsDone. Any phase other than success or error
        // keeps polling.
        m_bannerButton[m_touch_banner_index].WaitCommunicate();
        //通信中は抜けます
        if (m_bannerButton[m_touch_banner_index].Type == BannerButton.enPhaseType.CommunicateWait)
        {
            return;
        }
        //通信成功した時
        if (m_bannerButton[m_touch_banner_index].Type == BannerButton.enPhaseType.CommunicateSuccess)
        {
            m_bannerButton[m_touch_banner_index].FadeOut(m_scene);
            m_proc_type = ProcType.BannerFadeWait;
        }
        else if (m_bannerButton[m_touch_banner_index].Type == BannerButton.enPhaseType.Error)
        {
            //エラーが発生した時
            CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
            CommonDialog.Inst().SetText("エラー", DataBase.Inst().ErrorMsg());
            m_proc_type = ProcType.CommonDialogWait;
        }
    }

    private void bannerFadeOutWait()
    {
        // m_proc_type is not changed here, so this runs every frame once the fade has started.
        m_bannerButton[m_touch_banner_index].FadeOutWait(m_scene);
    }

    private void CommonDialogWait()
    {
        CommonDialog.Inst().Proc();
        DialogBase.emResult result = CommonDialog.Inst().Result;
        // Only a Yes result closes the error dialog and returns to the list view. Any other result
        // keeps waiting.
        if (result == DialogBase.emResult.Yes)
        {
            CommonDialog.Inst().Close();
            m_proc_type = ProcType.NewProc;
        }
    }
 
    //-----------------
    // Touch
    //-----------------

    private void TouchBanner(int index)
    {
        // If the banner needs no communication wait, the scene jumps immediately. Otherwise
        // waitBanner polls it through the DBIsDone state.
        if (m_bannerButton[index].JumpSceneCheck() != BannerButton.enPhaseType.CommunicateWait)
        {
            m_bannerButton[index].JumpScene(m_scene);
            m_proc_type = ProcType.NewProc;
        }
        else
        {
            m_proc_type = ProcType.DBIsDone;
        }
    }

    //-----------------
    // ボタン
    //-----------------
    protected override void OnButton(NAButton button)
    {
        base.OnButton(button);
        m_id = button.GetVarInt();
        if (m_id == 2)
        {
            CommonSE.Inst().Play(CommonSE.SE_TYPE.SE005);
        }
        else
        {
            CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
        }
        // Row buttons sit at 6 + 2k, so ids 6, 8, 10 and 12 map to rows 0 to 3, matching
        // New_Init's layout.
        if (6 <= m_id && m_id <= 12)
        {//詳細OPEN
            if (m_id == 6)
            {//date
                m_info_index = 0;
            }
            else if (m_id == 8)
            {
                m_info_index = 1;
            }
            else if (m_id == 10)
            {
                m_info_index = 2;
            }
            else if (m_id == 12)
            {
                m_info_index = 3;
            }
            NewClose();
            DetailOpen();
        }
        else if (m_id == 2)
        {
            Close();
        }
        else if (m_id == 3)
        {//遊び方
            NAHsp.WebView("http://help.example/disp/index?bbsid=2460&docid=7780462");
        }
        else if (m_id == 13)
        {
            m_touch_banner_index = 0; //上
            TouchBanner(m_touch_banner_index);
        }
        else if (m_id == 14)
        {
            m_touch_banner_index = 1; //下
            TouchBanner(m_touch_banner_index);
        }
    }
    private void OnButtonDetail(NAButton button)
    {
        m_id = button.GetVarInt();

        // Ids 2, 3 and 4 are handled in any state. Ids 5 and 6 change meaning with m_proc_type
        // below.
        if (m_id == 2)
        {
            CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
            DetailClose();
            NewOpen();
        }
        else if (m_id == 3)
        {
            CommonSE.Inst().Play(CommonSE.SE_TYPE.SE005);
            Close();
        }
        else if (m_id == 4)
        {//リンク先飛ぶよ
            CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
            List<InfomationMst> infolist = DataBase.Inst().Master().Info();
            string url = string.Empty;
            if (m_info_index < infolist.Count)
            {
                url = infolist[m_info_index].url;
            }
            NAHsp.WebView(url);
        }
        // In the detail view, button 5 goes back to the list and button 6 closes. Going back sets
        // NewProc through NewOpen, so the Emergency check below cannot also run on the same press.
        if (m_proc_type == ProcType.DetailProc)
        {
            if (m_id == 5)
            {
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
                DetailClose();
                NewOpen();
            }
            else if (m_id == 6)
            {
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE005);
                Close();
            }
        }
        // In the emergency view, button 5 (OK) closes the dialog and button 6 opens the urgent
        // notice's URL.
        if (m_proc_type == ProcType.Emergency)
        {
            if (m_id == 5)
            {
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE005);
                Close();
            }
            else if (m_id == 6)
            {//上段表示
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
                UrgentInfoMst urgentinfo = DataBase.Inst().Master().UrgentInfo();
                string url  = string.Empty;
                if(urgentinfo!=null)
                {
                    url = urgentinfo.url;
                }
                NAHsp.WebView(url);
            }
        }
    }
    //-----------------
    // 開閉（ボタンラッパー）
    //-----------------

    public override void Close()
    {
        // Closing always reports Yes and hides both views. DetailClose runs while m_proc_type
        // still holds the last state, so the emergency offset is reset.
        m_result = emResult.Yes;
        base.Close();
        NewClose();
        DetailClose();
        m_titleTextMesh.Visible(false);
    }
    public override void Open()
    {
        base.Open();
        NewOpen();
        m_titleTextMesh.Visible(true);
    }

    /// <summary>
    /// Normal opens the list view. Emergency hides the list and shows the urgent notice in the
    /// detail layout, playing SE004 itself.
    /// </summary>
    public void Open(Info_Type type)
    {
        if (type == Info_Type.Emergency)
        {
            m_stop_se = true;//se
        }
        base.Open();
        if (type == Info_Type.Normal)
        {//新規オープン
            NewOpen();
        }
        else if (type == Info_Type.Emergency )
        {//緊急オープン
            CommonSE.Inst().Play(CommonSE.SE_TYPE.SE004);
            NewClose();
            Emergency_Open();
        }
        m_titleTextMesh.Visible(true);
    }
}
}
