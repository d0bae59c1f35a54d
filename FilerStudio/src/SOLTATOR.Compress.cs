/*
 * Extracts one zip, lzh or 7z archive beside itself, or into a folder named after it, through the
 * matching LCTP call. Callers set FilePath, DirectoryMakeFlag and Handle before Thaw.
 */
using System;
using System.IO;
using System.Text;

namespace SOLTATOR.Compress{
	/// <summary>
	/// 書庫の解凍　Form1が別スレッドでThawを実行する
	/// </summary>
	public class ThawClass{
		public string FilePath;
		/// <summary>
		/// 解凍時に書庫名のディレクトリーを作成する
		/// </summary>
		public bool DirectoryMakeFlag;
		public IntPtr Handle;
		/// <summary>
		/// 書庫と同じフォルダー（DirectoryMakeFlagなら書庫名の新しいフォルダー）に解凍する
		/// </summary>
		public void Thaw(){
			string folder=Path.GetDirectoryName(FilePath);
			if(DirectoryMakeFlag){
				// For example "C:\d\book.zip" extracts into "C:\d\book", created if missing.
				folder=Path.Combine(folder,Path.GetFileNameWithoutExtension(FilePath));
				Directory.CreateDirectory(folder);
			}
			StringBuilder sb=new StringBuilder(512);
			// Other extensions extract nothing, though the folder may already exist.
			switch(Path.GetExtension(FilePath).ToLower()){
				case ".zip":
					LCTP.ZIP.UnZip(Handle,"-o \""+FilePath+"\" -d \""+folder+"\"",sb,512);
					break;
				case ".lzh":
					LCTP.LHA.Unlha(Handle,"x \""+FilePath+"\" \""+folder+"\"",sb,512);
					break;
				case ".7z":
					LCTP.Zip7.SevenZip(Handle,"x -y \""+FilePath+"\" -o\""+folder+"\"",sb,512);
					break;
			}
		}
	}
}
