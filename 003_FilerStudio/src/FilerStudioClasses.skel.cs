using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
namespace FilerStudio
{
    public class FilerStudioMenuItem { public string Name; public EventHandler EventFilerStudioMenuItem; }
    public class GetImagesFromMultThreadsArgument { public SOLTATOR.FPWAF.FilePathWithArchiveFunctions FPWAFs; public int ThreadMaxNum; public Size PictureBoxSize; public bool ImageRatioFlag; public Image[] Images; public object TAG; }
    public class FolderSizeCalc
    {
        public class FolderSizeItem { public long fileSize; public long fileNum; }
        public ArrayList FolderPaths;
        public event EventHandler CalculateStart;
        public event EventHandler CalculateEnd;
        public FolderSizeItem GetItemFromPath(string path) { throw new NotImplementedException(); }
        public void CalcFolderSize() { throw new NotImplementedException(); }
        public void ThreadStop() { throw new NotImplementedException(); }
    }
    public class FormMainSetting : Form { public MainForm _mainForm; }
    public class FormCommonSetting : Form { public object SelectedObject; public event EventHandler OkPushed; public event EventHandler CancelPushed; }
    public class FormMakeFile : Form { public string NameValue; }
    public class FormVersion : Form { public SOLTATOR.SusieControl.SusieCenterControl susieCenterControl; }
    public class FormSetting : Form { public ImageControl.ImageControlSetting ImageControlSetting; public Form1.Form1Setting Form1Setting; }
    public class FormReferenceWord : Form
    {
        public string ReferenceWord; public string Substitution; public bool RegBool; public bool IgnoreCase; public bool ReferenceRightToLeft;
        public event EventHandler ReferencePushed; public event EventHandler SubstitutionPushed; public event EventHandler AllSubstitutionPushed; public event EventHandler F3Pushed; public event EventHandler SF3Pushed;
    }
}
