/*
 * Base class for scenes. It holds the scene manager, a fade helper and a step delegate that
 * subclasses run from Proc, and it stores an error type together with the way that error is to be
 * handled. Load, IsDone, Init, Release, Proc, EndConnect and Gui are empty hooks, and IsDone
 * returns true, so subclasses override only the ones they need.
 */
using UnityEngine;
using PrileLin;

namespace MilaLia
{
  public class Scene
  {
    public SceneMng m_scene;
    public NAFade m_fade;
    /// <summary>
    /// The current step of a subclass; its Proc calls this while it is non-null, and each step
    /// replaces it with the next one.
    /// </summary>
    public CommonFunc m_mainFunc;

    /// <summary>
    /// SetErrorType is the only writer in this class; IsError reports true whenever this differs
    /// from None.
    /// </summary>
    HKADefine.emErrorType m_errorType;									//!< エラータイプ
  	HKADefine.emErrorProcType m_errorProc;							//!< エラー時の処理タイプ

    public Scene(){}
    public Scene( SceneMng sceneMng )
    {
      m_scene = sceneMng;
    }

    /** エラータイプ設定
		 * @param	errorType エラータイプ
		 * @param	errorProc	エラー時の処理タイプ
		 */
		public void SetErrorType( HKADefine.emErrorType errorType, HKADefine.emErrorProcType errorProc )
		{
			m_errorType = errorType;
			m_errorProc = errorProc;
		}
		
		/** エラータイプ取得
		 * @return エラータイプ
		 */
		public HKADefine.emErrorType GetErrorType(){return m_errorType;}
		
		/** エラー時の処理タイプ
		 * @return 処理タイプ
		 */
		public HKADefine.emErrorProcType GetErrorProc(){return m_errorProc;}
		
		/** エラー発生チェック
		 * @return エラー状態
		 */
		public bool IsError(){return (m_errorType != HKADefine.emErrorType.None);}

		/** ロード処理
		 */
		public virtual void Load(byte count)
		{
		}


		/** ロード完了チェック
		 * @return ロード状態
		 */
		public virtual bool IsDone(byte count){return true;}

    public virtual void Init(){}
    public virtual void Release(){}
    public virtual void Proc(){}
    public virtual void EndConnect(){}
    public virtual void Gui(){}
  }
}
