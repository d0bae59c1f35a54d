using System;

namespace FilerStudio
{
    /// <summary>
    /// ファイラーの右クリックメニューに外から加える項目。
    /// Name がメニューの表示名、EventFilerStudioMenuItem が押されたときに選択項目を sender として呼ばれる。
    /// </summary>
    public class FilerStudioMenuItem
    {
        public string Name;

        /// <summary>
        /// Form1 がメニュー項目の Tag に入れて読むので event ではなくフィールド。
        /// </summary>
        public EventHandler EventFilerStudioMenuItem;
    }
}
