/*
 * Holds shared helpers for a Windows Forms UI that works with files and folders. It defines menu
 * entry records with a click event and visibility flags, a list of trimmed strings split on one
 * character with its own enumerator, a stopwatch that adds up time, and static utilities. The
 * utilities cover extension matching, aspect-fit sizing, clipboard copy and cut, shell icon
 * lookup, shell file operations and bracket escaping. CharSplitStrings stores CharSplitString
 * objects in an ArrayList and exposes Length and an indexer, which CharSplitStringsEnumerator uses
 * to walk the list, and one CheckExtension overload iterates it that way. The shell icon helpers
 * fill LVITEM or TVITEM structs that SetListViewItem can then send to a list view.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using SOLTATOR.Win32;

namespace SOLTATOR.CommonClass{
	/// <summary>
	/// このファイル内のクラスでは、自分に依存しないクラスのみを使用するようにする
	/// 意味としては、他のクラスに依存しないのではなく、ファイル、フォルダなどの依存のみを扱える
	/// </summary>


	/// <summary>
	/// メニュー用の基本クラス
	/// </summary>
	public class MenuChild
	{
		/// <summary>
		/// ライブラリリストメニューで表示しないフラグ
		/// </summary>
		[Flags]
		public enum NotVisible
		{
			/// <summary>
			/// These are bit flags, so values combine: Root|Library is 5 and marks an entry hidden
			/// in both places.
			/// </summary>
			Root			=1,	//ルートでは表示しない
			SelectFileFolder=2,	//ファイルフォルダーでは
			Library			=4,	//ライブラリでは
		}
		private Shortcut			shortCut;
		public	Shortcut			ShortCut{
			get{
				return shortCut;
			}
			set{
				shortCut=value;
			}
		}

		private NotVisible	notVisible;
		public	NotVisible NotVisibleValue{
			get{
				return notVisible;
			}
			set{
				notVisible=value;
			}
		}

		private string	menuName;
		public	string MenuName{
			get{
				return menuName;
			}
			set{
				menuName=value;
			}
		}
		/// <summary>
		/// OnClick用イベント
		/// </summary>
		public event EventHandler		eventHandler;
		/// <summary>
		/// OnClickイベント発行
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void Event(object sender,EventArgs e){
			// A handler must be subscribed before Event is called, because with no subscriber
			// eventHandler is null and Invoke throws NullReferenceException.
			eventHandler.Invoke(sender,e);
		}
	}

	/// <summary>
	/// CharSplitStringクラス
	/// </summary>
	[Serializable]
	public class CharSplitString
	{
		private	string	splitString;
		public	string	SplitString{
			get{
				return splitString;
			}
			set{
				splitString=value;
			}
		}

		public CharSplitString(){}

		public CharSplitString(string splitString){
			this.splitString=splitString;
		}
	}

	/// <summary>
	/// CharSplitStringsクラス
	/// </summary>
	[Serializable]
	public class CharSplitStrings:IEnumerable
	{
		ArrayList					charSplitStrings=new ArrayList();
		/// <summary>
		/// ここで渡した文字列を指定した文字で分割し、
		/// CharSplitStringクラスの配列に格納する
		/// </summary>
		/// <param name="srcString">分割したい元の文字列</param>
		/// <returns></returns>
		public bool SetCharSplitStringsString(string srcString){
			return SetCharSplitStringsString(srcString,',');
		}
		/// <summary>
		/// ここで渡した文字列を指定した文字で分割し、
		/// CharSplitStringクラスの配列に格納する
		/// </summary>
		/// <param name="srcString">分割したい元の文字列</param>
		/// <param name="splitChar">分割文字</param>
		/// <returns></returns>
		public bool SetCharSplitStringsString(string srcString,char splitChar){
			// Split keeps empty pieces, so "jpg,,png" produces an empty middle entry, and a
			// trailing separator produces an empty last entry.
			string[			] strings=srcString.Split(new char[]{splitChar});
			foreach(string i in strings){
				string trimmed=i.Trim();
				// Pieces added before an empty one stay in the list, so "jpg, ,png" adds "jpg" and
				// then returns false. The list is never cleared, so repeated calls keep appending.
				if(trimmed==""){return false;}
				CharSplitString charSplitString=new CharSplitString();
				charSplitString.SplitString=trimmed;
				this.charSplitStrings.Add(charSplitString);
			}
			return true;
		}
		public void AppendSelectExtension(CharSplitString charSplitString){
			this.charSplitStrings.Add(charSplitString);
		}
		public int Length{
			get{
				return this.charSplitStrings.Count;
			}
		}
		public IEnumerator GetEnumerator(){
			return new CharSplitStringsEnumerator(this);
		}
		public CharSplitString this[int index]{
			get{
				return (CharSplitString)this.charSplitStrings[index];
			}
		}
	}

	/// <summary>
	/// CharSplitStringクラスの配列からIEunumeratorを実装
	/// </summary>
	public class CharSplitStringsEnumerator:IEnumerator
	{
		private CharSplitStrings		charSplitStrings=null;
		/// <summary>
		/// Starting at -1 means Current is only valid after the first successful MoveNext.
		/// </summary>
		private	int						index=-1;
		public	CharSplitStringsEnumerator(CharSplitStrings charSplitStrings){
			this.charSplitStrings=charSplitStrings;
		}
		public object Current{
			get{
				return charSplitStrings[index];
			}
		}
		public bool MoveNext(){
			// With Length 3, MoveNext succeeds three times (index 0, 1, 2) and then returns false.
			// Length is read live on every call, so items appended during enumeration extend the
			// walk.
			if(index<this.charSplitStrings.Length-1){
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
	/// CTimeSpanクラス
	/// </summary>
	public class CTimeSpan
	{
		/// <summary>
		/// If Start was never called, startTime stays DateTime.MinValue and EndTime adds a very
		/// large span.
		/// </summary>
		public DateTime		startTime;
		public TimeSpan		timeSpan=TimeSpan.Zero;
		public		void Start(){
			startTime=DateTime.Now;
		}
		public		void Clear(){
			timeSpan=TimeSpan.Zero;
		}
		public		void EndTime(){
			// Each Start/EndTime pair adds to the total rather than replacing it, so runs of 2 s
			// and 3 s give 5 s until Clear resets it.
			timeSpan=timeSpan+(DateTime.Now-startTime);
		}

		
	}

	/// <summary>
	/// StaticFunctionsクラス
	/// </summary>
	public class StaticFunctions
	{
		/// <summary>
		/// These are the characters Windows rejects in file names, meant to be passed to
		/// ReplaceString as beforChars.
		/// </summary>
		static public	char[]	NotUsedFileNameChar=new char[]{'\\','/',':','*','?','"','<','>','|'};
		static public	string ReplaceString(string srcString,char[] beforChars,char afterChar){
			// Each character is replaced in turn, so "a:b?c" with '_' becomes "a_b_c".
			foreach(char i in beforChars){
				srcString=srcString.Replace(i,afterChar);
			}
			return srcString;
		}
		static public	void ReverseOrderArrayList(ArrayList list){
			if(list==null){return;}

			// Elements are swapped from both ends toward the middle: with 5 items, 0↔4 and 1↔3 are
			// swapped and index 2 stays put. Lists of zero or one item are left unchanged.
			for(int i=0,j=list.Count-1;i<j;i++,j--){
				object	temp=list[i];
				list[i]=list[j];
				list[j]=temp;
			}
		}

		/// <summary>
		/// ポインタのオブジェクトの参照先を入れ替えるくらいしかできない
		/// </summary>
		/// <param name="o1"></param>
		/// <param name="o2"></param>
		static public void ChangeObject(ref object o1,ref object o2){
			// Only the caller's two variables swap their references; the objects themselves are
			// untouched.
			object temp=o1;o1=o2;o2=temp;
		}
		static public	void FileCopyCut(int DragEffectFlag,string[] filePaths){
			DataObject data=new DataObject();
			data.SetData(DataFormats.FileDrop,false,filePaths);
			MemoryStream stream=new MemoryStream();
			// BitConverter writes the int as four bytes in the machine's byte order.
			stream.Write(BitConverter.GetBytes(DragEffectFlag),0,4);
			// The "Preferred DropEffect" format carries the drag-effect flag as a four-byte value,
			// which tells the paste target whether the files were copied or cut.
			data.SetData("Preferred DropEffect",stream);
			Clipboard.SetDataObject(data);
		}
		/// <summary>
		/// The match uses reference identity, so a different ListViewItem with the same text does
		/// not count.
		/// </summary>
		static public	bool ExistCheckLVIInLVIS(ListViewItem item,ArrayList items){
			for(int i=0;i<items.Count;i++){
				if(item==items[i]){
					return true;
				}
			}
			return false;
		}
		static public	bool CheckExtension(string extension,string[] extensions){
			foreach(string i in extensions){
				// Both sides are lower-cased, so "JPG" matches "jpg".
				if(i.ToLower()==extension.ToLower()){
					return true;
				}
			}
			return false;
		}
		static public	bool CheckExtension(string extension,CharSplitStrings extensions){
			foreach(CharSplitString i in extensions){
				if(i.SplitString.ToLower()==extension.ToLower()){
					return true;
				}
			}
			return false;
		}
		static public	bool CheckExtension(string extension,ArrayList extensions){
			// Each element is cast to string by the foreach, so a non-string element throws
			// InvalidCastException.
			foreach(string i in extensions){
				if(i.ToLower()==extension.ToLower()){
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 幅1・高さ1の縦横比を保ったまま、幅2・高さ2に合わせたサイズを求める
		/// </summary>
		/// <param name="width1">幅1</param>
		/// <param name="height1">高さ1</param>
		/// <param name="width2">幅2</param>
		/// <param name="height2">高さ2</param>
		/// <param name="getWidth">求めた幅</param>
		/// <param name="getHeight">求めた高さ</param>
		static public	void adjustWindowSize(int width1,int	height1,int	width2,int height2,ref int getWidth,ref int getHeight){
			// rate1 is the target's width/height and rate2 is the source's. If the target is
			// relatively wider, height is fitted; otherwise width is. For example, 400x200 into
			// 300x300 gives rate1 1.0 < rate2 2.0, so the width is 300 and the height is
			// 200/(400/300) = 150.
			double rate1=(double)width2/height2;
			double rate2=(double)width1/height1;
			if(rate1>=rate2){
				getHeight=height2;
				// For example, 200x400 into 300x300 gives a height of 300 and a width of
				// 200/(400/300) = 150, truncated toward zero.
				getWidth=(int)(width1/((double)height1/height2));
			}else{
				getWidth=width2;
				getHeight=(int)(height1/((double)width1/width2));
			}
		}

		#region Test
		/// <summary>
		/// SHGFI_SYSICONINDEX makes iIcon an index into the system small-icon image list, and only
		/// the image field is marked valid in the item.
		/// </summary>
		static public	void GetListViewItemIcon(ref LVITEM item,string filePath){
			SHFILEINFO shfi=new SHFILEINFO();
			item.mask=ListViewItemFlags.LVIF_IMAGE;
			WindowsAPI.SHGetFileInfo(filePath,0,ref shfi,Marshal.SizeOf(typeof(SHFILEINFO)),
				ShellFileInfoFlags.SHGFI_SMALLICON|ShellFileInfoFlags.SHGFI_SYSICONINDEX);
			item.iImage=shfi.iIcon;
		}
		#endregion

		static public	SHFILEINFO GetListViewItemIcon(IntPtr Handle,ref LVITEM item,ShellSpecialFolder shellSpecialFolder){
			SHFILEINFO shfi=new SHFILEINFO();
			item.mask=ListViewItemFlags.LVIF_IMAGE;
			IntPtr pidl=IntPtr.Zero;
			// The shell allocates the PIDL for the special folder. SHGFI_PIDL tells SHGetFileInfo
			// to read the pointer as a PIDL instead of a path, and the PIDL is freed with
			// FreeCoTaskMem once the icon index has been read.
			WindowsAPI.SHGetSpecialFolderLocation(Handle,shellSpecialFolder,ref pidl);
			ShellFileInfoFlags flags=ShellFileInfoFlags.SHGFI_SMALLICON|ShellFileInfoFlags.SHGFI_SYSICONINDEX|
				ShellFileInfoFlags.SHGFI_PIDL;
			WindowsAPI.SHGetFileInfo(pidl,0,ref shfi,Marshal.SizeOf(typeof(SHFILEINFO)),flags);
			item.iImage=shfi.iIcon;
			Marshal.FreeCoTaskMem(pidl);
			return shfi;
		}
		static public	SHFILEINFO GetTreeViewItemIcon(IntPtr Handle,ref TVITEM item,ShellSpecialFolder shellSpecialFolder){
			SHFILEINFO shfi=new SHFILEINFO();
			// Both the normal and the selected image get the same index, so the node keeps its
			// icon when it is selected.
			item.mask=(int)(ItemMask.TVIF_IMAGE|ItemMask.TVIF_SELECTEDIMAGE);
			IntPtr pidl=IntPtr.Zero;
			WindowsAPI.SHGetSpecialFolderLocation(Handle,shellSpecialFolder,ref pidl);
			ShellFileInfoFlags flags=ShellFileInfoFlags.SHGFI_SMALLICON|ShellFileInfoFlags.SHGFI_SYSICONINDEX|
				ShellFileInfoFlags.SHGFI_PIDL;
			WindowsAPI.SHGetFileInfo(pidl,0,ref shfi,Marshal.SizeOf(typeof(SHFILEINFO)),flags);
			item.iSelectedImage=shfi.iIcon;
			item.iImage=shfi.iIcon;
			Marshal.FreeCoTaskMem(pidl);
			return shfi;
		}
		static public	SHFILEINFO GetTreeViewItemIcon(ref TVITEM item,string filePath){
			SHFILEINFO shfi=new SHFILEINFO();
			item.mask=(int)(ItemMask.TVIF_IMAGE|ItemMask.TVIF_SELECTEDIMAGE);
			WindowsAPI.SHGetFileInfo(filePath,0,ref shfi,Marshal.SizeOf(typeof(SHFILEINFO)),
				ShellFileInfoFlags.SHGFI_SMALLICON|ShellFileInfoFlags.SHGFI_SYSICONINDEX);
			item.iSelectedImage=shfi.iIcon;
			item.iImage=shfi.iIcon;
			return shfi;
		}

		/// <summary>
		/// Gets the shell's IMalloc, frees the given block through it and then releases the COM
		/// references. Any exception is caught and ignored, so a failed free gives the caller no
		/// sign.
		/// </summary>
		static public	void SHFreeMalloc(IntPtr handle){
			IMalloc	manager=null;
			try{
				WindowsAPI.SHGetMalloc(ref manager);
				manager.Free(handle);
				IUnknown pinUnk=(IUnknown)manager;
				pinUnk.Release();
				//この関数内でpinUnkを完全に破棄してやらないとmanagerの解放がうまくいかない
				Marshal.ReleaseComObject(manager);
			}catch(Exception){
			}
		}

		/// <summary>
		/// Sends LVM_SETITEM with wParam 0. The item's mask decides which of its fields the list
		/// view applies.
		/// </summary>
		static public	void SetListViewItem(ListView listView,ref LVITEM item){
			WindowsAPI.SendMessage(listView.Handle,ListViewMessages.LVM_SETITEM
				,0,ref item);
		}

		static public	bool CheckExistObjectInIEnumerable(object o,IEnumerable iEnumerable){
			foreach(object i in iEnumerable){
				if(o==i){
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// shellで定義されているFileOperation操作をここから呼ぶ
		/// </summary>
		/// <param name="handle">SendMessageをする時に呼ぶhandle</param>
		/// <param name="fromStrings">操作元のstring配列</param>
		/// <param name="toPath">操作先のstring</param>
		/// <param name="flag">操作方法</param>
		static public	void SHFileOperation(IntPtr handle,string[] fromStrings,string toPath,SHFileOperationFlag flag){
			// The shell expects a double-null-terminated list, so {"a","b"} becomes "a\0b\0\0".
			string fromString=String.Empty;
			foreach(string i in fromStrings){
				fromString+=i+'\0';
			}
			fromString+='\0';
			SHFILEOPSTRUCT lpFileOp=new SHFILEOPSTRUCT();
			lpFileOp.hWnd=handle;
			lpFileOp.wfunc=(int)flag;
			lpFileOp.pfrom=Marshal.StringToCoTaskMemAnsi(fromString);
			// The appended '\0' plus the terminator added by StringToCoTaskMemAnsi makes the
			// destination double-null-terminated as well.
			lpFileOp.pto=Marshal.StringToCoTaskMemAnsi(toPath+'\0');
			WindowsAPI.SHFileOperation(ref lpFileOp);
			// Both buffers are freed only after SHFileOperation returns, since the shell reads
			// them during the call.
			Marshal.FreeCoTaskMem(lpFileOp.pfrom);
			Marshal.FreeCoTaskMem(lpFileOp.pto);
		}
		/// <summary>
		/// zipファイルから取り出す時にパス中の'['がCharactor-Classとして解釈されないよう、
		/// '['を'[[]'に変換する
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		static public	string GetZipStringConv(string path){
			//Charactor-Class文字変換
			return path.Replace("[","[[]");
		}
	}

	/// <summary>
	/// 親フォルダータグなど、ユーザーはこの値を保持しない（探せない）オブジェクトを
	/// 見つけるためのタグ
	/// </summary>
	public enum TTFACCFileType
	{
		/// <summary>
		/// Folder and File are pinned to 0 and 1; the rest follow in order, so PC is 2 and
		/// LOCALDISK is 9.
		/// </summary>
		Folder=0,
		File=1,
		PC,
		URL,
		Other,
		FolderType,
		ArchiveType,
		RootFolderType,
		NetworkType,
		LOCALDISK,
	}
}
