/*
 * Models a location that may be a real file or folder, an entry inside an archive, a drive, the
 * desktop or a network server, and turns such locations into listings and bytes. FilePathControl
 * is the entry point: GetFPWAFsFromFPWAFFolderWithFile picks a listing from LibraryPath, Path and
 * type. GetArchiveEntries reads archives through LCTP when it knows the extension, falling back to
 * a SusieCenterControl, and adds folder entries the archive only implies.
 * GetByteFromFilePathWithArchiveFunction reads one entry by the same two routes. Results travel as
 * FilePathWithArchiveFunctions, an untyped list whose enumerator counts by index.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using SOLTATOR.CommonClass;
using SOLTATOR.Compress;
using SOLTATOR.SusieControl;
using SOLTATOR.Win32;

namespace SOLTATOR.FPWAF{
	/// <summary>
	/// ファイル、フォルダ、書庫の中のファイルの場所
	/// 普通のファイル、フォルダはLibraryPathがnullでPathがフルパス
	/// 書庫の中のファイルはLibraryPathが書庫ファイル、Pathが書庫の中の名前（'/'区切り、フォルダは'/'で終わる）
	/// ルートはPathが""でRootFolderType、"マイ ネットワーク"もRootFolderType、"\\サーバー"はNetworkType
	/// フォルダはFolderType、ファイル（書庫ファイルも）はArchiveType
	/// </summary>
	[Serializable]
	public class FilePathWithArchiveFunction:ICloneable
	{
		private	string	path;
		public	string	Path{
			get{
				return path;
			}
			set{
				path=value;
			}
		}

		private	string	libraryPath;
		/// <summary>
		/// 書庫ファイルのパス　書庫の中でなければnull
		/// </summary>
		public	string	LibraryPath{
			get{
				return libraryPath;
			}
			set{
				libraryPath=value;
			}
		}

		private	string	fileName;
		public	string	FileName{
			get{
				return fileName;
			}
			set{
				fileName=value;
			}
		}

		/// <summary>
		/// Byte count. For LCTP archive entries it also sizes the extraction buffer, so it must
		/// match the entry's real size.
		/// </summary>
		private	long	fileSize;
		public	long	FileSize{
			get{
				return fileSize;
			}
			set{
				fileSize=value;
			}
		}

		private	long	fileNum;
		public	long	FileNum{
			get{
				return fileNum;
			}
			set{
				fileNum=value;
			}
		}

		//MonoのSoapFormatterはDateTimeのフィールドを読み戻せないのでTicksで持つ
		private	long	writeTime;
		public	DateTime	WriteTime{
			get{
				return new DateTime(writeTime);
			}
			set{
				writeTime=value.Ticks;
			}
		}

		private	TTFACCFileType	tTFACCFileType;
		public	TTFACCFileType	TTFACCFileType{
			get{
				return tTFACCFileType;
			}
			set{
				tTFACCFileType=value;
			}
		}

		private	bool	susieArchive;
		/// <summary>
		/// Susieの書庫プラグインで読む書庫の中のファイル
		/// </summary>
		public	bool	SusieArchive{
			get{
				return susieArchive;
			}
			set{
				susieArchive=value;
			}
		}

		/// <summary>
		/// Index of the Susie control whose plugin read this entry, used together with Position
		/// when its bytes are read.
		/// </summary>
		private	int		susieControlIndex;
		public	int		SusieControlIndex{
			get{
				return susieControlIndex;
			}
			set{
				susieControlIndex=value;
			}
		}

		private	uint	position;
		/// <summary>
		/// Susieの書庫プラグインでの書庫の中の位置
		/// </summary>
		public	uint	Position{
			get{
				return position;
			}
			set{
				position=value;
			}
		}

		/// <summary>
		/// A shallow copy, but every field is a string or a value type, so changing the copy leaves
		/// the original untouched.
		/// </summary>
		public object Clone(){
			return this.MemberwiseClone();
		}
	}

	/// <summary>
	/// FilePathWithArchiveFunctionの配列
	/// SoapFormatterで保存するのでジェネリックは使わない
	/// </summary>
	[Serializable]
	public class FilePathWithArchiveFunctions:IEnumerable
	{
		/// <summary>
		/// Untyped storage; the indexer casts back, so only FilePathWithArchiveFunction objects may
		/// be added.
		/// </summary>
		ArrayList					filePathWithArchiveFunctions=new ArrayList();
		public void AppendFilePathWithArchiveFunction(FilePathWithArchiveFunction filePathWithArchiveFunction){
			this.filePathWithArchiveFunctions.Add(filePathWithArchiveFunction);
		}
		public void AddRange(FilePathWithArchiveFunctions filePathWithArchiveFunctions){
			this.filePathWithArchiveFunctions.AddRange(filePathWithArchiveFunctions.filePathWithArchiveFunctions);
		}
		/// <summary>
		/// Removes the first equal element. With no Equals override that means the same object, not
		/// one with the same path.
		/// </summary>
		public void Remove(FilePathWithArchiveFunction filePathWithArchiveFunction){
			this.filePathWithArchiveFunctions.Remove(filePathWithArchiveFunction);
		}
		public void Clear(){
			this.filePathWithArchiveFunctions.Clear();
		}
		public void Sort(IComparer comparer){
			this.filePathWithArchiveFunctions.Sort(comparer);
		}
		public int Length{
			get{
				return this.filePathWithArchiveFunctions.Count;
			}
		}
		public int Count{
			get{
				return this.filePathWithArchiveFunctions.Count;
			}
		}
		/// <summary>
		/// Each foreach gets a fresh enumerator that starts before the first element.
		/// </summary>
		public IEnumerator GetEnumerator(){
			return new FilePathWithArchiveFunctionsEnumerator(this);
		}
		public FilePathWithArchiveFunction this[int index]{
			get{
				return (FilePathWithArchiveFunction)this.filePathWithArchiveFunctions[index];
			}
		}
	}

	/// <summary>
	/// FilePathWithArchiveFunctionsのIEunumerator
	/// 添え字で数えるので、foreachの中で削除しても例外にならない（削除した次の要素は飛ばされる）
	/// </summary>
	public class FilePathWithArchiveFunctionsEnumerator:IEnumerator
	{
		private FilePathWithArchiveFunctions	filePathWithArchiveFunctions=null;
		/// <summary>
		/// -1 means before the first element; reading Current there throws from the ArrayList
		/// indexer.
		/// </summary>
		private	int								index=-1;
		public	FilePathWithArchiveFunctionsEnumerator(FilePathWithArchiveFunctions filePathWithArchiveFunctions){
			this.filePathWithArchiveFunctions=filePathWithArchiveFunctions;
		}
		public object Current{
			get{
				return filePathWithArchiveFunctions[index];
			}
		}
		public bool MoveNext(){
			// Checks against the live Length on every call, so elements appended during a loop are
			// visited too.
			if(index<this.filePathWithArchiveFunctions.Length-1){
				index++;
				return true;
			}else{
				return false;
			}
		}
		public void Reset(){
			index=-1;
		}
	}

	/// <summary>
	/// フォルダ、書庫、ネットワークの中身の取得
	/// </summary>
	public static class FilePathControl
	{
		/// <summary>
		/// Serves as both Path and FileName of the network root entry;
		/// GetFPWAFsFromFPWAFFolderWithFile recognizes it by this exact text.
		/// </summary>
		public const string MyNetwork="マイ ネットワーク";
		/// <summary>
		/// Display name only; the desktop entry's Path is the real folder.
		/// </summary>
		public const string Desktop="デスクトップ";

		/// <summary>
		/// 書庫の中のパスの親フォルダ　'/'で終わる、書庫の一番上は""
		/// 例 "a/b/c.jpg"→"a/b/"、"a/b/"→"a/"、"c.jpg"→""
		/// </summary>
		public static string GetDirectoryName(string path){
			// Starting the search at Length-2 skips a trailing '/', so a folder path yields its
			// parent, and names under two characters have no parent. Example "a/b/": the search
			// from index 2 finds '/' at 1, giving "a/".
			if(path.Length<2){return "";}
			int index=path.LastIndexOf('/',path.Length-2);
			if(index==-1){return "";}
			return path.Substring(0,index+1);
		}

		/// <summary>
		/// 書庫の中のパスの名前　例 "a/b/"→"b"、"a/c.jpg"→"c.jpg"
		/// </summary>
		static string GetEntryName(string path){
			// Example "a/b/" trims to "a/b", whose last '/' is at 1, giving "b". With no '/' the
			// index -1 becomes 0 and the whole name is returned.
			string s=path.TrimEnd('/');
			return s.Substring(s.LastIndexOf('/')+1);
		}

		/// <summary>
		/// フォルダの中のフォルダとファイル、書庫の中のフォルダ（LibraryPathあり）のフォルダとファイル
		/// 書庫ファイルならその一番上、ルート("")ならドライブ、デスクトップ、マイ ネットワーク
		/// マイ ネットワークならサーバー、サーバーなら共有フォルダ
		/// 読めなければ空
		/// </summary>
		public static FilePathWithArchiveFunctions GetFPWAFsFromFPWAFFolderWithFile(FilePathWithArchiveFunction fPWAF,SusieCenterControl susieCenterControl){
			FilePathWithArchiveFunctions fPWAFs=new FilePathWithArchiveFunctions();
			// Checked first because archive entry paths are not disk paths and must never reach
			// Directory.Exists.
			if(fPWAF.LibraryPath!=null){
				return GetArchiveFolder(fPWAF.LibraryPath,fPWAF.Path,susieCenterControl,false);
			}
			if(fPWAF.Path==""){
				return GetRoot();
			}
			if(fPWAF.Path==MyNetwork){
				// A null container starts at the top of the network.
				GetNetworkServers(null,fPWAFs);
				return fPWAFs;
			}
			if(fPWAF.TTFACCFileType==TTFACCFileType.NetworkType){
				// Only the remote name is filled in; WNetOpenEnum takes the server from
				// lpRemoteName.
				NETRESOURCE netResource=new NETRESOURCE();
				netResource.lpRemoteName=fPWAF.Path;
				GetNetworkShares(netResource,fPWAFs);
				return fPWAFs;
			}
			// Lists subfolders and files of this level without recursing.
			if(Directory.Exists(fPWAF.Path)){
				return GetFolder(fPWAF.Path,true,false);
			}
			if(File.Exists(fPWAF.Path)){
				// Any existing file is tried as an archive from its top level. A file no reader
				// opens gives an empty list.
				return GetArchiveFolder(fPWAF.Path,"",susieCenterControl,false);
			}
			return fPWAFs;
		}

		/// <summary>
		/// 一つを展開する　フォルダはその中のファイル、書庫ファイルは中のファイル全部、ほかのファイルはそのまま
		/// subFolderFlag:trueならフォルダ（書庫の中のフォルダも）のサブフォルダの中のファイルも入れる
		/// falseならフォルダのすぐ下のファイルだけ（書庫ファイルはいつも中のファイル全部）
		/// </summary>
		public static FilePathWithArchiveFunctions GetFWAFFsFromFWAFFWithFolderArchive(FilePathWithArchiveFunction fPWAF,SusieCenterControl susieCenterControl,bool subFolderFlag){
			FilePathWithArchiveFunctions fPWAFs=new FilePathWithArchiveFunctions();
			if(fPWAF.TTFACCFileType==TTFACCFileType.FolderType){
				if(fPWAF.LibraryPath==null){
					return GetFolder(fPWAF.Path,false,subFolderFlag);
				}
				return GetArchiveFolder(fPWAF.LibraryPath,fPWAF.Path,susieCenterControl,subFolderFlag);
			}
			// An archive file outside any archive expands to all its files at every depth, with
			// folder entries dropped, whatever subFolderFlag says.
			if(fPWAF.TTFACCFileType==TTFACCFileType.ArchiveType&&fPWAF.LibraryPath==null){
				FilePathWithArchiveFunctions entries=GetArchiveEntries(fPWAF.Path,susieCenterControl);
				if(entries!=null){
					foreach(FilePathWithArchiveFunction entry in entries){
						if(entry.TTFACCFileType==TTFACCFileType.ArchiveType){fPWAFs.AppendFilePathWithArchiveFunction(entry);}
					}
					return fPWAFs;
				}
			}
			// Reached for plain files, files no archive reader opens, entries inside archives, and
			// root or network entries; the input itself is the single result.
			fPWAFs.AppendFilePathWithArchiveFunction(fPWAF);
			return fPWAFs;
		}

		/// <summary>
		/// 配列のそれぞれをGetFWAFFsFromFWAFFWithFolderArchiveで展開してつなげる
		/// </summary>
		public static FilePathWithArchiveFunctions GetFWAFFsFromFWAFFsWithFolderArchive(FilePathWithArchiveFunctions fPWAFs,SusieCenterControl susieCenterControl,bool subFolderFlag){
			// Order follows the input, with each item's expansion kept together.
			FilePathWithArchiveFunctions newFPWAFs=new FilePathWithArchiveFunctions();
			foreach(FilePathWithArchiveFunction fPWAF in fPWAFs){
				newFPWAFs.AddRange(GetFWAFFsFromFWAFFWithFolderArchive(fPWAF,susieCenterControl,subFolderFlag));
			}
			return newFPWAFs;
		}

		/// <summary>
		/// 入力、ドロップされたパスから　フォルダ、ファイル、マイ ネットワーク、"\\サーバー"
		/// 無ければnull
		/// </summary>
		public static FilePathWithArchiveFunction GetFilePathWithArchiveFunctionFromPath(string path){
			FilePathWithArchiveFunction fPWAF=new FilePathWithArchiveFunction();
			fPWAF.Path=path;
			fPWAF.FileName=path;
			if(path==MyNetwork){
				fPWAF.TTFACCFileType=TTFACCFileType.RootFolderType;
				return fPWAF;
			}
			// A bare server name such as "\\srv" becomes a NetworkType entry without touching the
			// network. "\\srv\share" has a second backslash and is tested as a folder below.
			if(path.StartsWith(@"\\")&&path.IndexOf('\\',2)==-1){
				fPWAF.TTFACCFileType=TTFACCFileType.NetworkType;
				return fPWAF;
			}
			if(Directory.Exists(path)){
				fPWAF=GetFolderFilePathWithArchiveFunction(new DirectoryInfo(path));
			}else if(File.Exists(path)){
				fPWAF=GetFileFilePathWithArchiveFunction(new FileInfo(path));
			}else{
				return null;
			}
			// Path is reset to the text as given rather than the resolved full name, while
			// FileName comes from the file system.
			fPWAF.Path=path;
			return fPWAF;
		}

		static FilePathWithArchiveFunction GetFolderFilePathWithArchiveFunction(DirectoryInfo folder){
			FilePathWithArchiveFunction fPWAF=new FilePathWithArchiveFunction();
			fPWAF.Path=folder.FullName;
			fPWAF.FileName=folder.Name;
			fPWAF.WriteTime=folder.LastWriteTime;
			fPWAF.TTFACCFileType=TTFACCFileType.FolderType;
			return fPWAF;
		}

		/// <summary>
		/// Every file, archive or not, is ArchiveType; only folders get FolderType.
		/// </summary>
		static FilePathWithArchiveFunction GetFileFilePathWithArchiveFunction(FileInfo file){
			FilePathWithArchiveFunction fPWAF=new FilePathWithArchiveFunction();
			fPWAF.Path=file.FullName;
			fPWAF.FileName=file.Name;
			fPWAF.FileSize=file.Length;
			fPWAF.WriteTime=file.LastWriteTime;
			fPWAF.TTFACCFileType=TTFACCFileType.ArchiveType;
			return fPWAF;
		}

		/// <summary>
		/// テキストエディターで開く、保存するファイルのパスから（ローカルディスクのファイル）
		/// </summary>
		public static FilePathWithArchiveFunction GetFilePathWithArchiveFunctionFromFilePath(string filePath){
			FilePathWithArchiveFunction fPWAF=new FilePathWithArchiveFunction();
			FileInfo fileInfo=new FileInfo(filePath);
			fPWAF.Path=filePath;
			fPWAF.FileName=fileInfo.Name;
			// A missing file still yields an entry, with size 0 and WriteTime at tick 0, so a file
			// about to be saved can be described before it exists.
			fPWAF.TTFACCFileType=TTFACCFileType.LOCALDISK;
			if(fileInfo.Exists){
				fPWAF.FileSize=fileInfo.Length;
				fPWAF.WriteTime=fileInfo.LastWriteTime;
			}
			return fPWAF;
		}

		/// <summary>
		/// ファイル、書庫の中のファイルのバイトデータ　読めなければnull
		/// </summary>
		public static byte[] GetByteFromFilePathWithArchiveFunction(FilePathWithArchiveFunction fPWAF,SusieCenterControl susieCenterControl){
			// Calls the worker without a window handle.
			return GetByteFromFilePathWithArchiveFunction(fPWAF,susieCenterControl,IntPtr.Zero);
		}

		static byte[] GetByteFromFilePathWithArchiveFunction(FilePathWithArchiveFunction fPWAF,SusieCenterControl susieCenterControl,IntPtr hwnd){
			try{
				// Real files are read whole.
				if(fPWAF.LibraryPath==null){
					return File.ReadAllBytes(fPWAF.Path);
				}
				if(fPWAF.SusieArchive){
					// Susie reads in two steps: the first call loads the entry and returns its
					// size, the second copies it into a buffer of that size.
					uint fileSize=SusieCenterControl.SOLTATORCenterControl_SetFileData(fPWAF.SusieControlIndex,fPWAF.LibraryPath,fPWAF.Position);
					byte[] susieBuffer=new byte[fileSize];
					SusieCenterControl.SOLTATORCenterControl_GetFileData(fPWAF.SusieControlIndex,susieBuffer);
					return susieBuffer;
				}
				// The buffer is sized from the FileSize recorded when the archive was listed.
				byte[] buffer=new byte[fPWAF.FileSize];
				int result;
				switch(System.IO.Path.GetExtension(fPWAF.LibraryPath).ToLower()){
					case ".zip":
						int time=0;
						uint writeSize=0;
						// The entry name goes through StaticFunctions.GetZipStringConv before it
						// is placed on the command line.
						string command="--i \""+fPWAF.LibraryPath+"\" \""+StaticFunctions.GetZipStringConv(fPWAF.Path)+"\"";
						result=LCTP.ZIP.UnZipExtractMem(hwnd,command,buffer,(uint)buffer.Length,ref time,IntPtr.Zero,ref writeSize);
						break;
					case ".lzh":
						result=LCTP.LHA.UnlhaExtractMem(hwnd,"-n  -jsb \""+fPWAF.LibraryPath+"\" \""+fPWAF.Path+"\"",buffer,(uint)buffer.Length,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero);
						break;
					case ".7z":
						result=LCTP.Zip7.SevenZipExtractMem(hwnd,"x -so \""+fPWAF.LibraryPath+"\" \""+fPWAF.Path+"\"",buffer,(uint)buffer.Length,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero);
						break;
					default:
						return null;
				}
				// A non-zero library result, an unknown archive extension and any exception all
				// give null.
				if(result!=0){return null;}
				return buffer;
			}catch{
				return null;
			}
		}

		/// <summary>
		/// 書庫の中からコピーしたものの貼り付け　toDirectoryに展開する（フォルダは中身ごと）
		/// </summary>
		public static void FileCopyFromfPWAF(string toDirectory,FilePathWithArchiveFunctions fromfPWAFs,SusieCenterControl susieCenterControl,IntPtr hwnd){
			foreach(FilePathWithArchiveFunction fPWAF in fromfPWAFs){
				if(fPWAF.LibraryPath==null){
					// Real files and folders are copied into toDirectory by SHFileOperation.
					StaticFunctions.SHFileOperation(hwnd,new string[]{fPWAF.Path},toDirectory,SHFileOperationFlag.FO_COPY);
					continue;
				}
				if(fPWAF.TTFACCFileType!=TTFACCFileType.FolderType){
					// A single archive file lands directly in toDirectory under its entry name;
					// for example "a/b/c.jpg" becomes toDirectory\c.jpg.
					WriteEntry(System.IO.Path.Combine(toDirectory,GetEntryName(fPWAF.Path)),fPWAF,susieCenterControl,hwnd);
					continue;
				}
				// A folder inside an archive re-reads the whole archive listing to find everything
				// beneath it.
				FilePathWithArchiveFunctions entries=GetArchiveEntries(fPWAF.LibraryPath,susieCenterControl);
				if(entries==null){continue;}
				//フォルダの親までを取った残りのパスで作る　例 "a/b/"を貼り付けると"b/","b/c.jpg"
				int parentLength=GetDirectoryName(fPWAF.Path).Length;
				foreach(FilePathWithArchiveFunction entry in entries){
					// The prefix ends with '/', so the folder itself matches while a sibling such
					// as "a/bc/" does not.
					if(!entry.Path.StartsWith(fPWAF.Path)){continue;}
					// The trailing '/' is trimmed so that folder entries give a plain folder name,
					// and '/' becomes the platform separator.
					string toPath=System.IO.Path.Combine(toDirectory,entry.Path.Substring(parentLength).TrimEnd('/').Replace('/',System.IO.Path.DirectorySeparatorChar));
					if(entry.TTFACCFileType==TTFACCFileType.FolderType){
						Directory.CreateDirectory(toPath);
					}else{
						WriteEntry(toPath,entry,susieCenterControl,hwnd);
					}
				}
			}
		}

		/// <summary>
		/// Entries that cannot be read are skipped silently. The target folder is created first,
		/// and an existing file at toPath is overwritten.
		/// </summary>
		static void WriteEntry(string toPath,FilePathWithArchiveFunction fPWAF,SusieCenterControl susieCenterControl,IntPtr hwnd){
			byte[] data=GetByteFromFilePathWithArchiveFunction(fPWAF,susieCenterControl,hwnd);
			if(data==null){return;}
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(toPath));
			File.WriteAllBytes(toPath,data);
		}

		/// <summary>
		/// ルート　ドライブ、デスクトップ、マイ ネットワーク
		/// </summary>
		static FilePathWithArchiveFunctions GetRoot(){
			FilePathWithArchiveFunctions fPWAFs=new FilePathWithArchiveFunctions();
			// Drives come first, with their root names such as "C:\" as both Path and FileName.
			foreach(DriveInfo driveInfo in DriveInfo.GetDrives()){
				FilePathWithArchiveFunction drive=new FilePathWithArchiveFunction();
				drive.Path=driveInfo.Name;
				drive.FileName=driveInfo.Name;
				drive.TTFACCFileType=TTFACCFileType.FolderType;
				fPWAFs.AppendFilePathWithArchiveFunction(drive);
			}
			// The desktop is added only when the system reports an existing folder for it.
			string desktopPath=Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			if(desktopPath!=""&&Directory.Exists(desktopPath)){
				FilePathWithArchiveFunction desktop=new FilePathWithArchiveFunction();
				desktop.Path=desktopPath;
				desktop.FileName=Desktop;
				desktop.TTFACCFileType=TTFACCFileType.FolderType;
				fPWAFs.AppendFilePathWithArchiveFunction(desktop);
			}
			// The network entry comes after the drives and the desktop.
			FilePathWithArchiveFunction network=new FilePathWithArchiveFunction();
			network.Path=MyNetwork;
			network.FileName=MyNetwork;
			network.TTFACCFileType=TTFACCFileType.RootFolderType;
			fPWAFs.AppendFilePathWithArchiveFunction(network);
			return fPWAFs;
		}

		/// <summary>
		/// フォルダの中　folderFlagでフォルダも入れる、subFolderFlagでサブフォルダの中のファイルも入れる
		/// 途中で読めなくなったらそこまで
		/// </summary>
		static FilePathWithArchiveFunctions GetFolder(string folderPath,bool folderFlag,bool subFolderFlag){
			FilePathWithArchiveFunctions fPWAFs=new FilePathWithArchiveFunctions();
			DirectoryInfo directoryInfo=new DirectoryInfo(folderPath);
			try{
				if(folderFlag){
					// Subfolders are added before files.
					foreach(DirectoryInfo folder in directoryInfo.GetDirectories()){
						fPWAFs.AppendFilePathWithArchiveFunction(GetFolderFilePathWithArchiveFunction(folder));
					}
				}
				// With subFolderFlag the files of every level come back in one array, so an
				// unreadable subfolder anywhere makes this call throw and no files are added.
				foreach(FileInfo file in directoryInfo.GetFiles("*",subFolderFlag?SearchOption.AllDirectories:SearchOption.TopDirectoryOnly)){
					fPWAFs.AppendFilePathWithArchiveFunction(GetFileFilePathWithArchiveFunction(file));
				}
			}catch{
				return fPWAFs;
			}
			return fPWAFs;
		}

		/// <summary>
		/// 書庫の中のフォルダfolderPath（""で一番上）の中のフォルダとファイル
		/// subFolderFlagならフォルダは入れずにサブフォルダの中のファイルも入れる
		/// </summary>
		static FilePathWithArchiveFunctions GetArchiveFolder(string libraryPath,string folderPath,SusieCenterControl susieCenterControl,bool subFolderFlag){
			FilePathWithArchiveFunctions fPWAFs=new FilePathWithArchiveFunctions();
			FilePathWithArchiveFunctions entries=GetArchiveEntries(libraryPath,susieCenterControl);
			if(entries==null){return fPWAFs;}
			// Example folderPath "a/": without subFolderFlag, "a/c.jpg" and "a/b/" are kept but
			// "a/b/d.jpg" is not. With it, every file whose path starts with "a/" is kept, and ""
			// keeps every file.
			foreach(FilePathWithArchiveFunction entry in entries){
				if(subFolderFlag){
					if(entry.TTFACCFileType==TTFACCFileType.ArchiveType&&entry.Path.StartsWith(folderPath)){fPWAFs.AppendFilePathWithArchiveFunction(entry);}
				}else if(GetDirectoryName(entry.Path)==folderPath){
					fPWAFs.AppendFilePathWithArchiveFunction(entry);
				}
			}
			return fPWAFs;
		}

		/// <summary>
		/// 書庫の中のすべて　zip、lzh、7zはLCTPで、ほかはSusieの書庫プラグインで
		/// ファイルのパスからしか分からないフォルダも作る　読めなければnull
		/// </summary>
		static FilePathWithArchiveFunctions GetArchiveEntries(string libraryPath,SusieCenterControl susieCenterControl){
			FilePathWithArchiveFunctions entries=null;
			// Lowercased with the dot removed, so "Book.ZIP" gives "zip" to match against
			// LCTP.Extensions.
			string extension=System.IO.Path.GetExtension(libraryPath).ToLower().TrimStart('.');
			if(Array.IndexOf(LCTP.Extensions,extension)!=-1){
				LCTP.ArchiveEntry[] archiveEntries=LCTP.GetEntries(libraryPath);
				if(archiveEntries!=null){
					entries=new FilePathWithArchiveFunctions();
					foreach(LCTP.ArchiveEntry archiveEntry in archiveEntries){
						FilePathWithArchiveFunction fPWAF=new FilePathWithArchiveFunction();
						fPWAF.Path=archiveEntry.Name;
						fPWAF.FileSize=archiveEntry.Size;
						fPWAF.WriteTime=archiveEntry.WriteTime;
						entries.AppendFilePathWithArchiveFunction(fPWAF);
					}
				}
			}
			// Susie is tried for extensions LCTP does not list, and also when LCTP fails to read
			// the file.
			if(entries==null&&susieCenterControl!=null){
				entries=susieCenterControl.GetArchiveFilePathWithArchiveFunctions(libraryPath);
			}
			if(entries==null){return null;}

			// names maps each path already emitted to its entry, so each folder or file appears
			// once.
			FilePathWithArchiveFunctions newEntries=new FilePathWithArchiveFunctions();
			Hashtable names=new Hashtable();
			foreach(FilePathWithArchiveFunction entry in entries){
				//親フォルダが無ければ先に作る
				string folderPath=GetDirectoryName(entry.Path);
				ArrayList folderPaths=new ArrayList();
				// Walks up from the parent until reaching the top or a known folder, collecting
				// the missing ones outermost first. For "a/b/c.jpg" with nothing known this gives
				// "a/" then "a/b/", so folders always precede their contents.
				while(folderPath!=""&&!names.ContainsKey(folderPath)){
					folderPaths.Insert(0,folderPath);
					folderPath=GetDirectoryName(folderPath);
				}
				foreach(string path in folderPaths){
					FilePathWithArchiveFunction folder=new FilePathWithArchiveFunction();
					folder.Path=path;
					folder.LibraryPath=libraryPath;
					folder.FileName=GetEntryName(path);
					folder.TTFACCFileType=TTFACCFileType.FolderType;
					names[path]=folder;
					newEntries.AppendFilePathWithArchiveFunction(folder);
				}
				// An explicit folder entry already made from an earlier file's path, or a repeated
				// path, is dropped.
				if(names.ContainsKey(entry.Path)){continue;}
				entry.LibraryPath=libraryPath;
				// A name already set by the Susie reader is kept.
				if(entry.FileName==null){entry.FileName=GetEntryName(entry.Path);}
				entry.TTFACCFileType=entry.Path.EndsWith("/")?TTFACCFileType.FolderType:TTFACCFileType.ArchiveType;
				names[entry.Path]=entry;
				newEntries.AppendFilePathWithArchiveFunction(entry);
			}
			return newEntries;
		}

		/// <summary>
		/// ネットワークのサーバー　コンテナ（ドメインなど）は中をたどる
		/// </summary>
		static void GetNetworkServers(NETRESOURCE container,FilePathWithArchiveFunctions fPWAFs){
			// Servers are collected, containers such as domains are searched recursively, and
			// other resources are ignored.
			foreach(NETRESOURCE netResource in EnumNetResources(container,ResourceType.RESOURCETYPE_ANY)){
				if(netResource.dwDisplayType==ResourceDisplayType.RESOURCEDISPLAYTYPE_SERVER){
					FilePathWithArchiveFunction fPWAF=new FilePathWithArchiveFunction();
					fPWAF.Path=netResource.lpRemoteName;
					fPWAF.FileName=netResource.lpRemoteName;
					fPWAF.TTFACCFileType=TTFACCFileType.NetworkType;
					fPWAFs.AppendFilePathWithArchiveFunction(fPWAF);
				}else if((netResource.dwUsage&ResourceUsage.RESOURCEUSAGE_CONTAINER)!=0){
					GetNetworkServers(netResource,fPWAFs);
				}
			}
		}

		/// <summary>
		/// サーバーの共有フォルダ　"\\サーバー\共有"
		/// </summary>
		static void GetNetworkShares(NETRESOURCE server,FilePathWithArchiveFunctions fPWAFs){
			foreach(NETRESOURCE netResource in EnumNetResources(server,ResourceType.RESOURCETYPE_DISK)){
				FilePathWithArchiveFunction fPWAF=new FilePathWithArchiveFunction();
				fPWAF.Path=netResource.lpRemoteName;
				// The share name is the text after the last backslash; "\\srv\docs" gives "docs".
				fPWAF.FileName=netResource.lpRemoteName.Substring(netResource.lpRemoteName.LastIndexOf('\\')+1);
				fPWAF.TTFACCFileType=TTFACCFileType.FolderType;
				fPWAFs.AppendFilePathWithArchiveFunction(fPWAF);
			}
		}

		static ArrayList EnumNetResources(NETRESOURCE container,ResourceType resourceType){
			ArrayList netResources=new ArrayList();
			IntPtr handle;
			// If enumeration cannot start, the result is simply empty.
			if(NetworkAPI.WNetOpenEnum(ResourceScope.RESOURCE_GLOBALNET,resourceType,0,container,out handle)!=NetworkAPI.NO_ERROR){return netResources;}
			int bufferSize=16384;
			IntPtr buffer=Marshal.AllocHGlobal(bufferSize);
			try{
				for(;;){
					// A count of -1 asks for as many entries as fit, and size is reset each round
					// because the call may change it.
					int count=-1;
					int size=bufferSize;
					// Any result other than NO_ERROR, including running out of items, ends the
					// loop.
					if(NetworkAPI.WNetEnumResource(handle,ref count,buffer,ref size)!=NetworkAPI.NO_ERROR){break;}
					for(int i=0;i<count;i++){
						// Entries sit back to back in the buffer, and each is copied out before
						// the next call reuses the buffer.
						IntPtr p=new IntPtr(buffer.ToInt64()+i*Marshal.SizeOf(typeof(NETRESOURCE)));
						netResources.Add(Marshal.PtrToStructure(p,typeof(NETRESOURCE)));
					}
				}
			}finally{
				// The buffer and the enumeration handle are released even if copying throws.
				Marshal.FreeHGlobal(buffer);
				NetworkAPI.WNetCloseEnum(handle);
			}
			return netResources;
		}
	}
}
