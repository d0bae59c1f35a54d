/*
 * Keeps the window size and three keyboard shortcuts as a serializable settings object, defaulting
 * to 640 by 480 and F1, F3 and F10. The three shortcut setters share one pattern: a candidate key
 * is checked first and stored only when accepted. A rejected key leaves the previous value in
 * place and is reported in a message box rather than thrown to the caller. Clone writes the four
 * backing fields of a new instance directly, so making a copy never runs that check or shows a
 * message.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace FilerStudio
{
    [Serializable()]
    public class FilerStudioSetting : ICloneable
    {
        Size _WindowSize = new System.Drawing.Size(640, 480);
        [Description("ウインドウサイズ")]
        public Size WindowSize
        {
            get
            {
                return _WindowSize;
            }
            set
            {
                _WindowSize = value;
            }
        }

        Keys _filerShortcut = Keys.F1;
        [Description("ファイラー画面に切り替えるショートカット")]
        public Keys FilerShortCut
        {
            get
            {
                return _filerShortcut;
            }
            set
            {
                try
                {
                    // A throwaway menu item checks the key: its ShortcutKeys setter throws
                    // InvalidEnumArgumentException for a combination it rejects, so the field only
                    // changes when the key is accepted. Mono's setter checks nothing, so the key is
                    // also checked as .NET's setter does.
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.ShortcutKeys = value;
                    // IsValidShortcut fails a bare letter such as Keys.A but passes Keys.Control |
                    // Keys.S; Keys.None is let through so the shortcut can be cleared.
                    if (value != Keys.None && !ToolStripManager.IsValidShortcut(value)) throw new InvalidEnumArgumentException("value", (int)value, typeof(Keys));
                    _filerShortcut = value;
                }
                catch(InvalidEnumArgumentException e)
                {
                    // The exception stops here, so the caller sees the assignment complete while
                    // the getter still returns the old key.
                    MessageBox.Show(e.Message);
                }
            }
        }

        Keys _tabTextEditorShortcut = Keys.F3;
        [Description("タブテキスト画面に切り替えるショートカット")]
        public Keys TabTextEditorShortcut
        {
            get
            {
                return _tabTextEditorShortcut;
            }
            set
            {
                try
                {
                    // Same check as FilerShortCut; only the backing field differs.
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.ShortcutKeys = value;
                    if (value != Keys.None && !ToolStripManager.IsValidShortcut(value)) throw new InvalidEnumArgumentException("value", (int)value, typeof(Keys));
                    _tabTextEditorShortcut = value;
                }
                catch (InvalidEnumArgumentException e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }

        Keys _filerStudioSettingShortcut = Keys.F10;
        [Description("設定に切り替えるショートカット")]
        public Keys FilerStudioSettingShortcut
        {
            get
            {
                return _filerStudioSettingShortcut;
            }
            set
            {
                try
                {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.ShortcutKeys = value;
                    if (value != Keys.None && !ToolStripManager.IsValidShortcut(value)) throw new InvalidEnumArgumentException("value", (int)value, typeof(Keys));
                    _filerStudioSettingShortcut = value;
                }
                catch (InvalidEnumArgumentException e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }

        #region

        /// <summary>
        /// ディープコピー
        /// </summary>
        public object Clone()
        {
            // Keys and Size are value types, so the copy shares no state with this instance and
            // later changes to either stay separate.
            FilerStudioSetting output = new FilerStudioSetting();
            output._filerShortcut = this._filerShortcut;
            output._filerStudioSettingShortcut = this._filerStudioSettingShortcut;
            output._tabTextEditorShortcut = this._tabTextEditorShortcut;
            output._WindowSize = this._WindowSize;

            return output;
        }
        #endregion
    }
}
