using System;

namespace SOLTATOR.Compress{
	public class ThawClass{
		public string FilePath;
		public bool DirectoryMakeFlag;
		public IntPtr Handle;
		public void Thaw(){ throw new NotImplementedException(); }
	}
}
