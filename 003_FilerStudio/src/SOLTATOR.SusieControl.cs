using System;
using System.Collections;

namespace SOLTATOR.SusieControl{
	public class SusieCenterControl{
		public ArrayList AllImportExtension=new ArrayList();
		public ArrayList archiveExtensions=new ArrayList();
		public ArrayList susieImportExtensions=new ArrayList();
		/// <summary>The entries of an archive that a Susie archive plug-in reads (SusieArchive, SusieControlIndex, Position set); null when none reads it.</summary>
		public SOLTATOR.FPWAF.FilePathWithArchiveFunctions GetArchiveFilePathWithArchiveFunctions(string libraryPath){ throw new NotImplementedException(); }
		public void Init(string susieFolderPath){ throw new NotImplementedException(); }
		public int ImportIsSupportes(string path,byte[] data){ throw new NotImplementedException(); }
		public static int SOLTATORCenterControl_SetPictureFile(int index,byte[] data,uint length){ throw new NotImplementedException(); }
		public static void SOLTATORCenterControl_GetPictureFile(int index,byte[] buffer){ throw new NotImplementedException(); }
		public static uint SOLTATORCenterControl_SetFileData(int susieControlIndex,string libraryPath,uint position){ throw new NotImplementedException(); }
		public static void SOLTATORCenterControl_GetFileData(int index,byte[] buffer){ throw new NotImplementedException(); }
	}
}
