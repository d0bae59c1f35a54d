using System;
using System.Collections;
using SOLTATOR.CommonClass;
using SOLTATOR.SusieControl;

namespace SOLTATOR.FPWAF{
	[Serializable]
	public class FilePathWithArchiveFunction{
		public string Path;
		public string LibraryPath;
		public string FileName;
		public long FileSize;
		public long FileNum;
		public DateTime WriteTime;
		public TTFACCFileType TTFACCFileType;
		public bool SusieArchive;
		public int SusieControlIndex;
		public uint Position;
		public object Clone(){ return MemberwiseClone(); }
	}

	[Serializable]
	public class FilePathWithArchiveFunctions:IEnumerable{
		ArrayList items=new ArrayList();
		public int Count{ get{ return items.Count; } }
		public int Length{ get{ return items.Count; } }
		public FilePathWithArchiveFunction this[int index]{ get{ return (FilePathWithArchiveFunction)items[index]; } }
		public void AppendFilePathWithArchiveFunction(FilePathWithArchiveFunction f){ items.Add(f); }
		public void AddRange(FilePathWithArchiveFunctions f){ items.AddRange(f.items); }
		public void Remove(FilePathWithArchiveFunction f){ items.Remove(f); }
		public void Clear(){ items.Clear(); }
		public void Sort(IComparer comparer){ items.Sort(comparer); }
		public IEnumerator GetEnumerator(){ return items.GetEnumerator(); }
	}

	public static class FilePathControl{
		public static string GetDirectoryName(string path){ throw new NotImplementedException(); }
		public static FilePathWithArchiveFunctions GetFPWAFsFromFPWAFFolderWithFile(FilePathWithArchiveFunction f,SusieCenterControl s){ throw new NotImplementedException(); }
		public static FilePathWithArchiveFunctions GetFWAFFsFromFWAFFWithFolderArchive(FilePathWithArchiveFunction f,SusieCenterControl s,bool b){ throw new NotImplementedException(); }
		public static FilePathWithArchiveFunctions GetFWAFFsFromFWAFFsWithFolderArchive(FilePathWithArchiveFunctions f,SusieCenterControl s,bool b){ throw new NotImplementedException(); }
		public static FilePathWithArchiveFunction GetFilePathWithArchiveFunctionFromPath(string path){ throw new NotImplementedException(); }
		public static FilePathWithArchiveFunction GetFilePathWithArchiveFunctionFromFilePath(string filePath){ throw new NotImplementedException(); }
		public static byte[] GetByteFromFilePathWithArchiveFunction(FilePathWithArchiveFunction f,SusieCenterControl s){ throw new NotImplementedException(); }
		public static void FileCopyFromfPWAF(string toDirectory,FilePathWithArchiveFunctions from,SusieCenterControl s,IntPtr hwnd){ throw new NotImplementedException(); }
	}
}
