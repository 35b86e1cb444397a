/*
 * Builds a two-button dialog under one parent mesh: a background quad, two buttons and up to three
 * text labels. All parts are parented to it, so moving, layering or hiding the parent affects the
 * whole dialog. Each frame, Proc forwards to the buttons. A completed press stores that button's
 * index through OnButton, and VarInt reports it until Visible(true) resets it to -1.
 */
using UnityEngine;
using System;

namespace PrileLin {

public class NADialog
{
	private enum Text {
		Base,
		YES,
		NO,
		
		Max
	}
	
	/// <summary>
	/// Index 0 places the background, and indices 1 and 2 place buttons 0 and 1, relative to the
	/// parent.
	/// </summary>
	private Vector2[]	IMG_POS = {
		new Vector2(    0,   0),
		new Vector2(  -80,  90),
		new Vector2(   70,  90),
	};
	
	/// <summary>
	/// Index 0 is the background UV. Index 1 is each button's on UV and index 2 its off UV, shared
	/// by both buttons.
	/// </summary>
	private Rect[]		IMG_RECT = {
		new Rect(   14,  14, 324, 276),
		new Rect(  358,  74, 146,  52),
		new Rect(  358,  14, 146,  52),
	};
	
	private NAMesh			m_parent;
	private NAMesh			m_mesh;
	private NAButton[]		m_button;
	private NATextMesh[]	m_text;
	/// <summary>
	/// Index of the last pressed button, or -1 if none since construction or the last
	/// Visible(true).
	/// </summary>
	private int				m_id;
	
	public NADialog(Material mat,Vector2 pos,string msg)
	{
		// The parent must exist before BaseDialog, which attaches every child to it.
		m_parent = new NAMesh("ダイアログ");
		m_id = -1;
		BaseDialog( mat, pos, msg, "はい", "いいえ" );
	}

	///ベースの作成
	private void BaseDialog(Material mat,Vector2 pos,string msg,string left,string right)
	{
		m_mesh = new NAMesh();
		m_mesh.Anchor(4);
		m_mesh.SetMesh(	mat, IMG_RECT[0].width, IMG_RECT[0].height );
		m_mesh.UV( IMG_RECT[0] );
		m_mesh.Pos( IMG_POS[0] );
		m_mesh.Parent( m_parent.Obj() );

		m_button = new NAButton[2];
		for(int i=0;i<m_button.Length;i++)
		{
			m_button[i] = new NAButton();
			// Set before NAButtonTap so that the button's hit area and mesh use this anchor.
			m_button[i].Anchor(4);
			m_button[i].NAButtonTap(string.Empty, mat, IMG_POS[i+1], IMG_RECT[1], IMG_RECT[2], null, OnButton );
			m_button[i].PosZ( m_mesh.PosZ()+0.01f );
			// This index becomes m_id when this button's on-callback fires.
			m_button[i].SetVarInt( i );
			m_button[i].Parent( m_parent.Obj() );
		}
		
		// Sized to Text.Max; an empty string leaves its slot null, and Release skips null slots.
		m_text = new NATextMesh[3];
		if(msg.CompareTo(string.Empty) != 0){
			m_text[ (int)Text.Base ] = new NATextMesh();
			m_text[ (int)Text.Base ].ColorNo(0);
			m_text[ (int)Text.Base ].Align(1);
			m_text[ (int)Text.Base ].Anchor(4);
			m_text[ (int)Text.Base ].Pos( new Vector2(0,-20) );
			m_text[ (int)Text.Base ].PosZ( m_mesh.PosZ()+0.01f );
			m_text[ (int)Text.Base ].Draw(msg);
			m_text[ (int)Text.Base ].Parent( m_parent.Obj() );
		}
		if(left.CompareTo(string.Empty) != 0){
			m_text[ (int)Text.YES ] = new NATextMesh();
			m_text[ (int)Text.YES ].ColorNo(0);
			m_text[ (int)Text.YES ].Align(1);
			m_text[ (int)Text.YES ].Anchor(4);
			// Same position as button 0, with a z offset beyond the button's so the label layers
			// against it.
			m_text[ (int)Text.YES ].Pos( new Vector2(-80,90) );
			m_text[ (int)Text.YES ].PosZ( m_mesh.PosZ()+0.02f );
			m_text[ (int)Text.YES ].Draw(left);
			m_text[ (int)Text.YES ].Parent( m_parent.Obj() );
		}
		if(right.CompareTo(string.Empty) != 0){
			m_text[ (int)Text.NO ] = new NATextMesh();
			m_text[ (int)Text.NO ].ColorNo(0);
			m_text[ (int)Text.NO ].Align(1);
			m_text[ (int)Text.NO ].Anchor(4);
			m_text[ (int)Text.NO ].Pos( new Vector2(70,90) );
			m_text[ (int)Text.NO ].PosZ( m_mesh.PosZ()+0.02f );
			m_text[ (int)Text.NO ].Draw(right);
			m_text[ (int)Text.NO ].Parent( m_parent.Obj() );
		}
		
		// The parent is placed after the children are attached, so they keep their offsets
		// relative to it.
		m_parent.Pos( pos );
		m_parent.PosZ(20.0f);
	}
	
	///	角開放
	public void Release()
	{
		// Children are released before the background mesh and the parent.
		int i;
		for( i=0; i<m_text.Length; i++ ){
			if(m_text[i] != null){
				m_text[i].Release();
				m_text[i] = null;
			}
		}
		for(i=0;i<m_button.Length;i++){
			if(m_button[i] != null){
				m_button[i].Release();
				m_button[i] = null;
			}
		}
		
		if(m_mesh != null){ m_mesh.Release();		m_mesh = null; }

		if(m_parent != null){ m_parent.Release();	m_parent = null; }
	}
	
	///	描画レイヤーを設定する
	public void Layer(int layer)
	{
		 NAUtil.SetLayerRecursively( m_parent.Obj(), layer );
	}
	
	///	ダイアログの位置を変更する
	public void Pos(Vector2 pos)
	{
		m_parent.Pos(pos);
	}
	
	///	ダイアログの表示非表示を行う
	public void Visible(bool flg)
	{
		if(flg == true){
			m_id = -1;
		}
		m_parent.Obj().SetActiveRecursively( flg );
	}

	///	押下されたボタンのIDを返す
	public int VarInt() { return m_id; }
	
	///	毎フレーム判定のループ
	public void Proc()
	{
		// Both buttons are polled; only their on-callback changes m_id.
		for(int i=0;i<m_button.Length;i++){
			m_button[i].Proc();
		}
	}

	///	ボタンが押下された時の処理
	private void OnButton(NAButton button)
	{
		m_id = button.GetVarInt();
	}
}


}	/// End of namespace...
