/*
 * Extends the standard tab control so that, while MouseLBUTTONEnabled is false, left-button-down
 * messages are dropped before base handling, leaving the control unresponsive to left clicks.
 */
using System.Windows.Forms;

namespace FilerStudio
{
    public class CustomTabControl : TabControl
    {
        private const int WM_LBUTTONDOWN = 0x0201;

        public bool MouseLBUTTONEnabled = true;

        protected override void WndProc(ref Message msg)
        {
            if ((msg.Msg == WM_LBUTTONDOWN)&&(!MouseLBUTTONEnabled))
            {
                //左クリックが押されたら破棄します
                return;
            }
            //通常メッセージ処理を行います
            base.WndProc(ref msg);
        }
    }
}
