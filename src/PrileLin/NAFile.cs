/*
 * Loads game assets from Resources, from the app package, from a local file URL or from a remote
 * URL through an NAWww request, and turns the finished request into a texture, audio clip, byte
 * array, text or asset-bundle content. A caller starts a request with LocalFile, LocalNet, LoadNet
 * or LoadConnect, polls ConectState until it returns true, and then calls one Get method. All of
 * these share the m_net, m_file and m_error fields, so starting another request replaces the
 * previous one. A stopwatch that restarts whenever progress changes drives a stall timeout.
 * Materials and audio clips are cached in ResourceManager under the file key with a use count, and
 * binary layout files are parsed into LayoutData records.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using UnityEngine;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;

namespace PrileLin
{
	/// <summary>
	/// Holds at most one request and one asset bundle at a time, and Release drops both. m_file is
	/// the key used for caching, error messages and FilePath, so it must match the asset the last
	/// Get call produced.
	/// </summary>
	public class NAFile
	{
		// タイムアウトタイム .
		// @ 0<=> 無限
		private	const	long 				TIME_OUT 		= 20000;
		
		// ファイル読み込み
		private	NAWww						m_net			= null;
		// アセットバンドル
		private	AssetBundle					m_asset			= null;
		
		// アドレス
		private	string						m_url			= string.Empty;
		// ファイル名
		private	string						m_file			= string.Empty;
		// エラー名
		private	string						m_error			= string.Empty;
		
		// 時間計測.
		// @ 追加(2011.1.11)
		private Stopwatch					m_sw			= null;
		/// <summary>
		/// Stopwatch reading taken when progress last changed. SetTime resets the stopwatch at the
		/// same moment, so this is normally 0 and the difference from m_nowTime is the time since
		/// the last change.
		/// </summary>
		private	long 						m_nowTime		= 0;
		private	long 						m_beforeTime	= 0;
		/// <summary>
		/// Last progress seen by ConectState. Every request start sets it to -1, so the first poll
		/// always counts as a change.
		/// </summary>
		private	float						m_progress		= 0f;
		
		/* -------------------------------------------------
		 * constructor
		 * -------------------------------------------------
		 */
		// コンストラクタ
		public NAFile()
		{
			// Base prefix that LoadNet puts in front of relative file names.
			m_url = GameState.DL_URL;
			
			// Creates and starts the stopwatch so ConectState can read it for the first request.
			SetTime();
		}
		
		// 読み込んだファイル名
		public string FilePath
		{
			get
			{
				return m_file;
			}
		}
		
		/* -------------------------------------------------
		 * public method
		 * -------------------------------------------------
		 */
		// 解放
		public void Release()
		{
			if(m_sw != null)
			{
				m_sw = null;
			}
			
			if(m_net != null)
			{
				// The request is disposed only if it reported some progress, but the reference is
				// cleared either way.
				if(m_net.progress != 0f)
				{
					m_net.Dispose();
				}
				m_net = null;
			}

			if(m_asset != null)
			{
				// Unloading with true also destroys objects taken from the bundle, so textures or
				// clips returned by the bundle getters become invalid after Release.
				m_asset.Unload(true);
				m_asset = null;
			}

			// Removes the material cached under the current FilePath, which is the key from the
			// most recent load call.
			ResourceManager.DelMaterial(this.FilePath, false);
		}
		
		// 指定されたパスからテクスチャを探して返す
		public Texture2D LoadImageFile(string file)
		{
			// Resources.Load takes a path relative to a Resources folder, without an extension.
			Texture2D tex = Resources.Load(file) as Texture2D;
			// m_file is set before the null check, so FilePath and the error message name the
			// requested path even when the load fails.
			m_file = file;
			if(tex == null)
			{
				m_error = "not file:" + file;
				NADebug.Log("not file:" + file);
				return null;
			}
			
			// Bilinear filtering with clamped edges stops the texture from sampling across to the
			// opposite border.
			tex.filterMode = FilterMode.Bilinear;
			tex.wrapMode   = TextureWrapMode.Clamp;
			
			return tex;
		}
		
		// マテリアルを作る
		public Material LoadMaterial(Texture2D tex, bool bAlpha)
		{
			// The cache key is m_file, not the texture passed in, so this overload relies on
			// m_file having been set by the load that produced tex.
			Material Mat = ResourceManager.SearchMaterial(m_file);
			if(Mat == null)
			{
				// マテリアルタイプ設定.
				if (bAlpha)
				{
					// bAlpha picks the particle alpha-blended shader; otherwise the unlit
					// transparent shader is used.
					Mat = new Material(Shader.Find("Particles/Alpha Blended"));
				}
				else
				{
					Mat = new Material(Shader.Find("Unlit/Transparent"));
				}

				Mat.name = "Material";
				Mat.mainTexture = tex; // Texture2D
				// Mid grey at half alpha, the tint that new materials start with.
				Mat.color = new  Color(0.5f,0.5f,0.5f,0.5f);
				Mat.mainTextureOffset = new Vector2(0f,0f);
				Mat.mainTextureScale  = new Vector2(1f,1f);
				
				// The first creation registers the material, and each cache hit below raises its
				// use count instead.
				ResourceManager.AddResource(m_file, Mat);
			}
			else
			{
				ResourceManager.incrementCountObject(m_file);
			}
			
			return Mat;
		}
		
		// マテリアルを作る
		public Material LoadMaterial(string path)
		{
			// The cache is checked first so a hit skips loading the texture entirely; m_file is
			// still updated so Release removes the right entry.
			Material Mat = ResourceManager.SearchMaterial(path);
			if(Mat != null)
			{
				m_file = path;
				ResourceManager.incrementCountObject(path);
				return Mat;
			}
			
			Texture2D tex = LoadImageFile(path);
			if (tex == null)
			{
				NADebug.Log(NADebug.LogUser.System, "Failed LoadMaterial - " + path);
				return null;
			}
			
			// m_file now equals path, and the cache missed above, so the overload builds and
			// registers a new unlit material.
			Mat = LoadMaterial(tex, false);
			if (Mat == null)
			{
				NADebug.Log(NADebug.LogUser.System, "Failed LoadMaterial - " + path);
				return null;
			}
			
			return Mat;
		}
		
		public AudioClip LoadSoundFile(string file)
		{
			// The typed load returns null if the asset at this path is not an AudioClip.
			AudioClip snd = Resources.Load(file,typeof(AudioClip)) as AudioClip;
			m_file = file;
			if(snd == null)
			{
				m_error = "not file:" + file;
				NADebug.Log("not file:" + file);
				return null;
			}
			
			return snd;
		}
		
		/// <summary>
		/// Parses a binary .lda file from the app package into a LayoutData record set; the parsing
		/// is identical to GetLayoutData.
		/// </summary>
		public LayoutData LoadLayoutData(string path)
		{
			LayoutData		ld = new LayoutData();

			// LocalFile only starts the request, and GetByteData is called right after it with no
			// ConectState polling in between.
			LocalFile(path + ".lda");

			byte[]	buf		= GetByteData();
			int		size	= 0;

			if(buf == null)
			{
				return null;
			}
			// ofs counts the bytes left and bufOfs is the read cursor. Each step clamps its
			// advance to what remains, but the BitConverter reads still need their full width, so
			// a truncated buffer throws.
			int		ofs		= buf.Length;
			int		bufOfs	= 0;

			// データ数を取得する
			int[]	dataSize = new int[3]{ 4, 4, 4 };
			int[]	dataNum	 = new int[dataSize.Length];

			for(int i=0; i<dataSize.Length; i++)
			 {
				 size = Math.Min(dataSize[i], ofs);
				 dataNum[i] = BitConverter.ToInt32(buf, bufOfs);
				 bufOfs	  += size;
				 ofs	  -= size;
			}

			// テクスチャ数分
			for(int p=0; p<dataNum[0]; p++)
			{
				// テクスチャidx
				size = Math.Min(1, ofs);
				// A texture entry is a 1-byte index, a 4-byte name length and that many UTF-8
				// bytes, so a 6-byte name takes 11 bytes.
				byte idx = buf[bufOfs];
				bufOfs	  += size;
				ofs	  -= size;

				// texName_Length
				size = Math.Min(4, ofs);
				int  texNameLen = BitConverter.ToInt32(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// texName
				size = Math.Min(texNameLen, ofs);
				string texName = Encoding.UTF8.GetString(buf, bufOfs, texNameLen);
				bufOfs	  += size;
				ofs	  -= size;

				ld.AddTextureList(idx, texName);
			}
			
			// レイアウト数分
			for(int p=0; p<dataNum[1]; p++)
			{
				// texName_Length
				size = Math.Min(4, ofs);
				// A layout record is a 4-byte name length, the name, then 42 fixed bytes: ints
				// posY and posX, short rotation, byte depth, six shorts, two doubles, a flag byte
				// and a trailing short.
				int  texNameLen = BitConverter.ToInt32(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// texName
				size = Math.Min(texNameLen, ofs);
				string texName = Encoding.UTF8.GetString(buf, bufOfs, texNameLen);
				bufOfs	  += size;
				ofs	  -= size;

				// 表示座標Y
				size = Math.Min(4, ofs);
				int  posY = BitConverter.ToInt32(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// 表示座標X
				size = Math.Min(4, ofs);
				int  posX = BitConverter.ToInt32(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// 回転角度Z (degree)
				size = Math.Min(2, ofs);
				short rotate = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;

				// 優先度D
				size = Math.Min(1, ofs);
				byte  depth = buf[bufOfs];
				bufOfs	  += size;
				ofs	  -= size;

				// 画像横サイズ
				size = Math.Min(2, ofs);
				short sx = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// 画像縦サイズ
				size = Math.Min(2, ofs);
				short sy = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// 画像横サイズオフセット
				size = Math.Min(2, ofs);
				short px = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// 画像縦サイズオフセット
				size = Math.Min(2, ofs);
				short py = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// 画像分割数横
				size = Math.Min(2, ofs);
				short divX = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// 画像分割数縦
				size = Math.Min(2, ofs);
				short divY = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// UVサイズX
				size = Math.Min(8, ofs);
				// The UV sizes are stored as 8-byte doubles and narrowed to float when the record
				// is added.
				double uSize = BitConverter.ToDouble(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// UVサイズY
				size = Math.Min(8, ofs);
				double vSzie = BitConverter.ToDouble(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// DEPTH_HITなし
				size = Math.Min(1, ofs);
				byte otherDepthTest = buf[bufOfs];
				bool  depthTest = true;
				// Only the value 1 turns the depth test off; 0 or any other value leaves it on.
				if(otherDepthTest == 1) depthTest = false;
				bufOfs	  += size;
				ofs		  -= size;
				
				// 未使用
				size = Math.Min(2, ofs);
				// This short is read and handed to AddTextureData unchanged.
				short otherAnnexB = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// 読み込みデータ登録
				ld.AddTextureData(texName, posY, posX, rotate, depth, sx, sy, px, py, divX, divY, (float)uSize, (float)vSzie, depthTest, otherAnnexB);
			}
			
			// ボタン数分
			for(int t=0; t<dataNum[2]; t++)
			{
				// Cameraのbit指定
				size = Math.Min(1, ofs);
				// A button record is 9 bytes: a camera bit mask byte, then left, top, right and
				// bottom as shorts.
				byte   cameraBitMask = buf[bufOfs];
				bufOfs	  += size;
				ofs	  -= size;

				// Left
				size = Math.Min(2, ofs);
				short left = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// Top
				size = Math.Min(2, ofs);
				short top = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// Right
				size = Math.Min(2, ofs);
				short right = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;
				
				// Bottom
				size = Math.Min(2, ofs);
				short bottom = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				ld.AddButtonList(cameraBitMask, left, top, right, bottom);
			}
			
			return ld;
		}
		
		// レイアウトデータ読み込み.
		public LayoutData GetLayoutData()
		{
			// Applies the same .lda parsing to the bytes of a request the caller has already
			// started and finished polling; null data gives a null result.
			LayoutData		ld = new LayoutData();
			
			byte[]	buf		= GetByteData();
			if(buf == null)
			{
				return null;
			}
			int		size	= 0;
			
			int		ofs		= buf.Length;
			int		bufOfs	= 0;
			
			// データ数を取得する
			int[]	dataSize = new int[3]{ 4, 4, 4 };
			int[]	dataNum	 = new int[dataSize.Length];
			
			for(int i=0; i<dataSize.Length; i++)
			{
				size = Math.Min(dataSize[i], ofs);
				dataNum[i] = BitConverter.ToInt32(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;
			}

			// テクスチャ数分
			for(int p=0; p<dataNum[0]; p++)
			{
				// テクスチャidx
				size = Math.Min(1, ofs);
				byte idx = buf[bufOfs];
				bufOfs	  += size;
				ofs	  -= size;

				// texName_Length
				size = Math.Min(4, ofs);
				int  texNameLen = BitConverter.ToInt32(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// texName
				size = Math.Min(texNameLen, ofs);
				string texName = Encoding.UTF8.GetString(buf, bufOfs, texNameLen);
				bufOfs	  += size;
				ofs	  -= size;

				ld.AddTextureList(idx, texName);
			}
			
			// レイアウト数分
			for(int p=0; p<dataNum[1]; p++)
			{
				// texName_Length
				size = Math.Min(4, ofs);
				int  texNameLen = BitConverter.ToInt32(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// texName
				size = Math.Min(texNameLen, ofs);
				string texName = Encoding.UTF8.GetString(buf, bufOfs, texNameLen);
				bufOfs	  += size;
				ofs	  -= size;

				// 表示座標Y
				size = Math.Min(4, ofs);
				int  posY = BitConverter.ToInt32(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// 表示座標X
				size = Math.Min(4, ofs);
				int  posX = BitConverter.ToInt32(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// 回転角度Z (degree)
				size = Math.Min(2, ofs);
				short rotate = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;

				// 優先度D
				size = Math.Min(1, ofs);
				byte  depth = buf[bufOfs];
				bufOfs	  += size;
				ofs	  -= size;

				// 画像横サイズ
				size = Math.Min(2, ofs);
				short sx = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// 画像縦サイズ
				size = Math.Min(2, ofs);
				short sy = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// 画像横サイズオフセット
				size = Math.Min(2, ofs);
				short px = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// 画像縦サイズオフセット
				size = Math.Min(2, ofs);
				short py = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// 画像分割数横
				size = Math.Min(2, ofs);
				short divX = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// 画像分割数縦
				size = Math.Min(2, ofs);
				short divY = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// UVサイズX
				size = Math.Min(8, ofs);
				double uSize = BitConverter.ToDouble(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// UVサイズY
				size = Math.Min(8, ofs);
				double vSzie = BitConverter.ToDouble(buf, bufOfs);
				bufOfs	  += size;
				ofs		  -= size;
				
				// DEPTH_HITなし
				size = Math.Min(1, ofs);
				byte otherDepthTest = buf[bufOfs];
				bool  depthTest = true;
				if(otherDepthTest == 1) depthTest = false;
				bufOfs	  += size;
				ofs		  -= size;
				
				// 未使用
				size = Math.Min(2, ofs);
				short otherAnnexB = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// 読み込みデータ登録
				ld.AddTextureData(texName, posY, posX, rotate, depth, sx, sy, px, py, divX, divY, (float)uSize, (float)vSzie, depthTest, otherAnnexB);
			}
			
			// ボタン数分
			for(int t=0; t<dataNum[2]; t++)
			{
				// Cameraのbit指定
				size = Math.Min(1, ofs);
				byte   cameraBitMask = buf[bufOfs];
				bufOfs	  += size;
				ofs	  -= size;

				// Left
				size = Math.Min(2, ofs);
				short left = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// Top
				size = Math.Min(2, ofs);
				short top = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				// Right
				size = Math.Min(2, ofs);
				short right = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;
				
				// Bottom
				size = Math.Min(2, ofs);
				short bottom = BitConverter.ToInt16(buf, bufOfs);
				bufOfs	  += size;
				ofs	  -= size;

				ld.AddButtonList(cameraBitMask, left, top, right, bottom);
			}
			return ld;
		}
		
		// ローカル画像、サウンドファイルの読み込み
		public void LocalFile(string file)
		{
			string path = string.Empty;
				// Builds the jar:file URL form that points inside the Android application
				// package's assets folder.
				path = "jar:file://" + UnityEngine.Application.dataPath + "!/assets/";

			m_net  = new NAWww(path + file, false);
			m_file = file;
			// Starting at -1 makes the first ConectState poll see a change and restart the timeout
			// clock.
			m_progress = -1f;
			SetTime();
		}
		
		// ローカル画像、サウンドファイルの読み込み
		public void LocalNet(string path, string file)
		{
			NADebug.Log(NADebug.LogUser.System, "LocalNet - " + file );
			
			// The URL comes from path, but m_file stores only file, so cache keys and messages use
			// the short name.
			m_net  = new NAWww("file://" + path, false);
			m_file = file;
			m_progress = -1f;
			SetTime();
		}
		
		// ネット上の画像、サウンドファイルを読み込む
		public void LoadNet(string file)
		{
			NADebug.Log(NADebug.LogUser.System, "LoadNet - " + m_url + file);

			// m_url is the GameState download base set in the constructor, so file must be
			// relative to it.
			m_net  = new NAWww(m_url + file, false);
			m_file = file;
			m_progress = -1f;
			SetTime();
		}
		
		// ネット上の画像、サウンドファイルを読み込む
		public void LoadConnect(string file)
		{
			NADebug.Log(NADebug.LogUser.System, "LoadConnect - " + file);

			// キャッシュ問題が出るので、時間を付加する
			string path = file;
				   // A query string built from the current date and time, with parts joined
				   // unpadded, changes every second, so the URL differs from earlier requests and
				   // a cached response is not reused.
				   file = path + "?="
						+ DateTime.Now.Year
						+ DateTime.Now.Month
						+ DateTime.Now.Day
						+ DateTime.Now.Hour
						+ DateTime.Now.Minute
						+ DateTime.Now.Second;
			
			m_net  = new NAWww(file, false);
			// m_file keeps the stamped URL, so any cache entry made from this request is keyed
			// with the stamp.
			m_file = file;
			m_progress = -1f;
			SetTime();
		}
		
		// 画像、サウンドファイルの通信完了
		public bool ConectState()
		{
			// Returns true when the request is done or has stalled. Any change in progress
			// restarts the clock; otherwise the time since the last change is measured. If
			// progress stays at 0.4 for 20000 ms, m_error becomes "time out" and true is returned
			// just as for completion, so callers tell the two apart with Error() or the Get
			// methods.
			if(m_net.progress != m_progress)
			{
				SetTime();
			}
			else
			{
				// 計測中...
				m_nowTime = m_sw.ElapsedMilliseconds;
				if(m_nowTime-m_beforeTime >= TIME_OUT && TIME_OUT != 0)
				{
					m_error = "time out";
					NADebug.Log(NADebug.LogUser.System, "NAFile::ConectState() - Error - time out file. File:" + m_file);
					return true;
				}
			}
			// Saved for the comparison on the next poll.
			m_progress = m_net.progress;
			if(m_net.isDone) return true;
			
			return false;
		}
		
		// WWWで通信したデータからテクスチャを作る
		public Texture2D GetImageData()
		{
			// Checks run in order: a request error, then the exact "time out" marker, which is
			// rewritten to name the file.
			if(!string.IsNullOrEmpty(m_net.error))
			{
				m_error = "not file:" + m_file;
				NADebug.Log("not file:" + m_file );
				return null;
			}
			
			if(m_error.CompareTo("time out") == 0)
			{
				m_error = "time out:" + m_file;
				NADebug.Log(NADebug.LogUser.System, "NAFile::GetImageData() - Error - time out file. File:" + m_file);
				return null;
			}
			
			// データを取得
			Texture2D tex = m_net.texture;
			
			// ファイルチェック
			if(tex.width <= 8 && tex.height <= 8 )
			{
				// Reached when both width and height are 8 or less, so an 8x8 result counts as a
				// missing file while 8x9 passes.
				m_error = "not file:" + m_file;
				NADebug.Log("not file:" + m_file );
				return null;
			}
			
			tex.filterMode = FilterMode.Bilinear;
			tex.wrapMode   = TextureWrapMode.Clamp;
			
			return tex;
		}
		
		// サウンドクリップを取得する
		public AudioClip GetAudioClipData()
		{
			// A cached clip for m_file is reused and its count raised without touching the
			// request.
			AudioClip clip = ResourceManager.SearchAudioClip(m_file);
			if(clip != null)
			{
				ResourceManager.incrementCountObject(m_file);
				return clip;
			}
			
			if(!string.IsNullOrEmpty(m_net.error))
			{
				m_error = "not file:" + m_file;
				NADebug.Log("not file:" + m_file );
				return null;
			}
			
			if(m_error.CompareTo("time out") == 0)
			{
				m_error = "time out:" + m_file;
				NADebug.Log(NADebug.LogUser.System, "NAFile::GetAudioClipData() - Error - time out file. File:" + m_file);
				return null;
			}
			
			clip = m_net.GetAudioClip(false, true);
			// A new clip is registered under m_file so later calls with the same key hit the
			// cache.
			ResourceManager.AddResource(m_file, clip);
			
			return clip;
		}
		
		// データを取得する
		public byte[] GetByteData()
		{
			// Returns null on a request error, a timeout or a response that looks like an HTML
			// error page.
			if(!string.IsNullOrEmpty(m_net.error))
			{
				m_error = "not file:" + m_file;
				NADebug.Log("not file:" + m_file + "/" + m_error);
				return null;
			}
			
			if(m_error.CompareTo("time out") == 0)
			{
				m_error = "time out:" + m_file;
				NADebug.Log(NADebug.LogUser.System, "NAFile::GetByteData() - Error - time out file. File:" + m_file);
				return null;
			}
			
			if(CheckBinary(m_net.bytes) == false)
			{
				m_error = "not file:" + m_file;
				NADebug.Log("not file:" + m_file + "/" + m_error);
				return null;
			}
			
			return m_net.bytes;
		}
		
		// データを取得する
		public string GetTextData()
		{
			// Returns the response text directly, with none of the error or timeout checks the
			// other getters make.
			return (m_net.text);
		}
		
		// アセットバンドルからテクスチャを取得する
		public Texture2D GetBundleData()
		{
			if(!string.IsNullOrEmpty(m_net.error))
			{
				m_error = "not file:" + m_file;
				NADebug.Log("not file:" + m_file );
				return null;
			}
			if(m_error.CompareTo("time out") == 0)
			{
				m_error = "time out:" + m_file;
				NADebug.Log(NADebug.LogUser.System, "NAFile::GetBundleData() - Error - time out file. File:" + m_file);
				return null;
			}
			
			Texture2D tex = null;
			
			// The bundle is kept in m_asset so Release can unload it; a main asset of another type
			// yields null.
			m_asset = m_net.assetBundle;
			
			if (m_asset != null)
			{
				tex = m_asset.mainAsset as Texture2D;
			}
			
			return tex;
		}
		
		// サウンドクリップを取得する
		public AudioClip GetAssetBundleAudioClip()
		{
			AudioClip clip = null;
			// A clip taken from the bundle on a miss is not added to the cache, so it depends on
			// m_asset staying loaded.
			clip = ResourceManager.SearchAudioClip(m_file);
			if(clip != null)
			{
				ResourceManager.incrementCountObject(m_file);
				return clip;
			}
			
			if (!SetUpAssetBundle())
			{
				return null;
			}
			
			clip = m_asset.mainAsset as AudioClip;
			if (clip == null)
			{
				m_error = "not file:" + m_file;
				NADebug.Log(NADebug.LogUser.System, "NAFile::GetAssetBundleAudioClip() - Error - failed Convert to AudioClip. File:" + m_file);
				return null;
			}
			
			return clip;
		}
		
		// データを取得する
		public byte[] GetAssetBundleByteData()
		{
			// The bundle's main asset must be a TextAsset, and its bytes are returned.
			if (!SetUpAssetBundle())
			{
				return null;
			}
			
			TextAsset textAsset = m_asset.mainAsset as TextAsset;
			if (textAsset == null)
			{
				m_error = "not file:" + m_file;
				NADebug.Log(NADebug.LogUser.System, "NAFile::GetAssetBundleByteData() - Error - failed Convert to TextAsset. File:" + m_file);
				return null;
			}
			
			if (textAsset.bytes == null)
			{
				m_error = "not file:" + m_file;
				NADebug.Log(NADebug.LogUser.System, "NAFile::GetAssetBundleByteData() - Error - Data is Null. File:" + m_file);
				return null;
			}
			
			return textAsset.bytes;
		}
		
		// エラーを返す
		public string Error()
		{
			// Empty until a load or Get call records an error; "time out" is set by ConectState.
			return m_error;
		}
		
		// 進捗度を返す
		public float Progress()
		{
			// -1 from the start of a request until the first ConectState poll, then the request's
			// last progress value.
			return m_progress;
		}

		/* -------------------------------------------------
		 * private method
		 * -------------------------------------------------
		 */
		private bool SetUpAssetBundle()
		{
			// Shared by the bundle getters: it fails on a request error or timeout, and returns
			// false without setting m_error when the bundle is null.
			if(!string.IsNullOrEmpty(m_net.error))
			{
				m_error = "not file:" + m_file;
				NADebug.Log(NADebug.LogUser.System, "NAFile::SetUpAssetBundle() - Error - failed conection file. File:" + m_file);
				return false;
			}
			
			if(m_error.CompareTo("time out") == 0)
			{
				m_error = "time out:" + m_file;
				NADebug.Log(NADebug.LogUser.System, "NAFile::SetUpAssetBundle() - Error - time out file. File:" + m_file);
				return false;
			}
			
			m_asset = m_net.assetBundle;
			if (m_asset == null)
			{
				return false;
			}
			
			return true;
		}
		
		// インターネットの”見つかりません”を戻したときの処理
		private bool CheckBinary(byte[] bytes)
		{
			// Decodes m_net.bytes rather than the argument; the only caller passes that same
			// array.
			string str = System.Text.Encoding.UTF8.GetString(m_net.bytes);
			
			int startInd = str.IndexOf("<h2>");
			int endInd   = str.IndexOf("</h2>");
			
			// The data is rejected when both "<h2>" and "</h2>" appear anywhere in it, as in a
			// server's HTML error page, and binary data that happens to contain both is rejected
			// too.
			if(startInd >= 0 && endInd >= 0)
			{
				return false;
			}
			
			return true;
		}
		
		// 時間を計測する
		private void SetTime()
		{
			// Stopwatchオブジェクトの生成
			if (m_sw == null)
			{
				// The stopwatch is created lazily because Release sets it to null and a later
				// request must rebuild it.
				m_sw = new Stopwatch();
			}
			// The stopwatch is reset and restarted, so elapsed time always counts from the latest
			// progress change or request start.
			m_sw.Reset();
			m_sw.Start();
			m_nowTime = m_sw.ElapsedMilliseconds;
			m_beforeTime = m_nowTime;
		}
	}
}
