// Stand-in for the Windows shortcut object (the shell's IShellLink / IPersistFile, through COM).
// There is no COM here: the .lnk file is read directly in the binary Shell Link format
// (header, optional LinkTargetIDList, LinkInfo with LocalBasePath and CommonPathSuffix).
using System;
using System.IO;
using System.Text;

namespace util{
	public class ShellLink{
		const int HasLinkTargetIDList=0x1;
		const int HasLinkInfo=0x2;
		const int VolumeIDAndLocalBasePath=0x1;

		string shortCutFile;
		string target;
		/// <summary>
		/// Reads the shortcut file; throws when it is missing, not a shortcut, or has no local target.
		/// </summary>
		public ShellLink(string path){
			byte[] data=File.ReadAllBytes(path);
			if(data.Length<76 || BitConverter.ToInt32(data,0)!=0x4C) throw new InvalidDataException("not a shortcut: "+path);
			int flags=BitConverter.ToInt32(data,20);
			int pos=76;
			if((flags&HasLinkTargetIDList)!=0) pos+=2+BitConverter.ToUInt16(data,pos);
			if((flags&HasLinkInfo)==0) throw new InvalidDataException("no link info: "+path);
			int headerSize=BitConverter.ToInt32(data,pos+4);
			if((BitConverter.ToInt32(data,pos+8)&VolumeIDAndLocalBasePath)==0) throw new InvalidDataException("no local path: "+path);
			if(headerSize>=0x24){
				target=ReadString(data,pos+BitConverter.ToInt32(data,pos+28),Encoding.Unicode)
					+ReadString(data,pos+BitConverter.ToInt32(data,pos+32),Encoding.Unicode);
			}else{
				target=ReadString(data,pos+BitConverter.ToInt32(data,pos+16),Encoding.Default)
					+ReadString(data,pos+BitConverter.ToInt32(data,pos+24),Encoding.Default);
			}
			shortCutFile=path;
		}
		/// <summary>The path of the .lnk file itself.</summary>
		public string ShortCutFile{ get{ return shortCutFile; } }
		/// <summary>The path the shortcut points to.</summary>
		public string Target{ get{ return target; } }

		// A null-terminated string: one zero byte, or two for UTF-16.
		static string ReadString(byte[] data,int offset,Encoding encoding){
			int width=encoding==Encoding.Unicode ? 2 : 1;
			int end=offset;
			while(end+width<=data.Length && (data[end]!=0 || (width==2 && data[end+1]!=0))) end+=width;
			return encoding.GetString(data,offset,end-offset);
		}
	}
}
