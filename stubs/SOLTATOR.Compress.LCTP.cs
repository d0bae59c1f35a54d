using System;
using System.Text;

namespace SOLTATOR.Compress{
	public class LCTP{
		public static string[] Extensions={ "zip","lzh","7z" };
		/// <summary>One entry of an archive: Name is '/'-separated, a folder entry ends with '/'.</summary>
		public class ArchiveEntry{
			public string Name;
			public long Size;
			public DateTime WriteTime;
		}
		/// <summary>The entries of a zip, lzh or 7z archive; null when it can't be read.</summary>
		public static ArchiveEntry[] GetEntries(string archivePath){ throw new NotImplementedException(); }
		public class ZIP{
			public static int Zip(IntPtr hwnd,string cmdLine,StringBuilder output,int size){ throw new NotImplementedException(); }
			public static int UnZipExtractMem(IntPtr hwnd,string cmdLine,byte[] buffer,uint size,ref int time,IntPtr crc,ref uint writeSize){ throw new NotImplementedException(); }
		}
		public class LHA{
			public static int Unlha(IntPtr hwnd,string cmdLine,StringBuilder output,int size){ throw new NotImplementedException(); }
			public static int UnlhaExtractMem(IntPtr hwnd,string cmdLine,byte[] buffer,uint size,IntPtr time,IntPtr attr,IntPtr writeSize){ throw new NotImplementedException(); }
		}
		public class Zip7{
			public static int SevenZip(IntPtr hwnd,string cmdLine,StringBuilder output,int size){ throw new NotImplementedException(); }
			// cmdLine: x -so "<arc>" "<entry>"
			public static int SevenZipExtractMem(IntPtr hwnd,string cmdLine,byte[] buffer,uint size,IntPtr time,IntPtr attr,IntPtr writeSize){ throw new NotImplementedException(); }
		}
	}
}
