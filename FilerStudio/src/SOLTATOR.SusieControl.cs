/*
 * Loads the Susie plugins (*.spi) in a folder and makes them usable for showing images and reading
 * archives. Init loads each DLL, sorts it as an image or archive plugin by its version string and
 * gathers the extensions it claims. A plugin's number is its position in the static plugins list,
 * so numbers are shared by every instance and stay valid only while that list keeps its order.
 * Images and archive members are fetched in two calls with the same number: a Set call decodes the
 * data, keeps the bytes and returns their size so the caller can size a buffer, then the matching
 * Get call copies them out and drops them.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using FilerStudio;
using SOLTATOR.CommonClass;
using SOLTATOR.FPWAF;

namespace SOLTATOR.SusieControl{
	/// <summary>
	/// Susieプラグイン（*.spi　Windowsのx86 DLL）をまとめて使う
	/// 画像プラグイン（00IN）と書庫プラグイン（00AM）を読み込み、拡張子を知らせる
	/// </summary>
	public class SusieCenterControl{
		/// <summary>
		/// 表示できる画像の拡張子すべて（組み込みの形式とプラグインの形式）
		/// </summary>
		public ArrayList AllImportExtension=new ArrayList();
		/// <summary>
		/// 書庫プラグインの拡張子
		/// </summary>
		public ArrayList archiveExtensions=new ArrayList();
		/// <summary>
		/// 画像プラグインの拡張子
		/// </summary>
		public ArrayList susieImportExtensions=new ArrayList();

		#region Susie Plug-in API
		/// <summary>
		/// Each delegate matches one exported plugin function: stdcall, with strings marshalled as
		/// ANSI.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall,CharSet=CharSet.Ansi)]
		delegate int GetPluginInfoDelegate(int infono,StringBuilder buf,int buflen);
		[UnmanagedFunctionPointer(CallingConvention.StdCall,CharSet=CharSet.Ansi)]
		delegate int IsSupportedDelegate(string filename,IntPtr dw);
		[UnmanagedFunctionPointer(CallingConvention.StdCall,CharSet=CharSet.Ansi)]
		delegate int GetPictureDelegate(IntPtr buf,int len,uint flag,out IntPtr pHBInfo,out IntPtr pHBm,IntPtr lpPrgressCallback,int lData);
		[UnmanagedFunctionPointer(CallingConvention.StdCall,CharSet=CharSet.Ansi)]
		delegate int GetArchiveInfoDelegate(string buf,int len,uint flag,out IntPtr lphInf);
		[UnmanagedFunctionPointer(CallingConvention.StdCall,CharSet=CharSet.Ansi)]
		delegate int GetFileDelegate(string src,int len,out IntPtr dest,uint flag,IntPtr prgressCallback,int lData);

		[DllImport("kernel32",CharSet=CharSet.Ansi)]
		static extern IntPtr LoadLibrary(string lpFileName);
		[DllImport("kernel32",CharSet=CharSet.Ansi)]
		static extern IntPtr GetProcAddress(IntPtr hModule,string lpProcName);
		[DllImport("kernel32")]
		static extern IntPtr LocalLock(IntPtr hMem);
		[DllImport("kernel32")]
		static extern bool LocalUnlock(IntPtr hMem);
		[DllImport("kernel32")]
		static extern UIntPtr LocalSize(IntPtr hMem);
		[DllImport("kernel32")]
		static extern IntPtr LocalFree(IntPtr hMem);

		// GetArchiveInfoが返すfileInfo構造体（1バイト詰め）
		[StructLayout(LayoutKind.Sequential,Pack=1,CharSet=CharSet.Ansi)]
		struct FileInfo{
			/// <summary>
			/// With Pack=1 the struct is 8+4+4+4+4+200+200+4 = 428 bytes, which is the stride used
			/// to walk the array in GetArchiveFilePathWithArchiveFunctions.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=8)]
			public byte[] method;
			public uint position;
			public uint compsize;
			public uint filesize;
			public int timestamp;
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=200)]
			public string path;
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=200)]
			public string filename;
			public uint crc;
		}

		// 読み込んだプラグイン一つ
		class Plugin{
			public string Path;
			public bool Archive;
			/// <summary>
			/// Lower-case extensions with their leading dot, e.g. ".pic"; IsSupported is always
			/// set, but the other three delegates may be null.
			/// </summary>
			public string[] Extensions;
			public IsSupportedDelegate IsSupported;
			public GetPictureDelegate GetPicture;
			public GetArchiveInfoDelegate GetArchiveInfo;
			public GetFileDelegate GetFile;
		}
		#endregion

		// プラグインの番号はこの並びの位置
		static ArrayList plugins=new ArrayList();
		// SetPictureFile/SetFileDataの結果をGetPictureFile/GetFileDataまで番号ごとに持つ
		static Hashtable pictureFiles=new Hashtable();
		/// <summary>
		/// Both tables are keyed by plugin number, so a second Set with the same number before its
		/// Get replaces the first result.
		/// </summary>
		static Hashtable fileDatas=new Hashtable();

		/// <summary>
		/// フォルダーのプラグインを読み込み、拡張子を集める
		/// </summary>
		public void Init(string susieFolderPath){
			// The built-in formats go first; only image plugins add to this list, never archive
			// plugins.
			AllImportExtension.AddRange(ImageControl.ImageExtension);
			foreach(string spi in Directory.GetFiles(susieFolderPath,"*.spi")){
				Plugin plugin=LoadPlugin(spi);
				if(plugin==null){ continue; }
				plugins.Add(plugin);
				foreach(string ext in plugin.Extensions){
					ArrayList extensionList=plugin.Archive?archiveExtensions:susieImportExtensions;
					// Duplicates are skipped, so two plugins claiming ".pi" give one entry.
					if(!extensionList.Contains(ext)){ extensionList.Add(ext); }
					if(!plugin.Archive&&!AllImportExtension.Contains(ext)){ AllImportExtension.Add(ext); }
				}
			}
		}

		/// <summary>
		/// Returns null when the DLL won't load, lacks GetPluginInfo or IsSupported, or reports a
		/// version ending in neither "IN" nor "AM".
		/// </summary>
		static Plugin LoadPlugin(string path){
			try{
				IntPtr module=LoadLibrary(path);
				if(module==IntPtr.Zero){ return null; }
				GetPluginInfoDelegate getPluginInfo=(GetPluginInfoDelegate)GetFunction(module,"GetPluginInfo",typeof(GetPluginInfoDelegate));
				if(getPluginInfo==null){ return null; }
				Plugin plugin=new Plugin();
				plugin.Path=path;
				StringBuilder sb=new StringBuilder(256);
				// Info number 0 is the version string whose suffix tells an image plugin ("IN")
				// from an archive plugin ("AM").
				getPluginInfo(0,sb,sb.Capacity);
				string version=sb.ToString();
				if(version.EndsWith("IN")){ plugin.Archive=false; }
				else if(version.EndsWith("AM")){ plugin.Archive=true; }
				else{ return null; }
				// 2番から偶数番が拡張子 "*.pi;*.pic" など
				ArrayList extensions=new ArrayList();
				// The loop stops at the first number for which the plugin returns 0 or less. For
				// example "*.PI;*.pic" gives ".pi" and ".pic", while "*.*" is dropped.
				for(int i=2;;i+=2){
					sb.Length=0;
					if(getPluginInfo(i,sb,sb.Capacity)<=0){ break; }
					foreach(string s in sb.ToString().Split(';')){
						string ext=s.Trim().ToLower();
						if(ext.StartsWith("*.")&&ext!="*.*"){ extensions.Add(ext.Substring(1)); }
					}
				}
				plugin.Extensions=(string[])extensions.ToArray(typeof(string));
				plugin.IsSupported=(IsSupportedDelegate)GetFunction(module,"IsSupported",typeof(IsSupportedDelegate));
				plugin.GetPicture=(GetPictureDelegate)GetFunction(module,"GetPicture",typeof(GetPictureDelegate));
				plugin.GetArchiveInfo=(GetArchiveInfoDelegate)GetFunction(module,"GetArchiveInfo",typeof(GetArchiveInfoDelegate));
				plugin.GetFile=(GetFileDelegate)GetFunction(module,"GetFile",typeof(GetFileDelegate));
				if(plugin.IsSupported==null){ return null; }
				return plugin;
			}catch(Exception){
				// Windowsのx86 DLLを読めない環境
				return null;
			}
		}

		static Delegate GetFunction(IntPtr module,string name,Type type){
			IntPtr p=GetProcAddress(module,name);
			return p==IntPtr.Zero?null:Marshal.GetDelegateForFunctionPointer(p,type);
		}

		// IsSupportedには先頭2KB以上のバッファーを渡す
		static bool IsSupported(Plugin plugin,string path,byte[] data){
			// The buffer is zero-padded to 2048 bytes; longer data is passed whole. For example,
			// 100 bytes of data gives a 2048-byte buffer whose last 1948 bytes are zero.
			byte[] head=new byte[Math.Max(2048,data.Length)];
			Array.Copy(data,head,data.Length);
			// Pinning keeps the array from moving while native code reads it.
			GCHandle h=GCHandle.Alloc(head,GCHandleType.Pinned);
			try{
				return plugin.IsSupported(path,h.AddrOfPinnedObject())!=0;
			}finally{ h.Free(); }
		}

		/// <summary>
		/// この画像を読める画像プラグインの番号　無ければ-1
		/// </summary>
		public int ImportIsSupportes(string path,byte[] data){
			for(int i=0;i<plugins.Count;i++){
				Plugin plugin=(Plugin)plugins[i];
				// The first image plugin in load order that accepts the data wins.
				if(plugin.Archive||plugin.GetPicture==null){ continue; }
				if(IsSupported(plugin,path,data)){ return i; }
			}
			return -1;
		}

		/// <summary>
		/// 書庫プラグインで読んだ書庫の中身　読めるプラグインが無ければnull
		/// </summary>
		public FilePathWithArchiveFunctions GetArchiveFilePathWithArchiveFunctions(string libraryPath){
			byte[] head=new byte[2048];
			// A file shorter than 2048 bytes leaves the rest of the header zero, which is what
			// IsSupported expects.
			using(FileStream fs=new FileStream(libraryPath,FileMode.Open,FileAccess.Read)){ fs.Read(head,0,head.Length); }
			for(int i=0;i<plugins.Count;i++){
				Plugin plugin=(Plugin)plugins[i];
				if(!plugin.Archive||plugin.GetArchiveInfo==null||!IsSupported(plugin,libraryPath,head)){ continue; }
				IntPtr hInf;
				// A non-zero result or a null handle moves on to the next archive plugin instead
				// of failing.
				if(plugin.GetArchiveInfo(libraryPath,0,0,out hInf)!=0||hInf==IntPtr.Zero){ continue; }
				FilePathWithArchiveFunctions fPWAFs=new FilePathWithArchiveFunctions();
				IntPtr p=LocalLock(hInf);
				int size=Marshal.SizeOf(typeof(FileInfo));
				for(int j=0;;j++){
					// Entry j starts at j*428 bytes, and the array ends at the first entry whose
					// first method byte is 0.
					IntPtr q=new IntPtr(p.ToInt64()+(long)j*size);
					if(Marshal.ReadByte(q)==0){ break; }
					FileInfo info=(FileInfo)Marshal.PtrToStructure(q,typeof(FileInfo));
					FilePathWithArchiveFunction fPWAF=new FilePathWithArchiveFunction();
					fPWAF.Path=(info.path+info.filename).Replace('\\','/');
					fPWAF.FileName=info.filename;
					fPWAF.FileSize=info.filesize;
					// The timestamp is read as seconds since 1970 UTC and shown in local time.
					fPWAF.WriteTime=new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc).AddSeconds(info.timestamp).ToLocalTime();
					fPWAF.LibraryPath=libraryPath;
					fPWAF.TTFACCFileType=TTFACCFileType.ArchiveType;
					fPWAF.SusieArchive=true;
					// The plugin number and position are what SOLTATORCenterControl_SetFileData
					// needs later to pull this member out.
					fPWAF.SusieControlIndex=i;
					fPWAF.Position=info.position;
					fPWAFs.AppendFilePathWithArchiveFunction(fPWAF);
				}
				LocalUnlock(hInf);
				LocalFree(hInf);
				return fPWAFs;
			}
			return null;
		}

		/// <summary>
		/// index番のプラグインで画像を展開し、BMPファイルにして持つ　BMPの大きさを返す　失敗は-1
		/// 中身はSOLTATORCenterControl_GetPictureFileで受け取る
		/// </summary>
		public static int SOLTATORCenterControl_SetPictureFile(int index,byte[] data,uint length){
			// index must be a number from ImportIsSupportes. Flag 1 passes the data from memory
			// instead of from a file name.
			Plugin plugin=(Plugin)plugins[index];
			IntPtr hInfo,hBm;
			GCHandle h=GCHandle.Alloc(data,GCHandleType.Pinned);
			int r;
			try{
				r=plugin.GetPicture(h.AddrOfPinnedObject(),(int)length,1,out hInfo,out hBm,IntPtr.Zero,0);
			}finally{ h.Free(); }
			if(r!=0){ return -1; }
			byte[] info=LocalBytes(hInfo);
			byte[] bits=LocalBytes(hBm);
			// BITMAPFILEHEADER + BITMAPINFO + ビット
			byte[] bmp=new byte[14+info.Length+bits.Length];
			bmp[0]=(byte)'B';
			bmp[1]=(byte)'M';
			BitConverter.GetBytes(bmp.Length).CopyTo(bmp,2);
			BitConverter.GetBytes(14+info.Length).CopyTo(bmp,10);
			info.CopyTo(bmp,14);
			bits.CopyTo(bmp,14+info.Length);
			pictureFiles[index]=bmp;
			return bmp.Length;
		}

		/// <summary>
		/// Copies at most buffer.Length bytes, then forgets the image. Calling it without a prior
		/// Set for that index throws.
		/// </summary>
		public static void SOLTATORCenterControl_GetPictureFile(int index,byte[] buffer){
			byte[] bmp=(byte[])pictureFiles[index];
			Array.Copy(bmp,buffer,Math.Min(bmp.Length,buffer.Length));
			pictureFiles.Remove(index);
		}

		/// <summary>
		/// 書庫のposition位置のファイルをindex番のプラグインで取り出して持つ　大きさを返す
		/// 中身はSOLTATORCenterControl_GetFileDataで受け取る
		/// </summary>
		public static uint SOLTATORCenterControl_SetFileData(int susieControlIndex,string libraryPath,uint position){
			Plugin plugin=(Plugin)plugins[susieControlIndex];
			IntPtr hData;
			// 0x100　出力はメモリー
			if(plugin.GetFile(libraryPath,(int)position,out hData,0x100,IntPtr.Zero,0)!=0){
				// On failure an empty array is stored, so the following Get still finds an entry
				// and copies nothing.
				fileDatas[susieControlIndex]=new byte[0];
				return 0;
			}
			byte[] data=LocalBytes(hData);
			fileDatas[susieControlIndex]=data;
			return (uint)data.Length;
		}

		public static void SOLTATORCenterControl_GetFileData(int index,byte[] buffer){
			byte[] data=(byte[])fileDatas[index];
			Array.Copy(data,buffer,Math.Min(data.Length,buffer.Length));
			fileDatas.Remove(index);
		}

		// プラグインがLocalAllocで返したメモリーを写して解放する
		static byte[] LocalBytes(IntPtr hMem){
			IntPtr p=LocalLock(hMem);
			// The copy takes the block's full LocalSize, and the handle is freed here, so the
			// caller must not use hMem afterwards.
			byte[] b=new byte[(int)LocalSize(hMem).ToUInt32()];
			Marshal.Copy(p,b,0,b.Length);
			LocalUnlock(hMem);
			LocalFree(hMem);
			return b;
		}
	}
}
