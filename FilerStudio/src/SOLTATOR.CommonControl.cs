/*
 * Three controls that browse folders, archives and network locations, each keeping a
 * FilePathWithArchiveFunction in the Tag of its nodes or items. Contents come from
 * FilePathControl.GetFPWAFsFromFPWAFFolderWithFile, passed the control's SusieCenterControl so
 * archives read by Susie plugins can be opened too. The tree reads children only when a node is
 * first expanded, behind a placeholder child. The folder list reloads whenever its location is
 * assigned or its watched folder changes, raising events per item and after each reload. Both
 * lists filter files with the shared CheckDisplayExtensions.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using SOLTATOR.CommonClass;
using SOLTATOR.FPWAF;
using SOLTATOR.SusieControl;

namespace SOLTATOR.CommonControl{
	/// <summary>
	/// フォルダツリー。ノードのTagはFilePathWithArchiveFunction、子は展開した時に読む
	/// </summary>
	public class FileFolderTreeView:TreeView{
		/// <summary>
		/// Text of the placeholder child that gives an unread node an expand button. OnBeforeExpand
		/// also requires a null Tag, so a real folder with this name is not mistaken for it.
		/// </summary>
		const string DummyText="dummy";
		/// <summary>
		/// While true, every expand is cancelled and the tree keeps its current shape.
		/// </summary>
		private	bool	expandCancelFlag;
		public	bool	ExpandCancelFlag{
			get{ return expandCancelFlag; }
			set{ expandCancelFlag=value; }
		}
		/// <summary>
		/// ファイルを表示する時、名前が一致しなければならない正規表現のカンマ区切り（例 ".*\.zip,.*\.lzh"）
		/// </summary>
		private	string	selectExtensionsString="";
		public	string	SelectExtensionsString{
			get{ return selectExtensionsString; }
			set{ selectExtensionsString=value; }
		}
		/// <summary>
		/// Used whenever a node's children are read. Nodes already read keep what they got without
		/// it.
		/// </summary>
		private	SusieCenterControl	susieCenterControl;
		public	SusieCenterControl	SusieCenterControl{
			get{ return susieCenterControl; }
			set{ susieCenterControl=value; }
		}
		/// <summary>
		/// When false, files never become nodes; only folders, drives and network entries do.
		/// </summary>
		private	bool	visbleFile;
		public	bool	VisbleFile{
			get{ return visbleFile; }
			set{ visbleFile=value; }
		}
		/// <summary>
		/// 設定するとそこからツリーを作り直す。""はルート（ドライブ、デスクトップ、マイ ネットワーク）
		/// </summary>
		private	string	rootPath="";
		public	string	RootPath{
			get{ return rootPath; }
			// A path that GetFilePathWithArchiveFunctionFromPath cannot resolve leaves the tree
			// empty, since AddChildNodes returns on null. The root entry itself is never shown;
			// its contents become the top-level nodes.
			set{
				rootPath=value;
				FilePathWithArchiveFunction root;
				if(rootPath==""){
					root=new FilePathWithArchiveFunction();
					root.Path="";
					root.TTFACCFileType=TTFACCFileType.RootFolderType;
				}else{
					root=FilePathControl.GetFilePathWithArchiveFunctionFromPath(rootPath);
				}
				this.BeginUpdate();
				this.Nodes.Clear();
				AddChildNodes(this.Nodes,root);
				this.EndUpdate();
			}
		}

		/// <summary>
		/// Builds the drive, desktop and network level at once, so the tree has content before
		/// RootPath is set.
		/// </summary>
		public FileFolderTreeView(){
			this.RootPath="";
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e){
			if(expandCancelFlag){
				e.Cancel=true;
			}else if(e.Node.Nodes.Count==1&&e.Node.Nodes[0].Text==DummyText&&e.Node.Nodes[0].Tag==null){
				// 未読のノードはここで子を読む
				this.BeginUpdate();
				// Clearing removes the placeholder before the real children are added. If nothing
				// comes back, the node is left with no children.
				e.Node.Nodes.Clear();
				AddChildNodes(e.Node.Nodes,e.Node.Tag as FilePathWithArchiveFunction);
				this.EndUpdate();
			}
			base.OnBeforeExpand(e);
		}

		/// <summary>
		/// Adds one node per entry of parent, each with its own placeholder. Archive files can
		/// therefore be expanded too, and expanding one lists the archive's contents.
		/// </summary>
		private void AddChildNodes(TreeNodeCollection nodes,FilePathWithArchiveFunction parent){
			if(parent==null){return;}
			FilePathWithArchiveFunctions fPWAFs=FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(parent,susieCenterControl);
			if(fPWAFs==null){return;}
			foreach(FilePathWithArchiveFunction fPWAF in fPWAFs){
				// ArchiveTypeはファイル。書庫の外にあって名前が一致するもの（書庫）だけ
				if(fPWAF.TTFACCFileType==TTFACCFileType.ArchiveType&&
					(!visbleFile||fPWAF.LibraryPath!=null||!CheckSelectExtensions(fPWAF.FileName))){continue;}
				// Folders, drives and network entries always reach here. Files do only when
				// visbleFile is on, they lie outside an archive, and their name matches a
				// SelectExtensionsString pattern.
				TreeNode node=new TreeNode(fPWAF.FileName);
				node.Tag=fPWAF;
				node.Nodes.Add(DummyText);
				nodes.Add(node);
			}
		}

		/// <summary>
		/// Each comma-separated piece is a regular expression anchored to the whole name,
		/// case-insensitively. For example ".*\.zip" matches "Book.ZIP" but not "Book.zip.bak". An
		/// empty or null string matches nothing, so no file is shown.
		/// </summary>
		private bool CheckSelectExtensions(string fileName){
			if(selectExtensionsString==null||selectExtensionsString==""){return false;}
			foreach(string i in selectExtensionsString.Split(',')){
				if(Regex.IsMatch(fileName,"^(?:"+i+")$",RegexOptions.IgnoreCase)){
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// お気に入り用のリスト
	/// </summary>
	public class FileFolderListView2:ListView{
		/// <summary>
		/// The same comma-separated extension list as FileFolderListView3; "" lets everything
		/// through.
		/// </summary>
		private	string	displayExtensionsString="";
		public	string	DisplayExtensionsString{
			get{ return displayExtensionsString; }
			set{ displayExtensionsString=value; }
		}

		public FileFolderListView2(){
			ColumnHeader columnHeader=new ColumnHeader();
			columnHeader.Text="名前";
			columnHeader.Width=150;
			this.Columns.Add(columnHeader);
		}

		/// <summary>
		/// Appends at the end with no sorting and no duplicate check. Folders always pass the
		/// filter.
		/// </summary>
		public void InsertListViewItemFromFilePathWithArchiveFunction(FilePathWithArchiveFunction fPWAF){
			if(!FileFolderListView3.CheckDisplayExtensions(fPWAF,displayExtensionsString)){return;}
			ListViewItem item=new ListViewItem(fPWAF.FileName);
			item.Tag=fPWAF;
			this.Items.Add(item);
		}
	}

	/// <summary>
	/// フォルダ・書庫の中身を表示するリスト。表示中のフォルダはファイル監視し、変わったら読み直す
	/// </summary>
	public class FileFolderListView3:ListView{
		/// <summary>
		/// Watches only the shown folder. SetListView turns it off during each reload and back on
		/// only for an existing folder outside an archive.
		/// </summary>
		public	FileSystemWatcher	fileSystemWatcher=new FileSystemWatcher();
		public	FileSystemWatcher	FileSystemWatcher{ get{ return fileSystemWatcher; } }

		private	FilePathWithArchiveFunction	filePathWithArchiveFunction;
		public	FilePathWithArchiveFunction	FilePathWithArchiveFunctionValue{
			get{ return filePathWithArchiveFunction; }
			set{
				// Assigning always reloads, even when the same object is assigned again.
				filePathWithArchiveFunction=value;
				SetListView();
			}
		}
		/// <summary>
		/// 表示するファイルの拡張子のカンマ区切り（"txt,log"）。""は全部
		/// </summary>
		private	string	displayExtensionsString="";
		public	string	DisplayExtensionsString{
			get{ return displayExtensionsString; }
			set{ displayExtensionsString=value; }
		}
		private	string	folderOrArchivePath;
		public	string	FolderOrArchivePath{
			get{ return folderOrArchivePath; }
			set{ folderOrArchivePath=value; }
		}
		private	SusieCenterControl	susieCenterControl;
		public	SusieCenterControl	SusieCenterControl{
			get{ return susieCenterControl; }
			set{ susieCenterControl=value; }
		}
		/// <summary>
		/// When false, only files (ArchiveType) are listed; folders, drives and network entries are
		/// skipped.
		/// </summary>
		private	bool	visibleFolder=true;
		public	bool	VisibleFolder{
			get{ return visibleFolder; }
			set{ visibleFolder=value; }
		}
		/// <summary>
		/// 項目を追加した直後（senderはListViewItem）
		/// </summary>
		public event EventHandler afterInsert;
		/// <summary>
		/// 追加した項目の表示を更新する時（senderはListViewItem）
		/// </summary>
		public event EventHandler afterItemUpdate;
		/// <summary>
		/// 読み直し終わった時（senderはこのリスト）
		/// </summary>
		public event EventHandler UpDatedListView;

		/// <summary>
		/// All four kinds of change lead to the same full reload.
		/// </summary>
		public FileFolderListView3(){
			ColumnHeader columnHeader=new ColumnHeader();
			columnHeader.Text="名前";
			columnHeader.Width=150;
			this.Columns.Add(columnHeader);
			fileSystemWatcher.Changed+=new FileSystemEventHandler(FileSystemWatcherChanged);
			fileSystemWatcher.Created+=new FileSystemEventHandler(FileSystemWatcherChanged);
			fileSystemWatcher.Deleted+=new FileSystemEventHandler(FileSystemWatcherChanged);
			fileSystemWatcher.Renamed+=new RenamedEventHandler(FileSystemWatcherChanged);
		}

		/// <summary>
		/// 今の場所を読み直し、フォルダならファイル監視を再開する
		/// </summary>
		public void SetListView(){
			// Turned off first so that changes seen during the reload do not queue further
			// reloads.
			fileSystemWatcher.EnableRaisingEvents=false;
			this.BeginUpdate();
			this.Items.Clear();
			// With no location the list is left empty and UpDatedListView is not raised.
			if(filePathWithArchiveFunction==null){
				this.EndUpdate();
				return;
			}
			FilePathWithArchiveFunctions fPWAFs=FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(filePathWithArchiveFunction,susieCenterControl);
			if(fPWAFs!=null){
				foreach(FilePathWithArchiveFunction fPWAF in fPWAFs){
					if(fPWAF.TTFACCFileType!=TTFACCFileType.ArchiveType&&!visibleFolder){continue;}
					if(!CheckDisplayExtensions(fPWAF,displayExtensionsString)){continue;}
					ListViewItem item=new ListViewItem(fPWAF.FileName);
					item.Tag=fPWAF;
					this.Items.Add(item);
					// Both events fire for each item as it is added, inside BeginUpdate, so
					// handlers see the items in listing order before the list repaints.
					if(afterInsert!=null){afterInsert(item,EventArgs.Empty);}
					if(afterItemUpdate!=null){afterItemUpdate(item,EventArgs.Empty);}
				}
			}
			this.EndUpdate();
			// Only an existing folder outside an archive is watched. Archive listings, server
			// lists and the root are not.
			if(filePathWithArchiveFunction.TTFACCFileType==TTFACCFileType.FolderType&&filePathWithArchiveFunction.LibraryPath==null
				&&Directory.Exists(filePathWithArchiveFunction.Path)){
				fileSystemWatcher.Path=filePathWithArchiveFunction.Path;
				fileSystemWatcher.EnableRaisingEvents=true;
			}
			// Raised after the watcher state is settled, so handlers see the final item set.
			if(UpDatedListView!=null){UpDatedListView(this,EventArgs.Empty);}
		}

		/// <summary>
		/// ファイル（ArchiveType）はextensionsString（カンマ区切り、""は全部）の拡張子だけ通す
		/// </summary>
		static internal bool CheckDisplayExtensions(FilePathWithArchiveFunction fPWAF,string extensionsString){
			if(extensionsString==null||extensionsString==""){return true;}
			if(fPWAF.TTFACCFileType!=TTFACCFileType.ArchiveType){return true;}
			CharSplitStrings extensions=new CharSplitStrings();
			extensions.SetCharSplitStringsString(extensionsString);
			string extension=Path.GetExtension(fPWAF.FileName);
			foreach(CharSplitString i in extensions){
				if(("."+i.SplitString.TrimStart('.')).ToLower()==extension.ToLower()){
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 監視スレッドから呼ばれるので、UIスレッドに移してから読み直す（ハンドルの無い表示前のリストはそのまま）
		/// </summary>
		private void FileSystemWatcherChanged(object source,FileSystemEventArgs e){
			// The handle check keeps BeginInvoke from failing before the list is shown. A burst of
			// file events queues one reload per event.
			if(this.IsHandleCreated){
				this.BeginInvoke(new MethodInvoker(SetListView));
			}
		}

		/// <summary>
		/// 編集した名前でファイル・フォルダの名前を変える。使えない名前なら元の名前のまま
		/// </summary>
		protected override void OnAfterLabelEdit(LabelEditEventArgs e){
			// e.Label is null when the edit was cancelled, and an unchanged name needs no move.
			FilePathWithArchiveFunction fPWAF=this.Items[e.Item].Tag as FilePathWithArchiveFunction;
			if(e.Label!=null&&e.Label!=fPWAF.FileName){
				// Rejects blank names, names containing any character of
				// StaticFunctions.NotUsedFileNameChar, and every item inside an archive.
				if(e.Label.Trim()==""||e.Label.IndexOfAny(StaticFunctions.NotUsedFileNameChar)!=-1||fPWAF.LibraryPath!=null){
					e.CancelEdit=true;
				}else{
					try{
						// Only the last path part changes; for example "C:\a\old.txt" renamed to
						// "new.txt" becomes "C:\a\new.txt".
						string newPath=Path.Combine(Path.GetDirectoryName(fPWAF.Path),e.Label);
						if(fPWAF.TTFACCFileType==TTFACCFileType.FolderType){
							Directory.Move(fPWAF.Path,newPath);
						}else{
							File.Move(fPWAF.Path,newPath);
						}
						// The item's object is updated in place so its Tag matches the disk. If
						// the folder is watched, the resulting file event also reloads the list.
						fPWAF.Path=newPath;
						fPWAF.FileName=e.Label;
					}catch(Exception){
						e.CancelEdit=true;
					}
				}
			}
			base.OnAfterLabelEdit(e);
		}

		/// <summary>
		/// 選んだ項目をFilePathWithArchiveFunctionsにしてドラッグする（お気に入り・エディタのドロップが受け取る）
		/// </summary>
		protected override void OnItemDrag(ItemDragEventArgs e){
			// The data is the Tags of the selected items in list order. DoDragDrop does not return
			// until the drop ends.
			base.OnItemDrag(e);
			FilePathWithArchiveFunctions fPWAFs=new FilePathWithArchiveFunctions();
			foreach(ListViewItem item in this.SelectedItems){
				fPWAFs.AppendFilePathWithArchiveFunction(item.Tag as FilePathWithArchiveFunction);
			}
			this.DoDragDrop(fPWAFs,DragDropEffects.Copy|DragDropEffects.Move);
		}

		protected override void Dispose(bool disposing){
			if(disposing){
				// The watcher belongs to this list and is released with it.
				fileSystemWatcher.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
