using System;

namespace util{
	public class ShellLink{
		public ShellLink(string path){ throw new NotImplementedException(); }
		public string ShortCutFile;
		public string Target;
	}
}
