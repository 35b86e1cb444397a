/*
 * Wraps one TouchScreenKeyboard behind a lazily created shared instance. Open must be called
 * before text, done or active, which read the held keyboard directly. visible and hideInput go to
 * the static TouchScreenKeyboard state instead. Release closes the keyboard and drops the shared
 * instance, so the next Inst call builds a fresh one.
 */
using UnityEngine;

namespace PrileLin
{
    public class NAKeyBoard
    {
        private static NAKeyBoard m_key;
        private TouchScreenKeyboard m_keyboard;
        public NAKeyBoard()
        {

        }
        public static NAKeyBoard Inst()
        {
            if (m_key == null)
            {
                m_key = new NAKeyBoard();
            }
            return m_key;
        }
        public TouchScreenKeyboard KeyBoardData()
        {
            return m_keyboard;
        }
        public void Release()
        {
            if (m_keyboard != null)
            {
                m_keyboard.active = false;
                m_keyboard = null;
            }
            if (m_key != null)
            {
                m_key = null;
            }
        }
        public void Open(string text, TouchScreenKeyboardType type)
        {
            // The four false arguments turn off autocorrection, multiline, secure and alert mode;
            // each call replaces the previously held keyboard.
            m_keyboard = TouchScreenKeyboard.Open(text, type, false, false, false, false);
        }
        public string text {
            get { return m_keyboard.text; }
        }
        public bool done{
            get { return m_keyboard.done;}
        }
        public bool visible {
            get { return TouchScreenKeyboard.visible;}
        }
        public bool active {
            get { return m_keyboard.active; }
            set { m_keyboard.active = value; }
        }
        public bool hideInput {
            get { return TouchScreenKeyboard.hideInput; }
            set { TouchScreenKeyboard.hideInput = value; }
        }
    }
}
