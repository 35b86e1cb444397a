/*
 * Downloads one PNG image per banner entry in the master data and turns each into a Material,
 * handling one file at a time. Load starts every request and installs Wait as the step function.
 * The caller then calls Proc each frame and polls EndFlg and ErrorFlg. Materials are stored in
 * master-data order, so after an error-free load GetMaterial(i) belongs to banner i.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonBanner
{
    CommonFunc m_mainFunc = null;

    bool m_errorFlg = false;

    int m_cnt = 0;

    List<PrileLin.NAFile> m_file = new List<PrileLin.NAFile>();

    bool m_end = true;

    List<Material> m_mat = new List<Material>();

    /// <summary>
    /// Shared instance, created lazily by Ins; Release drops it so the next Ins builds a fresh one.
    /// </summary>
    static CommonBanner m_ins = null;

    public static CommonBanner Ins()
    {
        if (m_ins == null)
        {
            m_ins = new CommonBanner();
        }
        return m_ins;
    }

    public void Release()
    {
        Clear();
        if (m_ins != null)
        {
            m_ins = null;
        }
    }

    public void Clear()
    {
        m_cnt = 0;
        if (m_mat != null)
        {
            m_mat.Clear();
        }
        if (m_file != null)
        {
            for (int i = 0; i < m_file.Count; i++)
            {
                m_file[i].Release();
                m_file[i] = null;
            }
            m_file.Clear();
        }
    }

    public void Load()
    {
        // m_end stays false until Wait has handled the last file or hit an error.
        m_end = false;
        m_errorFlg = false;

        for (int i = 0; i < DataBase.Inst().Master().Banner().Count; i++)
        {
            PrileLin.NAFile file = new PrileLin.NAFile();
            file.LoadConnect("http://images.banner-host.example/spn/games/binan/banner/game/" + DataBase.Inst().Master().Banner()[i].imagepass + ".png");
            m_file.Add(file);
        }

        m_mainFunc = Wait;
    }

    public void Proc()
    {
        if (m_mainFunc != null)
        {
            m_mainFunc();
        }
    }

    private void Wait()
    {
        if (m_file[m_cnt].ConectState() == true)
        {
            // Marked finished before the checks; only the success branch with banners still left
            // undoes this.
            m_end = true;
            m_mainFunc = null;
            Texture2D tex = m_file[m_cnt].GetImageData();

            //それぞれのテクスチャに対してエラーチェック
            if (m_file[m_cnt].Error().CompareTo(string.Empty) != 0)
            {
                // Any file error drops every material and file gathered so far, so no partial set
                // remains; m_end stays true so polling stops.
                Clear();
                m_errorFlg = true;
            }
            else
            {
                m_mat.Add(m_file[m_cnt].LoadMaterial(tex, false));

                int max = DataBase.Inst().Master().Banner().Count;

                // With 3 banners m_cnt goes 0, 1, 2, 3; at 3 the test fails, so m_mainFunc stays
                // null and m_end stays true.
                m_cnt++;
                if (m_cnt < max)
                {
                    m_end = false;
                    m_mainFunc = Wait;
                }
            }
        }
    }

    public bool EndFlg()
    {
        return m_end;
    }

    public bool ErrorFlg()
    {
        return m_errorFlg;
    }

    public Material GetMaterial(int no)
    {
        return m_mat[no];
    }
}
