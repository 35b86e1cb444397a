/*
 * Records the latest scenario state from script tags so that the backlog can rebuild the scene.
 * FoggedCheck takes one tag split into its name and its arguments, and turns the name into a
 * number through ScriptTag.TagType. It then stores what that tag sets: data entries, the window,
 * the background, up to 20 character slots, sound, the popup, the current text page and the
 * choice. ScriptData later turns the stored state back into tag strings and passes them in a fixed
 * order to GameState.ScriptTagData. Release nulls the collections, so the instance cannot be used
 * after it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyneVia
{
	//バックログ用
	public class ScriptBackUp
	{
		/// <summary>
		/// Data entries by ID. m_dataSelect is the ID the next data tag uses, and it advances by
		/// one after each entry.
		/// </summary>
		private Dictionary<int , string> m_fileList = new Dictionary<int , string>();
		
		private int m_wndType;
		private BackClor m_bgColor = new BackClor();
		private byte m_bgRender;
		private Vector2 m_posBg = new Vector2(0 , 0);
		/// <summary>
		/// Character slots indexed by the number given with tag 27. A slot stays null until it is
		/// first selected, and ScriptData skips null slots.
		/// </summary>
		private CharaData[] m_chara = new CharaData[20];
		
		/// <summary>
		/// BGM number mapped to its value, with one entry per number; a repeated number replaces
		/// its earlier entry.
		/// </summary>
		private Dictionary<byte , byte> m_bgm = new Dictionary<byte , byte>();
		/// <summary>
		/// -1 means no SE or voice has been recorded, and ScriptData then writes no play tag for
		/// it.
		/// </summary>
		private sbyte m_se = -1;
		private sbyte m_voice = -1;
		
		/// <summary>
		/// The text page shown now. m_textFlg false means the page ended with ▼, so the next text
		/// line starts a new page.
		/// </summary>
		private TextData m_text = new TextData();
		private byte m_popUpFlg;
		private SelectData m_select = new SelectData();
		
		private byte m_wndName = 1;
		private sbyte m_bgSelect = -1;
		private byte m_bgFlg = 1;
		
		private int m_dataSelect;
		private sbyte m_popUpID = -1;
		private sbyte m_charaID = -1;
		
		private byte m_bgmSelect = 255;
		private bool m_textFlg = true;
		/// <summary>
		/// -1 means no BGM is playing; any other number is replayed with a fade-in.
		/// </summary>
		private sbyte m_bgmSelectPlay = -1;
		
		public ScriptBackUp()
		{
			// -1 marks that no background colour tag has been seen, so ScriptData writes no colour
			// tags.
			m_bgColor.color = -1;
		}
		
		public void Release()
		{
			if(m_fileList != null){
				m_fileList.Clear();
				m_fileList = null;
			}
			if(m_bgColor != null){
				m_bgColor = null;
			}
			for(int i = 0 ; i < m_chara.Length ; i++){
				if(m_chara[i] != null){
					m_chara[i] = null;
				}
			}
			if(m_bgm != null){
				m_bgm.Clear();
				m_bgm = null;
			}
			m_se = -1;
			m_voice = -1;
			if(m_text != null){
				m_text.text.Clear();
				m_text = null;
			}
			if(m_select != null){
				m_select = null;
			}
		}
		
		/// <summary>
		/// A count of -1 makes ScriptData write no choice tag.
		/// </summary>
		public void resetSelection()
		{
			m_select.cnt = -1;
		}
		
		public void FoggedCheck(string[] str)
		{
			int tag = ScriptTag.TagType(str[0]);
			
			// Strips NUL, quote and semicolon characters from each argument. A tag with no
			// arguments gets an empty first argument, so cases that read str[1] see an empty
			// string; the resize replaces only the local array.
			if(str.Length > 1){
				for(int i = 1 ; i < str.Length ; i++){
					str[i] = str[i].Replace("\0" , string.Empty);
					str[i] = str[i].Replace("\"" , string.Empty);
					str[i] = str[i].Replace(";" , string.Empty);
				}
			}else{
				System.Array.Resize(ref str , 2);
				str[1] = string.Empty;
			}
			
			switch(tag){
			case 2://データ登録
				// Removing first means the ContainsKey check always passes, so this overwrites any
				// entry at the current ID. Example: with m_dataSelect 3 and argument "a", entry 3
				// becomes "a" and the next ID is 4.
				m_fileList.Remove(m_dataSelect);
				if(!m_fileList.ContainsKey(m_dataSelect)){
					m_fileList.Add(m_dataSelect , str[1]);
					m_dataSelect++;
				}
				break;
			case 4://データ登録ID変更
				m_dataSelect = int.Parse(str[1]);
				break;
			case 5://データID指定登録
				m_dataSelect = int.Parse(str[1]);
				// Works like tag 2, but the ID comes from the first argument and the value from
				// the second.
				m_fileList.Remove(m_dataSelect);
				if(!m_fileList.ContainsKey(m_dataSelect)){
					m_fileList.Add(m_dataSelect , str[2]);
					m_dataSelect++;
				}
				break;
			case 6://名前指定
				m_text.name = str[1];
				break;
			case 7://テキスト表示
				// Lines pile up until one contains ▼, and the next line after that clears the
				// page. Example: "A" and "B▼" are stored together, then "C" clears them and starts
				// a page holding only "C".
				if(!m_textFlg){
					m_textFlg = true;
					m_text.text.Clear();
				}
				if(m_textFlg){
					m_text.text.Add(str[1]);
					if(str[1].IndexOf("▼") >= 0){
						m_textFlg = false;
					}
				}
				break;
			case 11://ウィンドウタイプ
				m_wndType = int.Parse(str[1]);
				break;
			case 13://名前ウィンドウ表示ON/OFF
				m_wndName = byte.Parse(str[1]);
				break;
			case 15://選択肢開始
				// The first argument is the count, the second the label, and the choice texts
				// follow from str[3]. Example: 2, jump, yes, no stores the two texts yes and no.
				m_select.cnt = sbyte.Parse(str[1]);
				m_select.label = str[2];
				m_select.text.Clear();
				for(int i = 0 ; i < m_select.cnt ; i++){
					m_select.text.Add(str[3 + i]);
				}
				break;
			case 17://背景の色指定
				m_bgColor.color = sbyte.Parse(str[1]);
				break;
			case 18://背景のON/OFF
				m_bgColor.flg = byte.Parse(str[1]);
				break;
			case 19://背景の設定
				m_bgSelect = 0;
				m_bgFlg = byte.Parse(str[1]);
				break;
			case 20://背景の上か下か
				m_bgRender = byte.Parse(str[1]);
				break;
			case 22://背景位置の移動
				m_posBg.x = float.Parse(str[1]);
				m_posBg.y = float.Parse(str[2]);
				break;
			case 27://キャラ配置選択
				// Selects the slot that the later character tags (28 to 43) write to, so tag 27
				// must come before them.
				m_charaID = sbyte.Parse(str[1]);
				if(m_chara[m_charaID] == null){
					m_chara[m_charaID] = new CharaData();
					resetChara();
				}
				break;
			case 29://キャラクター選択
				m_chara[m_charaID].id = sbyte.Parse(str[1]);
				m_chara[m_charaID].heightId = sbyte.Parse(str[2]);
				break;
			case 30://キャラクター解放
				// A released slot keeps its entry. ScriptData still writes its placement but skips
				// the cheek, face and emotion tags while id is -1.
				m_chara[m_charaID].id = -1;
				resetChara();
				break;
			case 28://差分着せ替え
				// Loading new parts also clears the face, the emotion and the priority state.
				m_chara[m_charaID].partsCos = int.Parse(str[1]);
				m_chara[m_charaID].partsFace = int.Parse(str[2]);
				m_chara[m_charaID].partsCheek = int.Parse(str[3]);
				m_chara[m_charaID].face = -1;
				m_chara[m_charaID].emoFlg = false;
				m_chara[m_charaID].prio = 0;
				m_chara[m_charaID].front = false;
				break;
			case 31://キャラクター表示
				m_chara[m_charaID].visible = int.Parse(str[1]);
				break;
			case 32://赤面ON/OFF
				m_chara[m_charaID].partsCheekVisible = int.Parse(str[1]);
				break;
			case 36://場所指定
			case 38://場所指定アニメ
				m_chara[m_charaID].pos = byte.Parse(str[1]);
				break;
			case 33://プライオリティ指定
				m_chara[m_charaID].prio = byte.Parse(str[1]);
				m_chara[m_charaID].front = false;
				break;
			case 34://プライオリティ最優先
				m_chara[m_charaID].front = true;
				break;
			case 35://プライオリティ最優先解除
				m_chara[m_charaID].front = false;
				break;
			case 39://サイズ指定
				m_chara[m_charaID].size = byte.Parse(str[1]);
				break;
			case 41://キャラ表情指定
				m_chara[m_charaID].face = int.Parse(str[1]);
				break;
			case 42://キャラ感情指定
				m_chara[m_charaID].emo = byte.Parse(str[1]);
				// Without a second argument, the earlier emotion time is kept.
				if(str.Length >= 3 && str[2].Length > 0){
					m_chara[m_charaID].emoTime = int.Parse(str[2]);
				}
				m_chara[m_charaID].emoFlg = true;
				break;
			case 43://キャラ感情指定なし
				m_chara[m_charaID].emoFlg = false;
				break;
			case 46://ポップアップ表示
				m_popUpID = sbyte.Parse(str[1]);
				m_popUpFlg = 1;
				break;
			case 47://ポップアップ非表示
				m_popUpFlg = 0;
				break;
			case 48://BGM番号指定
				m_bgmSelect = byte.Parse(str[1]);
				// The value is stored only when exactly two arguments come with the tag; with one
				// argument, only the selection changes.
				if(str.Length == 3 && str[2].Length > 0){
					byte value = byte.Parse(str[2]);
					if(m_bgm.ContainsKey(m_bgmSelect)){
						m_bgm.Remove(m_bgmSelect);
					}
					m_bgm.Add(m_bgmSelect , value);
				}
				break;
			case 49://デフォルトBGM設定
				// The cast maps numbers above 127 to negative values. Example: the initial 255
				// becomes -1, which means no BGM.
				m_bgmSelectPlay = (sbyte)m_bgmSelect;
				break;
			case 51://調整する際はbgmセレクトをコールすること
				// The BGM number comes from the second argument, not the first.
				m_bgmSelectPlay = (sbyte)sbyte.Parse(str[2]);
				break;
			case 50://BGM停止
				m_bgmSelectPlay = -1;
				break;
			case 53://SE再生
				// An empty argument keeps the SE number recorded earlier.
				if(str.Length >= 2 && str[1].Length > 0){
					m_se = (sbyte)sbyte.Parse(str[1]);
				}
				break;
			case 55://ボイス再生
				if(str.Length >= 2 && str[1].Length > 0){
					m_voice = (sbyte)sbyte.Parse(str[1]);
				}
				break;
			}
		}
		
		private void resetChara()
		{
			// -1 marks a value as unset, and ScriptData omits the visibility tags while they stay
			// -1.
			m_chara[m_charaID].partsFace = -1;
			m_chara[m_charaID].partsCos = -1;
			m_chara[m_charaID].partsCheek = -1;
		    m_chara[m_charaID].visible = -1;
			m_chara[m_charaID].partsCheekVisible = -1;
		}
		
		/// <summary>
		/// Replays the state in this order: data, window, background, characters, sound, fade-in
		/// and wait, popup, then text and choice.
		/// </summary>
		public void ScriptData()
		{
			foreach(KeyValuePair<int , string> file in m_fileList){
				GameState.ScriptTagData("data_select=\"" + file.Key + "\"");
				GameState.ScriptTagData("data_add=\"" + file.Value + "\"");
			}
			// data_start is sent only when at least one entry was added.
			if(m_fileList.Count != 0){
				GameState.ScriptTagData("data_start");
			}
			
			GameState.ScriptTagData("gra_windowType=\"" + m_wndType + "\"");
            GameState.ScriptTagData("gra_windowNameVisible=\"" + m_wndName + "\"");
			if(m_bgColor.color != -1 ){
				GameState.ScriptTagData("gra_backColor=\"" + m_bgColor.color + "\"");
				GameState.ScriptTagData("gra_backVisible=\"" + m_bgColor.flg + "\"");
			}
			
			GameState.ScriptTagData("gra_bgVisible=\"" + m_bgFlg + "\"");
			if(m_bgRender != 0){
				GameState.ScriptTagData("gra_bgRender=\"" + m_bgRender + "\"");
			}
			GameState.ScriptTagData("gra_bgPos=\"" + m_posBg.x + "," + m_posBg.y + "\"");
			
			// Characters are written only once some slot has been selected.
			if(m_charaID != -1){
				for(int i = 0 ; i < m_chara.Length ; i++){
					if(m_chara[i] == null){
						continue;
					}
					GameState.ScriptTagData("gra_charaSelect=\"" + i + "\"");
					GameState.ScriptTagData("gra_charaID=\"" + m_chara[i].id + "," + m_chara[i].heightId + "\"");
					GameState.ScriptTagData("gra_charaLoad=\"" + m_chara[i].partsCos + "," + m_chara[i].partsFace + "," + m_chara[i].partsCheek + "\"");
					if(m_chara[i].visible != -1){
						GameState.ScriptTagData("gra_charaVisible=\"" + m_chara[i].visible + "\"");
					}
					GameState.ScriptTagData("gra_charaPos=\"" + m_chara[i].pos + "\"");
					GameState.ScriptTagData("gra_charaPrio=\"" + m_chara[i].prio + "\"");
					if(m_chara[i].front){
						GameState.ScriptTagData("gra_charaPrioFront");
					}
					GameState.ScriptTagData("gra_charaSize=\"" + m_chara[i].size + "\"");
					if(m_chara[i].id == -1){
						continue;
					}
					if(m_chara[i].partsCheekVisible != -1){
						GameState.ScriptTagData("gra_cheekVisible=\"" + m_chara[i].partsCheekVisible + "\"");
					}
					GameState.ScriptTagData("gra_charaFaceSelect=\"" + m_chara[i].face + "," + 0 + "\"");
					if(m_chara[i].emoFlg){
						GameState.ScriptTagData("gra_charaEmoPlay=\"" + m_chara[i].emo + "," + m_chara[i].emoTime + "\"");
					}
				}
				// Selects the current slot again so that later tags act on it.
				GameState.ScriptTagData("gra_charaSelect=\"" + m_charaID + "\"");
			}
			
			foreach(KeyValuePair<byte , byte> bgm in m_bgm){
				GameState.ScriptTagData("sound_bgmSelect=\"" + bgm.Key + "," + bgm.Value + "\"");
			}
			if(m_se >= 0){
				GameState.ScriptTagData("sound_sePlay=\"" + m_se + ",1,1\"");
			}
			if(m_voice >= 0){
				GameState.ScriptTagData("sound_voicePlay=\"" + m_voice + ",1\"");
			}
			if(m_bgmSelectPlay != -1){
				GameState.ScriptTagData("sound_bgmSelect=\"" + m_bgmSelectPlay + "\"");
				GameState.ScriptTagData("sound_bgmFI=\"3\"");
			}
			// The fade-in and wait_end are sent before the popup and text tags.
			GameState.ScriptTagData("gra_FI=\"0\"");
			GameState.ScriptTagData("wait_end");
			if(m_popUpID != -1 && m_popUpFlg == 1){
				GameState.ScriptTagData("gra_popupWinFI=\"" + m_popUpID + ",0.1\"");
			}
			
			GameState.ScriptTagData("text_color=\"0\"");
			GameState.ScriptTagData("text_name=\"" + m_text.name + "\"");
			for(int i = 0 ; i < m_text.text.Count ; i++){
				GameState.ScriptTagData("text_print=\"" + m_text.text[i] + "\"");
			}
			if(m_select.cnt != -1){
				// Example: a count of 2, the label jump and the texts yes and no give
				// gra_choiceBtnSelect="2,jump,yes,no".
				string text = "gra_choiceBtnSelect=\"" + m_select.cnt + "," + m_select.label;
				for(int i = 0 ; i < m_select.text.Count ; i++){
					text += "," + m_select.text[i];
				}
				text += "\"";
				GameState.ScriptTagData(text);
			}
		}
    }
}
