/*
 * Builds a touch button from a textured quad, an optional text mesh and a hit rectangle.
 * NAButtonTap or NAButtonRepeat must run first: they create the mesh, store the callbacks and
 * compute the hit rectangle from position, scale and anchor, and most later calls go through that
 * mesh. The position and scale setters recompute m_rectHit so it follows the drawn quad. Proc is
 * called each frame. It tests touch 0 against the hit rectangle, fires the tap, repeat or on
 * callbacks, and switches UVs or the change mesh to show whether the button is touched.
 */
using UnityEngine;
using System;

namespace PrileLin {

public class NAButton
{
	/// <summary>
	/// Called with this button when touch action 1 starts inside the hit area.
	/// </summary>
	private NAButtonFunc	m_tapFunc;
	private NAButtonFunc	m_onFunc;
	private	NAButtonFunc	m_repeatFunc;
	
	private GameObject		m_obj;
	private NAMesh			m_mesh;
	private	NATextMesh		m_text;
	private NATextMesh.AnchorType m_textAnchorType;
	/// <summary>
	/// Anchor id, which also selects the HitRect shift. Set it with Anchor before NAButtonTap or
	/// NAButtonRepeat: the mesh does not exist yet, so only the id is stored, and Button then
	/// applies it.
	/// </summary>
	private int				m_anchor;
	private Vector2			m_pos;
	/// <summary>
	/// Captured when Button runs; SetDefaultPos returns here.
	/// </summary>
	private Vector2			m_default_pos;
	private Vector2			m_scale;
	/// <summary>
	/// Set when action 1 lands inside the hit area and cleared on action 3. It gates the
	/// on-callback and chooses the on or off UV in Proc.
	/// </summary>
	private bool			m_touchFlg;
	private	int				m_varInt;
	private	bool			m_animFlg;
	/// <summary>
	/// While true, Proc returns at once. Visible(false) sets it, Visible(true) clears it, and
	/// SetValid sets it directly.
	/// </summary>
	private bool			m_valid;

	private Rect			m_rectOn;
	private Rect			m_rectOff;
	private Rect			m_rectNG;
	/// <summary>
	/// Hit rectangle in the button's own coordinates: the position, sized by the off UV rect times
	/// scale, then shifted by HitRect.
	/// </summary>
	private Rect			m_rectHit;
	
	/// <summary>
	/// Added only to the width and height in Proc; x and y are not moved.
	/// </summary>
	private	float			m_colision_offset_w,m_colision_offset_h;
	/// <summary>
	/// Optional second mesh that Proc shows in place of m_mesh while the button is touched.
	/// </summary>
	private NAMesh			m_changeMesh;

	///	初期化関数
	public NAButton(){
		m_anchor = 0;
		m_animFlg = false;
		m_valid = false;
	}

	///	タップ処理を登録する
	public void NAButtonTap(string text,Material mat,Vector2 pos,Rect on,Rect off,NAButtonFunc tapFunc,NAButtonFunc onFunc)
	{
		Button( text, mat, pos, on, off, tapFunc, null, onFunc);
	}

	///	タップ処理を登録する
	public void NAButtonTap(string text,Material mat,Vector2 pos,Rect on,Rect off,NAButtonFunc tapFunc,NAButtonFunc onFunc,Vector2 scale)
	{
		Button( text, mat, pos, on, off, tapFunc, null, onFunc, scale);
	}

	///	リピート処理を登録する
	public void NAButtonRepeat(string text,Material mat,Vector2 pos,Rect on,Rect off,NAButtonFunc repeatFunc,NAButtonFunc onFunc)
	{
		Button( text, mat, pos, on, off, null, repeatFunc, onFunc);
	}


	// ボタンの定義
	private void Button(string text,Material mat,Vector2 pos,Rect on,Rect off,NAButtonFunc tapFunc,NAButtonFunc repeatFunc,NAButtonFunc onFunc)
	{
		m_obj = null;
		m_pos  = pos;
		m_default_pos = m_pos;
		m_scale = Vector2.one;
		m_touchFlg = false;
		m_rectOn = on;
		m_rectOff = off;
		m_rectNG = off;
		// The size comes from the off UV rect times scale; scale is one here, so a 146x52 off rect
		// gives a 146x52 area before the anchor shift.
		m_rectHit = new Rect( m_pos.x, m_pos.y, m_rectOff.width * m_scale.x, m_rectOff.height * m_scale.y);
		m_rectHit = HitRect( m_rectHit );

		m_tapFunc = tapFunc;
		m_repeatFunc = repeatFunc;
		m_onFunc  = onFunc;
		m_mesh = new NAMesh();
		// Uses whatever anchor id was stored before this call.
		m_mesh.Anchor(m_anchor);
		m_mesh.SetMesh(mat,off.width,off.height);
		m_mesh.UV(off);
		m_mesh.Pos( pos );
		m_textAnchorType = NATextMesh.AnchorType.CENTER_MID;
		TextDraw(text);
	}

	/// <summary>
	/// Same steps as the other overload, but the given scale is applied to both the hit area and
	/// the mesh.
	/// </summary>
	private void Button(string text,Material mat,Vector2 pos,Rect on,Rect off,NAButtonFunc tapFunc,NAButtonFunc repeatFunc,NAButtonFunc onFunc,Vector2 scale)
	{
		m_obj = null;
		m_pos  = pos;
		m_default_pos = m_pos;
		m_scale = scale;
		m_touchFlg = false;
		m_rectOn = on;
		m_rectOff = off;
		m_rectNG = off;
		m_rectHit = new Rect( m_pos.x, m_pos.y, m_rectOff.width * m_scale.x, m_rectOff.height * m_scale.y);
		m_rectHit = HitRect( m_rectHit );

		m_tapFunc = tapFunc;
		m_repeatFunc = repeatFunc;
		m_onFunc  = onFunc;
		m_mesh = new NAMesh();
		m_mesh.Anchor(m_anchor);
		m_mesh.SetMesh(mat,off.width,off.height);
		m_mesh.UV(off);
		m_mesh.Pos( pos );
		m_mesh.Scale(new Vector2(m_scale.x,m_scale.y) );
		m_textAnchorType = NATextMesh.AnchorType.CENTER_MID;
		TextDraw(text);
	}
	
	public void SetChangeMesh( Material mat )
	{
		// Copies the main mesh's off UV, position and scale with another material and starts
		// hidden. It reads m_rectOff, m_pos and m_scale, so it must run after Button.
		m_changeMesh = new NAMesh();
		m_changeMesh.Anchor( m_anchor );
		m_changeMesh.SetMesh( mat, m_rectOff.width, m_rectOff.height );
		m_changeMesh.UV( m_rectOff );
		m_changeMesh.Pos( m_pos );
		m_changeMesh.Scale( new Vector2(m_scale.x,m_scale.y) );
		m_changeMesh.Visible( false );
	}
	
	public void TapCallBack(NAButtonFunc tapFunc) { m_tapFunc = tapFunc; }
	public void RepeatCallBack(NAButtonFunc repeatFunc) { m_repeatFunc = repeatFunc; }
	public void OnCallBack(NAButtonFunc onFunc) { m_onFunc = onFunc; }

	///	使用マテリアルを変更する
	public void ChangeMaterial(Material mat)
	{
		m_mesh.ChangeMaterial(mat);
	}

	///	保持しているメッシュを返却する
	public NAMesh GetMesh() { return m_mesh; }

	///	ポジションを変更する
	public void SetPos(Vector2 pos)
	{
		m_pos = pos;
		m_rectHit = new Rect( m_pos.x, m_pos.y, m_rectOff.width * m_scale.x, m_rectOff.height * m_scale.y);
		m_rectHit = HitRect( m_rectHit );
		m_mesh.Pos(pos);
		
		if(m_text != null){
			// Centres the text on the hit rectangle computed just above.
			m_text.Pos( new Vector2( m_pos.x+m_rectHit.width/2, m_pos.y+m_rectHit.height/2) );
		}
	}
	
	///	オフセットで位置を指定する
	public void SetOffset(Vector2 offset)
	{
		// The offset is added to the current position, so repeated calls accumulate.
		Vector2 set = m_pos + offset;
		SetPos( set );
	}
	
	///	初期座標に戻す
	public void SetDefaultPos()
	{
		SetPos( m_default_pos );
	}
	
	///	開放
	public void Release()
	{
		if(m_text != null){
			m_text.Release();
			m_text = null;
		}
		if(m_mesh != null){
			m_mesh.Release();
			m_mesh = null;
		}
		if( m_changeMesh != null ){
			m_changeMesh.Release();
			m_changeMesh = null;
		}
	}
	
	///	座標の原点位置の設定
	public void Anchor(int id)
	{
		// For several ids this shifts m_pos by the off rect size and moves the mesh there, but the
		// hit rectangle is not recomputed. Each call adds the shift again. Example for id 0: with
		// a 52-high off rect, y goes from 90 to 142.
		m_anchor = id;
		if(m_mesh != null){
			m_mesh.Anchor(m_anchor);
			switch(id){
				default:
					break;
				case 0:
					m_pos.y += m_rectOff.height;
					break;
				case 4:
					m_pos.x += (m_rectOff.width/2);
					m_pos.y += (m_rectOff.height/2);
					break;
				case 5:
					m_pos.x += (m_rectOff.width/2);
					// Anchors 5 and 3 offset y by the height, keeping the previous y.
					m_pos.y += (m_rectOff.height);
					break;
				case 2:
					m_pos.x += m_rectOff.width;
					break;
				case 3:
					m_pos.x += m_rectOff.width;
					m_pos.y += (m_rectOff.height);
					break;
			}
			m_mesh.Pos(m_pos);
		}
	}
	
	///	レイヤー番号を設定
	public void Layer(int layer)
	{
		if(m_mesh != null){ m_mesh.Layer(layer); }
		if(m_text != null){ m_text.Layer(layer); }
	}
	
	///	親機を登録
	public void Parent(GameObject obj)
	{
		m_obj = obj;
		if(m_mesh != null){ m_mesh.Parent( obj ); }
		if(m_text != null){ m_text.Parent(obj); }
	
	}
	///	Z座標を設定
	public void PosZ(float z)
	{
		if(m_mesh != null){ m_mesh.PosZ(z); }
		// The text is placed 0.01 further along z than the mesh so it layers against the quad.
		if(m_text != null){ m_text.PosZ(z+0.01f); }
	}
	public float PosZ() { return m_mesh.PosZ(); }

	///	スケールの変更を行う
	public void Scale(Vector2 scale) {
		// The scale and hit area update only when the mesh exists.
		if(m_mesh != null)
		{
			m_scale = scale;
			m_rectHit = new Rect( m_pos.x, m_pos.y, m_rectOff.width * m_scale.x, m_rectOff.height * m_scale.y);
			m_rectHit = HitRect( m_rectHit );
			m_mesh.Scale(scale);
		}
		if(m_text != null){
			m_text.Pos( new Vector2( m_pos.x+m_rectHit.width/2, m_pos.y+m_rectHit.height/2) );
			m_text.Scale(scale);
		}
	}
	
	///	テキストのみのスケールの変更
	public void TextScale(Vector2 scale) { if(m_text != null){ m_text.Scale(scale); } }
	
	///	テキストの色設定
	public void setTextColor( Color color ){ if(m_text != null){ m_text.ColorChange( color ); }}
	
	///	テキストの色設定
	public void TextColor(int no) { if(m_text != null){ m_text.ColorNo(no); } }

	///	テキストの位置設定
	public void TextAlign(int type) { if(m_text != null){ m_text.Align(type); } }
	
	///	テキストのフォントサイズの指定
	public void TextFontSize(float size) { if(m_text != null){ m_text.FontSize(size); } }
	
	///	表示非表示を設定
	public void Visible(bool flg)
	{
		if(m_mesh != null){ m_mesh.Visible(flg); }
		if(m_text != null){ m_text.Visible(flg); }
		// The flag is the inverse of visibility, so only visible buttons are processed by Proc.
		if(flg == true){
			m_valid = false;
		}else{
			m_valid = true;
		}
	}
	
	///	描画状態を返却
	public bool Visible() { return m_mesh.Visible(); }

	///	ボタンに文字描画を行う
	public void TextDraw(string text)
	{
		// Empty text creates nothing and leaves an existing text mesh showing its old string;
		// TextClear blanks it.
		if(text.CompareTo(string.Empty) != 0){
			if(m_text == null){
				m_text = new NATextMesh();
				m_text.ColorNo(0);
				m_text.setPosition(m_pos.x,m_pos.y,m_rectOff.width*m_scale.x,m_rectOff.height*m_scale.y,m_textAnchorType);
				// Reads the mesh's z, so the mesh must already exist, as it does when called from
				// Button.
				m_text.PosZ(m_mesh.PosZ()+0.01f);
				if(m_obj != null){ m_text.Parent(m_obj); }
			}
			m_text.Draw(text);
		}
	}
	
	///	ボタンにオフセット描画を行う。
	public void SetTextOffset(Vector2 offset)
	{
		if(m_text != null){
			m_text.setPosition(m_pos.x+offset.x,m_pos.y+offset.y,m_rectOff.width*m_scale.x,m_rectOff.height*m_scale.y,m_textAnchorType);
		}
	}

	///	描画文字をクリアする
	public void TextClear()
	{
		// Creates the text mesh on demand the same way TextDraw does, so a later TextDraw reuses
		// it.
		if(m_text == null){
			m_text = new NATextMesh();
			m_text.ColorNo(0);
			m_text.setPosition(m_pos.x,m_pos.y,m_rectOff.width*m_scale.x,m_rectOff.height*m_scale.y,m_textAnchorType);
			m_text.PosZ(m_mesh.PosZ()+0.01f);
			if(m_obj != null){ m_text.Parent(m_obj); }
		}
		m_text.Draw(string.Empty);
	}
	
	public void setAnchor(NATextMesh.AnchorType type) { m_textAnchorType = type;
		if(m_text != null){
			m_text.setPosition( m_pos.x, m_pos.y, m_rectOff.width, m_rectOff.height, m_textAnchorType );
		}
	}
		
	///	文字取得
	public string text { get {
			if(m_text == null){
				return null;
			}
			return m_text.text;
		} }

	///	通常時のUVを設定
	public void ButtonOFF(Rect rect) { m_rectOff = rect; }
	///	Hitしている間のUVを設定
	public void ButtonON(Rect rect) { m_rectOn = rect; }
	///	無効時のUVを設定
	public void ButtonNG(Rect rect) { m_rectNG = rect; }
	///	UVの切替アニメを行なわない
	public void AnimLock(bool flg ) { m_animFlg = flg; }
	///	ボタンが押下された時のr返却用
	public void SetVarInt(int varInt) { m_varInt = varInt; }
	///	ボタンが押下された時の返却値を返す
	public int GetVarInt() { return m_varInt; }
	///	ボタンの回避フラグ
	public void SetValid(bool flg) { m_valid = flg; }
	///	0:OFF、1:ON、2:NGのボタン状態を設定
	public void ButtonType(byte type)
	{
		// Codes other than 0, 1 and 2 leave the UV unchanged. Proc overwrites the UV each frame
		// unless AnimLock(true) is set.
		switch(type)
		{
			case 0:		// OFF
				m_mesh.UV(m_rectOff);
				break;
			case 1:		// ON
				m_mesh.UV(m_rectOn);
				break;
			case 2:		// NG
				m_mesh.UV(m_rectNG);
				break;
		}
	}
	
	///	当たり判定のサイズを増減するためのオフセット
	public void SetColisionOffset(float width,float height) { m_colision_offset_w = width; m_colision_offset_h = height; }
	
	///	ボタン処理の更新
	public void Proc()
	{
		if(m_valid == true){
			return;
		}
		if(m_mesh.Obj().active == false){
			return;
		}
		
		// Works on a copy, so the parent offset, rotation and collision offset below never change
		// the stored rectangle.
		Rect tmp = m_rectHit;

		if(m_obj != null)
		{
			// The parent's local position is added so the test runs in the parent's space.
			tmp.x += m_obj.transform.localPosition.x;
			tmp.y += m_obj.transform.localPosition.y;
			
			float t2 = 0.0f;
			// Only exact 90, 180 and 270 degree z rotations change the rectangle; the angle is
			// truncated to int first. Example for 90: a rect at (10,0) sized 146x52 becomes x =
			// -42 with size 52x146.
			switch((int)m_obj.transform.localRotation.eulerAngles.z){
				default:
					break;
				case 90:
					tmp.x	= tmp.x - tmp.height;
					tmp.y	= tmp.y;
					t2		= tmp.width;
					tmp.width = tmp.height;
					tmp.height = t2;
					break;
				case 180:
					tmp.x = tmp.x - tmp.width;
					tmp.y = tmp.y - tmp.height;
					break;
				case 270:
					tmp.x	= tmp.x;
					tmp.y = tmp.y - tmp.width;
					t2		= tmp.width;
					tmp.width = tmp.height;
					tmp.height = t2;
					break;
			}
		}
		
		// Positive values grow the rectangle and negative ones shrink it, both from its x,y
		// corner.
		tmp.width += m_colision_offset_w;
		tmp.height += m_colision_offset_h;
		
		// Only touch index 0 is read, and each frame handles at most one action code.
		if(NATouch.GetAction(0) == 1){
			if(Colision.CollisionPointRect( NATouch.GetPos(0), tmp )){
				m_touchFlg = true;
				if(m_tapFunc != null){
					m_tapFunc( this );
				}
			}
		}else
		if(NATouch.GetAction(0) == 3){
			// The on-callback needs both a start inside the area, recorded in m_touchFlg, and an
			// end inside it. The flag clears either way, so ending outside cancels the call.
			if(m_touchFlg){
				m_touchFlg = false;
				if(Colision.CollisionPointRect( NATouch.GetPos(0), tmp )){
					if(m_onFunc != null){
						m_onFunc( this );
					}
				}
			}
		}else
		if(NATouch.GetAction(0) == 2){
			// Does not check m_touchFlg, so the repeat callback fires on every frame that reports
			// action 2 inside the area.
			if(Colision.CollisionPointRect( NATouch.GetPos(0), tmp )){
				if(m_repeatFunc != null){
					m_repeatFunc(this);
				}
			}
		}

		// With AnimLock(true), the displayed UV and the change-mesh visibility are left as they
		// are.
		if(m_animFlg == true){
			return;
		}
		if(m_touchFlg == false){
			if(m_changeMesh != null){
				m_changeMesh.Visible(false);
				m_mesh.Visible( true );
			}
			m_mesh.UV(m_rectOff);
		}else{
			if(m_changeMesh != null){
				m_changeMesh.Visible(true);
				m_mesh.Visible( false );
			}
			m_mesh.UV(m_rectOn);
		}
	}

	///	押下されているかのフラグを返却
	public bool TouchFlag() { return m_touchFlg; }

	/// ボタンの当たり判定領域位置を計算する
	private Rect HitRect(Rect rect)
	{
		// Shifts the rectangle by its own size according to m_anchor; id 0 and unknown ids leave
		// it in place. Example for 4: a 146x52 rect at (-80,90) becomes (-153,64).
		Rect		t = rect;
		
		switch(m_anchor){
			case 1:
				t.y += t.height;
				break;
			case 2:
				t.x += t.width;
				break;
			case 3:
				t.x += t.width;
				t.y += t.height;
				break;
			
			case 4:
				t.x -= (t.width/2);
				t.y -= (t.height/2);
				break;
			
			case 5:
				t.x -= (t.width/2);
				t.y += (t.height);
				break;
			
			default:
			case 0:
				break;
		}
		
		return t;
	}
}


}	///	End of namespace...
