/*
 * Builds a screen layout from a layout data file. It loads the layout, loads one material per
 * texture listed in it, then creates a button for each entry with a button ID and a plain mesh for
 * each other entry, keyed by the entry's index. After FileLoad records the request, FileWait must
 * be called repeatedly until it returns true; each call steps m_fileLoadProc from init through
 * layoutWait and materialWait to end. LoadFile instead does the whole load in one blocking call.
 * Once the objects exist, m_stepFunc points at Button, so Proc polls the buttons each frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PrileLin
{
	/// <summary>
	/// レイアウト共通クラス
	/// </summary>
	public class NALayOut
	{
		/// <summary>
		/// Steps of the FileWait state machine; each call does at most one step's work, and end
		/// does nothing more.
		/// </summary>
		private enum FileLoadProc
		{
			init,
			layoutWait,
			materialWait,
			end,
		}
		
		public CommonFunc m_stepFunc;
		
		private FileLoadProc		m_fileLoadProc;
		/// <summary>
		/// Layout read in layoutWait and used in materialWait and setButton: TextureLists gives the
		/// texture files, TextureDatas the objects to build, and ButtonLists the extra UV sets for
		/// buttons.
		/// </summary>
		private LayoutData			m_data;
		private string				m_fileName;
		private NAButtonFunc		m_buttonfunc;
		private bool				m_flg = true;
		private NAFile				m_file;
		private List<NAFile>		m_fileDatas;
		/// <summary>
		/// Never assigned elsewhere in this class, so it stays true: LoadFile takes the
		/// file-manager branch and FileLoad defers the work to FileWait.
		/// </summary>
		private bool FMASyncLoad = true;
		private NAFileMng			m_layoutFileMng;
		private NAFileMng			m_textureFileMng;
		/// <summary>
		/// Filled in TextureLists order, so a TextureData's textureID indexes this list.
		/// </summary>
		private	List<Material> 		m_materials;
		private	List<GameObject> 	m_objectParents;
		/// <summary>
		/// Keys are TextureDatas indices; within one load, each index goes into either m_meshs or
		/// m_buttons.
		/// </summary>
		private	Dictionary<int ,NAMesh> 	m_meshs;
		private	Dictionary<int ,NAButton> 	m_buttons;
		
		/// <summary>
		/// Chooses the FileWait source: true reads the layout and PNG textures through NAFile
		/// objects, false goes through the two NAFileMng managers.
		/// </summary>
		private	bool		m_isNAFileLoad;

		public NALayOut()
		{
			m_file = new NAFile();
			m_fileDatas = new List<NAFile>();
			m_layoutFileMng = new NAFileMng();
			m_textureFileMng = new NAFileMng();
			m_materials = new List<Material>();
			m_objectParents = new List<GameObject>();
			m_meshs = new Dictionary<int, NAMesh>();
			m_buttons = new Dictionary<int, NAButton>();
			
			m_isNAFileLoad = false;
		}
		
		/// <summary>
		/// Each collection is nulled after its contents are released, and the parent GameObjects
		/// are destroyed through Unity.
		/// </summary>
		public void Release()
		{
			if(m_file!=null)
			{
				m_file.Release();
				m_file=null;
			}
			if(m_fileDatas != null){
				for(int i = 0; i < m_fileDatas.Count ; i++){
					if(m_fileDatas[i] != null){
						m_fileDatas[i].Release();
						m_fileDatas[i] = null;
					}
				}
				m_fileDatas.Clear();
				m_fileDatas = null;
			}

			if(m_layoutFileMng!=null)
			{
				m_layoutFileMng.Release();
				m_layoutFileMng = null;
			}

			if(m_textureFileMng!=null)
			{
				m_textureFileMng.Release();
				m_textureFileMng = null;
			}

			if(m_meshs != null)
			{
				foreach( NAMesh mesh in m_meshs.Values )
				{
					if (mesh!=null)
					{
						mesh.Release();
					}
				}
				m_meshs.Clear();
				m_meshs = null;
			}
			
			if(m_buttons != null)
			{
				foreach( NAButton button in m_buttons.Values )
				{
					if (button!=null)
					{
						button.Release();
					}
				}
				m_buttons.Clear();
				m_buttons = null;
			}
			
			if(m_objectParents != null)
			{
				for(int i = 0; i < m_objectParents.Count ; i++)
				{
					GameObject.Destroy(m_objectParents[i]);
					m_objectParents[i] = null;
				}
				m_objectParents.Clear();
				m_objectParents = null;
			}
		}
		
		public void LoadFile( string fileName , NAButtonFunc func )
		{
			LayoutData data = null;
			if(FMASyncLoad == false){
				data = m_file.LoadLayoutData(fileName);
				for( int i = 0 ; i < data.TextureLists.Count ; i++ )
				{
				}
			}else{
				m_textureFileMng.Add(fileName + ".lda");
				m_textureFileMng.LoadStart(false);
					
					// Blocks the caller, calling Proc on each pass, and returns only once the
					// manager reports EndFlg.
					while(true){
						m_textureFileMng.Proc();
						
						if(m_textureFileMng.EndFlg() == true){
							break;
						}
					}
				
				m_layoutFileMng.SetSelect(0);
				// In this method m_textureFileMng carries the .lda layout and m_layoutFileMng the
				// textures; after loading, each texture is selected in turn so its material can be
				// taken.
				data = m_textureFileMng.GetLayoutData();
				for( int i = 0 ; i < data.TextureLists.Count ; i++ )
				{
					m_layoutFileMng.Add("texture/" + data.TextureLists[i].file);
				}	
				
				m_layoutFileMng.LoadStart(false);
					
					while(true){
						m_layoutFileMng.Proc();
						
						if(m_layoutFileMng.EndFlg() == true){
							break;
						}
					}
				
				for( int i = 0 ; i < data.TextureLists.Count ; i++ )
				{
					m_layoutFileMng.SetSelect(i);
					m_materials.Add(m_layoutFileMng.GetMaterial());
				}
			}
			
			// Same construction as setButton, except that the tap callback is the func argument
			// instead of m_buttonfunc.
			LayoutData.TextureData textureData;
			for( int i = 0 ; i < data.TextureDatas.Count ; i++ )
			{
				if( data.TextureDatas[i].buttonID >= 0 )
				{
					NAButton button = new NAButton();
					textureData = data.TextureDatas[i];
					LayoutData.ButtonList buttonData = data.ButtonLists[(int)textureData.buttonID];
					button.NAButtonTap( string.Empty , m_materials[(int)textureData.textureID],
					                           new Vector2( (float)textureData.x , (float)textureData.y ),
					                           new Rect( (float)buttonData.onU , (float)buttonData.onV , (float)textureData.w , (float)textureData.h ),
					                           new Rect( (float)textureData.u , (float)textureData.v , (float)textureData.w , (float)textureData.h ),
					                           null , func, new Vector2(textureData.sx,textureData.sy)  );
					
					button.ButtonNG(new Rect((float)buttonData.ngU , (float)buttonData.ngV , (float)textureData.w , (float)textureData.h ));
					
					button.SetVarInt( i );
					button.Visible( textureData.visible );
					button.PosZ( (float)textureData.priority );
					m_buttons.Add(i , button );
				}
				else
				{
					NAMesh mesh = new NAMesh();
					textureData = data.TextureDatas[i];
					
					
					mesh.SetMesh( m_materials[(int)textureData.textureID],(float)textureData.w,(float)textureData.h );								  
					mesh.UV( new Rect( (float)textureData.u , (float)textureData.v , (float)textureData.w , (float)textureData.h ) );
					mesh.Pos( new Vector2( (float)textureData.x , (float)textureData.y ) );	
					mesh.Scale( new Vector2(textureData.sx,textureData.sy) );
					mesh.Visible( textureData.visible );
					mesh.PosZ( (float)textureData.priority );
					m_meshs.Add(i , mesh );
				}
			}
			
			m_stepFunc = new CommonFunc(Button);
		}
		
		/// <summary>
		/// With the sync flag set, this only records the file name, callback and source and resets
		/// the state machine to init. m_flg goes false, so EndFlg stays false and nothing is loaded
		/// until FileWait runs.
		/// </summary>
		public void FileLoad( string fileName , NAButtonFunc func , bool isNAFileLoad = false )
		{
			if( FMASyncLoad == false )
			{
				LoadFile( fileName , func );
				m_fileName = fileName;
				m_flg = true;
				m_isNAFileLoad = isNAFileLoad;
			}
			else
			{
				m_fileLoadProc = FileLoadProc.init;
				m_fileName = fileName;
				m_flg = false;
				m_buttonfunc = func;
				m_isNAFileLoad = isNAFileLoad;
			}
		}
	
		public bool FileWait()
		{
			switch( m_fileLoadProc )
			{
			case FileLoadProc.init:
				if( m_isNAFileLoad )
				{
					// The NAFile source appends .lda here, while the manager source is given
					// m_fileName unchanged.
					m_file.LocalFile(m_fileName + ".lda");
				}
				else
				{
					m_textureFileMng.Add(m_fileName);
					m_textureFileMng.LoadStart(false);
				}
		
				m_fileLoadProc = FileLoadProc.layoutWait;
				break;
			
			case FileLoadProc.layoutWait:
				if( m_isNAFileLoad )
				{
					// ConectState is polled once per call; when it is true, the layout is taken
					// and one NAFile per listed texture starts loading from Texture/<name>.png.
					if(m_file.ConectState() == true)
					{
						m_data = m_file.GetLayoutData();
						for( int i = 0 ; i < m_data.TextureLists.Count ; i++ )
						{
							m_fileDatas.Add(new NAFile());
							m_fileDatas[i].LocalFile("Texture/" + m_data.TextureLists[i].file + ".png");
						}
						m_fileLoadProc = FileLoadProc.materialWait;
					}
				}
				else
				{
					m_textureFileMng.Proc();
					
					if(m_textureFileMng.EndFlg() == true){
						m_textureFileMng.SetSelect(0);
						m_data = m_textureFileMng.GetLayoutData();
						for( int i = 0 ; i < m_data.TextureLists.Count ; i++ )
						{
							m_layoutFileMng.Add("Texture/" + m_data.TextureLists[i].file);
						}	
						
						m_layoutFileMng.LoadStart(false);

						m_fileLoadProc = FileLoadProc.materialWait;
					}
				}

			
				break;
			
			case FileLoadProc.materialWait:
				if( m_isNAFileLoad )
				{
					bool isDataLoadFlg = true;
					// Every texture file must report ConectState true on the same call before any
					// material is made; with an empty TextureLists the check passes at once.
					for( int i = 0 ; i < m_fileDatas.Count ; i++ )
					{
						if(m_fileDatas[i].ConectState() == false)
						{
							isDataLoadFlg = false;
						}
					}
					
					if(isDataLoadFlg == true)
					{
						for( int i = 0 ; i < m_fileDatas.Count ; i++)
						{
							m_materials.Add(m_fileDatas[i].LoadMaterial(m_fileDatas[i].GetImageData(),false));
						}
						
						// Objects are built before m_flg turns true, so a caller that sees
						// FileWait return true can use GetMesh and GetButton right away.
						setButton();
						m_flg = true;
						m_fileLoadProc = FileLoadProc.end;
					}
				}
				else
				{
					m_layoutFileMng.Proc();
					
					if(m_layoutFileMng.EndFlg() == true){
						for( int i = 0 ; i < m_data.TextureLists.Count ; i++ )
						{
							m_layoutFileMng.SetSelect(i);
							m_materials.Add(m_layoutFileMng.GetMaterial());
						}
						setButton();
						
						m_flg = true;
						m_fileLoadProc = FileLoadProc.end;
					}
				}
				break;
			}
			return m_flg;
		}
		
		/// <summary>
		/// For each TextureDatas entry with buttonID &gt;= 0, makes a tap button with normal UV
		/// u,v, pressed UV onU,onV from its ButtonList and NG UV ngU,ngV, all sized w by h; other
		/// entries become meshes. Dictionary.Add throws on an existing key, so objects can be built
		/// only once per instance.
		/// </summary>
		private void setButton()
		{
			LayoutData.TextureData textureData;
			for( int i = 0 ; i < m_data.TextureDatas.Count ; i++ )
			{
				if( m_data.TextureDatas[i].buttonID >= 0 )
				{
					NAButton button = new NAButton();
					textureData = m_data.TextureDatas[i];
					LayoutData.ButtonList data = m_data.ButtonLists[(int)textureData.buttonID];
					button.NAButtonTap( string.Empty , m_materials[(int)textureData.textureID],
					                           new Vector2( (float)textureData.x , (float)textureData.y ),
					                           new Rect( (float)data.onU , (float)data.onV , (float)textureData.w , (float)textureData.h ),
					                           new Rect( (float)textureData.u , (float)textureData.v , (float)textureData.w , (float)textureData.h ),
					                           null , m_buttonfunc, new Vector2(textureData.sx,textureData.sy) );
					button.ButtonNG(new Rect((float)data.ngU , (float)data.ngV , (float)textureData.w , (float)textureData.h ));
					// The entry index is stored on the button so the shared callback and
					// GetButtonFromID can tell buttons apart.
					button.SetVarInt( i );
					button.Visible( textureData.visible );
					button.PosZ( (float)textureData.priority );
					m_buttons.Add(i , button );
				}
				else
				{
					NAMesh mesh = new NAMesh();
					textureData = m_data.TextureDatas[i];
					
					
					mesh.SetMesh( m_materials[(int)textureData.textureID],(float)textureData.w,(float)textureData.h );								  
					mesh.UV( new Rect( (float)textureData.u , (float)textureData.v , (float)textureData.w , (float)textureData.h ) );
					mesh.Pos( new Vector2( (float)textureData.x , (float)textureData.y ) );	
					mesh.Scale( new Vector2(textureData.sx,textureData.sy) );
					mesh.Visible( textureData.visible );
					mesh.PosZ( (float)textureData.priority );
					m_meshs.Add(i , mesh );
				}
			}
			
			m_stepFunc = new CommonFunc(Button);
		}
		
		public bool EndFlg()
		{
			return m_flg;
		}
		
		public void Button()
		{
			// Buttons are processed in dictionary enumeration order, and the loop stops after the
			// first one whose TouchFlag is true, so later buttons are not updated that frame.
			foreach( int no in m_buttons.Keys ){
				m_buttons[no].Proc();
				
				if(m_buttons[no].TouchFlag() == true){
					break;
				}
			}
		}
		
		public void Proc()
		{
			if(m_stepFunc!=null)
			{
				m_stepFunc();
			}
		}
		
		/// <summary>
		/// id indexes m_objectParents directly; an id outside the list makes the List indexer throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void Pos( int id, Vector3 pos )
		{
			if( m_objectParents[id] != null )
			{
				m_objectParents[id].transform.localPosition = pos;
			}
		}
		
		public void Scale( int id, Vector3 scale )
		{
			if( m_objectParents[id] != null )
			{
				m_objectParents[id].transform.localScale = scale;
			}
		}
		
		public NAMesh GetMesh( int key )
		{
			if( !m_meshs.ContainsKey(key) )
			{
				return null;
			}
			return m_meshs[key];
		}
		
		public NAButton GetButton( int key )
		{
			if( !m_buttons.ContainsKey(key) )
			{
				return null;
			}
			return m_buttons[key];
		}

		/// <summary>
		/// Matches id against the TextureDatas index stored by SetVarInt, not against a position in
		/// m_buttons; an id that is not below the button count returns null before the search.
		/// </summary>
		public NAButton GetButtonFromID( int id )
		{
			if( id >= m_buttons.Count )
			{
				return null;
			}
			NAButton btn = null;
			foreach( NAButton button in m_buttons.Values )
			{
				if( button.GetVarInt() == id )
				{
					btn = button;
					break;
				}
			}
			return btn;
		}
		
		/// <summary>
		/// The offset is added to each object's current Z, so repeated calls accumulate; a null
		/// parent changes nothing.
		/// </summary>
		public void SetParent (GameObject parent , float addPosZ = 0.0f)
		{
			if( parent != null )
			{
				if(m_meshs != null){
					foreach( NAMesh mesh in m_meshs.Values )
					{
						if( mesh != null ){
							mesh.Parent( parent );
							mesh.PosZ(mesh.PosZ()+addPosZ);
						}
					}
				}
				
				if(m_buttons != null){
					foreach( NAButton button in m_buttons.Values )
					{
						if( button != null ){
							button.Parent( parent );
							button.PosZ(button.PosZ()+addPosZ);
						}
					}
				}
			}
		}
		
		private void LoadBinary()
		{


		}
				
		private void LoadTexture()
		{


		}
		
		private void CreateLayout()
		{

		}
		
	}
}
