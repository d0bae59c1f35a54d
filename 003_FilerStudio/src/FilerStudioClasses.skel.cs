using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
namespace FilerStudio
{
    public class FormImageView : Form
    {
        public SOLTATOR.SusieControl.SusieCenterControl SusieCenterControl;
        public ImageControl imageControl;
        public Form TmpMdiParent;
        public ArrayList PluginGraphicFilterTypes;
        public void SetFilePathWithArchiveFunctions(SOLTATOR.FPWAF.FilePathWithArchiveFunctions f) { throw new NotImplementedException(); }
        public void SetImageIndex(int index) { throw new NotImplementedException(); }
    }
}
