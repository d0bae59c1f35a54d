using System;
using System.IO;
using System.Windows.Forms;
using SOLTATOR.FPWAF;
using SOLTATOR.SusieControl;

namespace SOLTATOR.CommonControl{
	public class FileFolderTreeView:TreeView{
		public bool ExpandCancelFlag;
		public string SelectExtensionsString;
		public SusieCenterControl SusieCenterControl;
		public bool VisbleFile;
		public string RootPath{ set{ throw new NotImplementedException(); } }
	}

	public class FileFolderListView2:ListView{
		public string DisplayExtensionsString;
		public void InsertListViewItemFromFilePathWithArchiveFunction(FilePathWithArchiveFunction f){ throw new NotImplementedException(); }
	}

	public class FileFolderListView3:ListView{
		public FileSystemWatcher fileSystemWatcher=new FileSystemWatcher();
		public FileSystemWatcher FileSystemWatcher{ get{ return fileSystemWatcher; } }
		public FilePathWithArchiveFunction FilePathWithArchiveFunctionValue{ get{ throw new NotImplementedException(); } set{ throw new NotImplementedException(); } }
		public string DisplayExtensionsString;
		public string FolderOrArchivePath;
		public SusieCenterControl SusieCenterControl;
		public bool VisibleFolder;
		public event EventHandler afterInsert;
		public event EventHandler afterItemUpdate;
		public event EventHandler UpDatedListView;
		public void SetListView(){ throw new NotImplementedException(); }
	}
}
