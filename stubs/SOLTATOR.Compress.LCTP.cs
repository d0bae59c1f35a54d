// Stand-in for the Windows archiver libraries that take command lines (zip/unzip, unlha, 7-zip):
// zip through System.IO.Compression, 7z through Debian's 7z, lzh made by Debian's jlha and read by 7z.
// Names inside zip and lzh archives are Shift_JIS, as the Windows libraries write them.
// The self-extracting steps ("--sfx", "s -gw") need a Windows program stub and answer non-zero.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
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
		static Encoding sjis=Encoding.GetEncoding(932);

		/// <summary>The entries of a zip, lzh or 7z archive; null when it can't be read.</summary>
		public static ArchiveEntry[] GetEntries(string archivePath){
			string ext=Path.GetExtension(archivePath).ToLower();
			try{
				if(ext==".zip"){
					using(ZipArchive za=OpenZip(archivePath)){
						ArrayList list=new ArrayList();
						foreach(ZipArchiveEntry ze in za.Entries){
							ArchiveEntry ae=new ArchiveEntry();
							ae.Name=ze.FullName.Replace('\\','/');
							ae.Size=ze.Length;
							ae.WriteTime=ze.LastWriteTime.DateTime;
							list.Add(ae);
						}
						return (ArchiveEntry[])list.ToArray(typeof(ArchiveEntry));
					}
				}
				if(ext==".lzh"||ext==".7z"){ return SevenZipList(LocalPath(archivePath)); }
			}catch(Exception){}
			return null;
		}

		public class ZIP{
			/// <summary>"-r -S -&lt;0..9&gt; "&lt;dest&gt;" "@&lt;list&gt;"" makes &lt;dest&gt;.zip; "--sfx" is not served.</summary>
			public static int Zip(IntPtr hwnd,string cmdLine,StringBuilder output,int size){
				string[] words=SplitCommand(cmdLine);
				string dest=null;
				ArrayList names=new ArrayList();
				CompressionLevel level=CompressionLevel.Optimal;
				foreach(string w in words){
					if(w=="--sfx"){ return 1; }
					if(w.Length==2&&w[0]=='-'&&Char.IsDigit(w[1])){
						level=w[1]=='0'?CompressionLevel.NoCompression:(w[1]<='5'?CompressionLevel.Fastest:CompressionLevel.Optimal);
					}else if(w.StartsWith("@")){
						// The list holds names converted for the zip library's wildcards ("[" -> "[[]").
						foreach(string s in ReadList(w.Substring(1))){ names.Add(s.Replace("[[]","[")); }
					}else if(!w.StartsWith("-")){
						if(dest==null){ dest=w; }else{ names.Add(w); }
					}
				}
				if(dest==null||names.Count==0){ return 1; }
				string zipPath=AddExtension(LocalPath(dest),".zip");
				try{
					using(FileStream fs=new FileStream(zipPath,FileMode.OpenOrCreate))
					using(ZipArchive za=new ZipArchive(fs,ZipArchiveMode.Update,false,sjis)){
						foreach(string name in CollectFiles(names)){
							ZipArchiveEntry old=za.GetEntry(name);
							if(old!=null){ old.Delete(); }
							if(name.EndsWith("/")){
								za.CreateEntry(name).LastWriteTime=Directory.GetLastWriteTime(name);
							}else{
								za.CreateEntryFromFile(name,name,level);
							}
						}
					}
				}catch(Exception){ return 1; }
				return 0;
			}
			/// <summary>"--i "&lt;arc&gt;" "&lt;entry&gt;"" copies the entry's bytes into buffer.</summary>
			public static int UnZipExtractMem(IntPtr hwnd,string cmdLine,byte[] buffer,uint size,ref int time,IntPtr crc,ref uint writeSize){
				string[] args=NonSwitchWords(cmdLine);
				if(args.Length<2){ return 1; }
				try{
					using(ZipArchive za=OpenZip(args[0])){
						ZipArchiveEntry ze=za.GetEntry(args[1].Replace("[[]","["));
						if(ze==null){ return 1; }
						using(Stream s=ze.Open()){ writeSize=(uint)ReadFully(s,buffer,(int)Math.Min(size,(uint)buffer.Length)); }
						time=(int)(ze.LastWriteTime.ToUniversalTime()-new DateTimeOffset(1970,1,1,0,0,0,TimeSpan.Zero)).TotalSeconds;
					}
				}catch(Exception){ return 1; }
				return 0;
			}
			/// <summary>"-o "&lt;arc&gt;" -d "&lt;folder&gt;"" extracts every entry into the folder, overwriting.</summary>
			public static int UnZip(IntPtr hwnd,string cmdLine,StringBuilder output,int size){
				string[] words=SplitCommand(cmdLine);
				string arc=null,folder=null;
				for(int i=0;i<words.Length;i++){
					if(words[i]=="-d"&&i+1<words.Length){ folder=LocalPath(words[++i]); }
					else if(!words[i].StartsWith("-")&&arc==null){ arc=words[i]; }
				}
				if(arc==null||folder==null){ return 1; }
				try{
					using(ZipArchive za=OpenZip(arc)){
						foreach(ZipArchiveEntry ze in za.Entries){
							string target=Path.Combine(folder,LocalPath(ze.FullName));
							if(ze.FullName.EndsWith("/")||ze.FullName.EndsWith("\\")){ Directory.CreateDirectory(target); continue; }
							Directory.CreateDirectory(Path.GetDirectoryName(target));
							ze.ExtractToFile(target,true);
						}
					}
				}catch(Exception){ return 1; }
				return 0;
			}
		}

		public class LHA{
			/// <summary>"a -d1 "&lt;dest&gt;" "@&lt;list&gt;"" makes &lt;dest&gt;.lzh; "x "&lt;arc&gt;" "&lt;folder&gt;"" extracts; "s -gw" is not served.</summary>
			public static int Unlha(IntPtr hwnd,string cmdLine,StringBuilder output,int size){
				string[] args=NonSwitchWords(cmdLine);
				if(args.Length<2){ return 1; }
				if(args[0]=="x"){ return ExtractAll(args[1],args.Length>2?args[2]:Path.GetDirectoryName(LocalPath(args[1]))); }
				if(args[0]!="a"){ return 1; }
				ArrayList a=new ArrayList();
				a.Add("a");
				a.Add(AddExtension(LocalPath(args[1]),".lzh"));
				for(int i=2;i<args.Length;i++){
					if(args[i].StartsWith("@")){ a.AddRange(ReadList(args[i].Substring(1))); }else{ a.Add(LocalPath(args[i])); }
				}
				if(a.Count==2){ return 1; }
				return Run("jlha",(string[])a.ToArray(typeof(string)),null);
			}
			/// <summary>"-n  -jsb "&lt;arc&gt;" "&lt;entry&gt;"" copies the entry's bytes into buffer.</summary>
			public static int UnlhaExtractMem(IntPtr hwnd,string cmdLine,byte[] buffer,uint size,IntPtr time,IntPtr attr,IntPtr writeSize){
				return ExtractMem(cmdLine,buffer,size);
			}
		}

		public class Zip7{
			/// <summary>"a -r -t7z "&lt;dest&gt;" "@&lt;list&gt;" -m0=&lt;method&gt;" makes &lt;dest&gt;.7z; "x -y "&lt;arc&gt;" -o"&lt;folder&gt;"" extracts.</summary>
			public static int SevenZip(IntPtr hwnd,string cmdLine,StringBuilder output,int size){
				string[] words=SplitCommand(cmdLine);
				if(words.Length<2){ return 1; }
				if(words[0]=="x"){
					string arc=null,folder=null;
					foreach(string w in words){
						if(w.StartsWith("-o")){ folder=LocalPath(w.Substring(2)); }
						else if(w!="x"&&!w.StartsWith("-")&&arc==null){ arc=w; }
					}
					if(arc==null){ return 1; }
					return ExtractAll(arc,folder!=null?folder:Path.GetDirectoryName(LocalPath(arc)));
				}
				if(words[0]!="a"){ return 1; }
				ArrayList sw=new ArrayList(),names=new ArrayList();
				string dest=null;
				for(int i=1;i<words.Length;i++){
					string w=words[i];
					// "-r" is left out: with 7z it would also add same-named files found in subfolders;
					// listed folders are recursed anyway.
					if(w=="-r"){ continue; }
					if(w.StartsWith("-")){ sw.Add(w); }
					else if(w.StartsWith("@")){ names.AddRange(ReadList(w.Substring(1))); }
					else if(dest==null){ dest=w; }
					else{ names.Add(LocalPath(w)); }
				}
				if(dest==null||names.Count==0){ return 1; }
				ArrayList a=new ArrayList();
				a.Add("a");
				a.AddRange(sw);
				a.Add(AddExtension(LocalPath(dest),".7z"));
				a.Add("--");
				a.AddRange(names);
				return Run("7z",(string[])a.ToArray(typeof(string)),null);
			}
			/// <summary>"x -so "&lt;arc&gt;" "&lt;entry&gt;"" copies the entry's bytes into buffer.</summary>
			public static int SevenZipExtractMem(IntPtr hwnd,string cmdLine,byte[] buffer,uint size,IntPtr time,IntPtr attr,IntPtr writeSize){
				return ExtractMem(cmdLine,buffer,size);
			}
		}

		// Copies the entry named by the last two words (archive, entry) of an lzh or 7z command line.
		static int ExtractMem(string cmdLine,byte[] buffer,uint size){
			string[] args=NonSwitchWords(cmdLine);
			if(args.Length<2){ return 1; }
			string arc=args[args.Length-2],entry=args[args.Length-1].Replace('\\','/');
			bool found=false;
			int r=SevenZipEach(arc,delegate(ArchiveEntry e,Stream s){
				if(found||e.Name!=entry){ return false; }
				found=true;
				int n=ReadFully(s,buffer,(int)Math.Min(Math.Min(size,(uint)buffer.Length),e.Size));
				CopyBytes(s,Stream.Null,e.Size-n);
				return true;
			});
			return found?0:(r!=0?r:1);
		}

		// Extracts every entry of an lzh or 7z archive into the folder, overwriting.
		static int ExtractAll(string arc,string folder){
			folder=LocalPath(folder);
			return SevenZipEach(arc,delegate(ArchiveEntry e,Stream s){
				string target=Path.Combine(folder,e.Name.Replace('/',Path.DirectorySeparatorChar));
				if(s==null){ Directory.CreateDirectory(target); return false; }
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				using(FileStream fs=new FileStream(target,FileMode.Create)){ CopyBytes(s,fs,e.Size); }
				File.SetLastWriteTime(target,e.WriteTime);
				return true;
			});
		}

		// Called for each entry in archive order: s is null for a folder; returns true when it read the entry's bytes.
		delegate bool EntryHandler(ArchiveEntry e,Stream s);

		// "7z x -so" writes every file of the archive to its output one after another, in the order of
		// "7z l": each entry's bytes are cut out of that stream by the listed sizes. (lzh names are raw
		// Shift_JIS bytes that can't be passed to 7z as an argument.)
		static int SevenZipEach(string arc,EntryHandler handler){
			arc=LocalPath(arc);
			ArchiveEntry[] entries=SevenZipList(arc);
			if(entries==null){ return 2; }
			Process p=Start("7z",new string[]{ "x","-so","--",arc });
			Stream output=p.StandardOutput.BaseStream;
			try{
				foreach(ArchiveEntry e in entries){
					if(e.Name.EndsWith("/")){ handler(e,null); continue; }
					if(!handler(e,output)){ CopyBytes(output,Stream.Null,e.Size); }
				}
			}finally{
				output.CopyTo(Stream.Null);
				p.WaitForExit();
			}
			return p.ExitCode;
		}

		// Reads "7z l -slt"; lzh names come out as the archive's raw Shift_JIS bytes, 7z names as UTF-8.
		static ArchiveEntry[] SevenZipList(string arc){
			MemoryStream ms=new MemoryStream();
			if(Run("7z",new string[]{ "l","-slt","--",arc },ms)!=0){ return null; }
			Encoding enc=Path.GetExtension(arc).ToLower()==".lzh"?sjis:Encoding.UTF8;
			string text=enc.GetString(ms.ToArray()).Replace("\r","");
			int start=text.IndexOf("\n----------\n");
			if(start<0){ return null; }
			ArrayList list=new ArrayList();
			foreach(string block in text.Substring(start+12).Split(new string[]{ "\n\n" },StringSplitOptions.RemoveEmptyEntries)){
				ArchiveEntry ae=new ArchiveEntry();
				bool folder=false;
				foreach(string line in block.Split('\n')){
					int i=line.IndexOf(" = ");
					if(i<0){ continue; }
					string key=line.Substring(0,i),value=line.Substring(i+3);
					if(key=="Path"){ ae.Name=value.Replace('\\','/'); }
					else if(key=="Size"&&value!=""){ ae.Size=long.Parse(value); }
					else if(key=="Modified"&&value!=""){ ae.WriteTime=DateTime.Parse(value.Length>19?value.Substring(0,19):value); }
					else if(key=="Folder"&&value=="+"){ folder=true; }
					else if(key=="Attributes"&&value.StartsWith("D")){ folder=true; }
				}
				if(ae.Name==null){ continue; }
				if(folder&&!ae.Name.EndsWith("/")){ ae.Name+="/"; }
				list.Add(ae);
			}
			return (ArchiveEntry[])list.ToArray(typeof(ArchiveEntry));
		}

		static ZipArchive OpenZip(string path){
			return new ZipArchive(new FileStream(LocalPath(path),FileMode.Open,FileAccess.Read),ZipArchiveMode.Read,false,sjis);
		}

		// The callers write Windows paths ("\\"); here they become local ones.
		static string LocalPath(string path){
			return Path.DirectorySeparatorChar=='/'?path.Replace('\\','/'):path;
		}

		static string AddExtension(string path,string ext){
			return path.ToLower().EndsWith(ext)?path:path+ext;
		}

		// Splits a command line into words: double quotes group and are dropped.
		static string[] SplitCommand(string cmdLine){
			ArrayList words=new ArrayList();
			StringBuilder sb=new StringBuilder();
			bool quoted=false,inWord=false;
			foreach(char c in cmdLine){
				if(c=='"'){ quoted=!quoted; inWord=true; continue; }
				if(!quoted&&Char.IsWhiteSpace(c)){
					if(inWord){ words.Add(sb.ToString()); sb.Length=0; inWord=false; }
					continue;
				}
				sb.Append(c);
				inWord=true;
			}
			if(inWord){ words.Add(sb.ToString()); }
			return (string[])words.ToArray(typeof(string));
		}

		static string[] NonSwitchWords(string cmdLine){
			ArrayList a=new ArrayList();
			foreach(string w in SplitCommand(cmdLine)){ if(!w.StartsWith("-")){ a.Add(w); } }
			return (string[])a.ToArray(typeof(string));
		}

		// The list file: Shift_JIS, one quoted path a line, relative to the current directory.
		static string[] ReadList(string listPath){
			ArrayList a=new ArrayList();
			foreach(string line in File.ReadAllLines(LocalPath(listPath),sjis)){
				string s=line.Trim().Trim('"');
				if(s!=""){ a.Add(LocalPath(s)); }
			}
			return (string[])a.ToArray(typeof(string));
		}

		// The listed files and folders with every file and folder below the folders, as '/'-separated
		// relative names; folder names end with '/'.
		static ArrayList CollectFiles(ICollection paths){
			ArrayList a=new ArrayList();
			foreach(string path in paths){
				string name=path.Replace('\\','/').TrimEnd('/');
				if(Directory.Exists(name)){
					a.Add(name+"/");
					ArrayList sub=new ArrayList();
					foreach(string s in Directory.GetFileSystemEntries(name)){ sub.Add(name+"/"+Path.GetFileName(s)); }
					a.AddRange(CollectFiles(sub));
				}else{
					a.Add(name);
				}
			}
			return a;
		}

		static int ReadFully(Stream s,byte[] buffer,int count){
			int n=0,r;
			while(n<count&&(r=s.Read(buffer,n,count-n))>0){ n+=r; }
			return n;
		}

		static void CopyBytes(Stream from,Stream to,long count){
			byte[] b=new byte[81920];
			int r;
			while(count>0&&(r=from.Read(b,0,(int)Math.Min(b.Length,count)))>0){ to.Write(b,0,r); count-=r; }
		}

		static Process Start(string program,string[] args){
			StringBuilder sb=new StringBuilder();
			foreach(string a in args){
				// Mono splits the argument string by shell rules: inside double quotes \ " $ ` are escaped.
				sb.Append(" \"");
				foreach(char c in a){
					if(c=='\\'||c=='"'||c=='$'||c=='`'){ sb.Append('\\'); }
					sb.Append(c);
				}
				sb.Append('"');
			}
			ProcessStartInfo psi=new ProcessStartInfo(program,sb.ToString().Trim());
			psi.UseShellExecute=false;
			psi.RedirectStandardInput=true;
			psi.RedirectStandardOutput=true;
			psi.RedirectStandardError=true;
			psi.WorkingDirectory=Directory.GetCurrentDirectory();
			psi.EnvironmentVariables["LC_ALL"]="C.UTF-8";
			// jlha writes lzh names in Shift_JIS only when told so.
			psi.EnvironmentVariables["JAVA_TOOL_OPTIONS"]="-Dlha.encoding=MS932";
			Process p=Process.Start(psi);
			p.StandardInput.Close();
			p.BeginErrorReadLine();
			return p;
		}

		// Runs the program to its end; its output goes to output (or is dropped).
		static int Run(string program,string[] args,Stream output){
			try{
				Process p=Start(program,args);
				p.StandardOutput.BaseStream.CopyTo(output!=null?output:Stream.Null);
				p.WaitForExit();
				return p.ExitCode;
			}catch(Exception){ return 1; }
		}
	}
}
