/*
 * Shows an event dialog with the player's event points, the event period and four point-threshold
 * stamps. Load(0) starts loading the layout file and IsDone polls it, calling Init once the file
 * is ready. Init binds text meshes to layout meshes and labels the buttons. Open(EventInfo) then
 * fills in the data and shows the dialog. OnButton either sets the result or opens the event URL
 * that Open stored, so Open must run before button 3 is usable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrileLin
{
public class Event01Dialog:DialogBase
{
    private	NATextMesh			m_pointTextMesh;
    private NATextMesh			m_periodTextMesh;
    private List<NAMesh>        m_stamps;
    private List<NATextMesh>    m_pointTextMeshs;
    /// <summary>
    /// Layout mesh indices of the four stamp images. Each entry pairs by position with
    /// m_stampsPointID and m_stampsNum.
    /// </summary>
    private readonly int[] m_stampsID = {
        6, 7, 8, 9
    };
    /// <summary>
    /// Layout mesh indices where each stamp's threshold number is drawn.
    /// </summary>
    private readonly int[] m_stampsPointID = {
        10, 11, 12, 13
    };
    /// <summary>
    /// Point thresholds. A stamp stays visible only when the event points reach its value.
    /// </summary>
    private readonly int[] m_stampsNum = {
        10,32,50,64
    };

    /// <summary>
    /// Set by Open and read by OnButton when button 3 opens the web view.
    /// </summary>
    private string m_url;
   
    public Event01Dialog() : base()
    {
        m_stamps = new List<NAMesh>();
        m_pointTextMeshs = new List<NATextMesh>();
        m_parent.name = typeof(Event01Dialog).Name + "_parent";
    }
    public override void Load(byte count)
    {
        switch (count)
        {
        case 0:
            m_layout = new NALayOut();
            m_layout.FileLoad("ui/dialog/dialog_event01", OnButton, false);
            break;
        }
    }
    public override bool IsDone(byte count)
    {
        // The layout needs Proc each frame for its file load to advance before FileWait can report
        // completion.
        m_layout.Proc();
        if (m_layout.FileWait())
        {
            Init();
            return true;
        }
        return false;
    }
    public override void Init()
    {
        base.Init();

        // Parents the layout under m_parent so that showing or hiding the dialog moves the whole
        // layout.
        m_layout.SetParent(m_parent, 5.0f);

        m_pointTextMesh = new NATextMesh();

        // Mesh 5 only gives the position for the point text, so it is hidden and the text mesh is
        // drawn over its area.
        m_layout.GetMesh(5).Visible(false);
        m_pointTextMesh.SetPositionToNAMesh(m_layout.GetMesh(5), NATextMesh.AnchorType.CENTER_MID, true);
        m_pointTextMesh.FontSize(10);

        m_periodTextMesh = new NATextMesh();

        // Mesh 14 is used the same way as a position for the period text.
        m_layout.GetMesh(14).Visible(false);
        m_periodTextMesh.SetPositionToNAMesh(m_layout.GetMesh(14), NATextMesh.AnchorType.CENTER_MID, true);
        m_periodTextMesh.FontSize(10);
        //ボタンテキストセット
        m_layout.GetButton(2).TextDraw("ＯＫ");
        m_layout.GetButton(2).TextColor(1);//text_normal 

        m_layout.GetButton(3).TextDraw("イベント詳細");
        m_layout.GetButton(3).TextColor(1);//text_normal

        // The dialog starts hidden until Open(EventInfo) is called.
        Close();
    }
    public override void Release()
    {
        base.Release();
        if (m_pointTextMesh != null)
        {
            m_pointTextMesh.Release();
            m_pointTextMesh = null;
        }
        if (m_periodTextMesh != null)
        {
            m_periodTextMesh.Release();
            m_periodTextMesh = null;
        }
        if (m_pointTextMeshs != null)
        {
            for (int i = 0; i < m_pointTextMeshs.Count; i++)
            {
                if (m_pointTextMeshs[i] != null)
                {
                    m_pointTextMeshs[i].Release();
                    m_pointTextMeshs[i] = null;
                }
            }
            m_pointTextMeshs.Clear();
            m_pointTextMeshs = null;
        }
        // The stamp meshes come from the layout via GetMesh, so only the list is dropped here, not
        // the meshes.
        if (m_stamps != null)
        {
            m_stamps.Clear();
            m_stamps = null;
        }

    }
    public override void Proc()
    {
        if (m_layout != null)
        {
            m_layout.Proc();
        }        
    }
    protected override void OnButton(NAButton button)
    {
        base.OnButton(button);
        // The button's integer value identifies which button was pressed. Ids 2 and 3 are the ones
        // labeled in Init.
        m_id = button.GetVarInt();
        {
            CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
        }
        if (m_id == 2)
        {
            m_result = emResult.Yes;
        }
        if (m_id == 3)
        {
            NAHsp.WebView(m_url);
        }
    }
    public override void Close()
    {
        base.Close();
    }
    public void Open(EventInfo eventInfo)
    {
        m_url = eventInfo.url;
        m_pointTextMesh.Draw( eventInfo.point.ToString() + "モフ");
        // The start is formatted as month/day and the end adds hours and minutes, joined as
        // "start～end まで".
        string startwork = eventInfo.startdt.ToString("M/d");
        string endwork = eventInfo.enddt.ToString("M/d HH:mm");
        m_periodTextMesh.Draw(startwork + "～" + endwork + "まで");
        for (int i = 0; i < m_stampsID.Length; i++)
        {
            m_stamps.Add(m_layout.GetMesh(m_stampsID[i]));
            m_stamps[i].Visible(true);
            // A new text mesh is created for each stamp and kept in m_pointTextMeshs, so Release
            // can free it.
            NATextMesh stampTextMesh = new NATextMesh();
            stampTextMesh.SetPositionToNAMesh(m_layout.GetMesh(m_stampsPointID[i]), NATextMesh.AnchorType.CENTER_MID, true);
            stampTextMesh.Draw(m_stampsNum[i].ToString());
            stampTextMesh.Parent(m_parent);
            stampTextMesh.FontSize(10);
            stampTextMesh.ColorNo(1);
            stampTextMesh.Visible(true);
            m_pointTextMeshs.Add(stampTextMesh);
            // Worked example: with 40 points, 40 < 50 and 40 < 64, so the third and fourth stamps
            // are hidden and the first two stay visible.
            if (eventInfo.point < m_stampsNum[i])
            {
                m_stamps[i].Visible(false);
            }
        }
        base.Open();
    }

}

}
