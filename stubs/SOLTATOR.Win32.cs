// Stand-in for the Windows shell and user32 API (shell32.dll, user32.dll) that SOLTATOR.Win32 wraps.
// These machines have neither: SHFileOperation copies, moves and deletes on this file system itself;
// like the shell, it asks before deleting for a window (hWnd) that calls it;
// SendMessage has no window to reach and answers 0; icon lookups give index 0.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SOLTATOR.Win32
{
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
	}

	public struct SHFILEOPSTRUCT
	{
		public IntPtr hWnd;
		public int wfunc;
		public IntPtr pfrom;
		public IntPtr pto;
	}

	public struct LVITEM
	{
		public ListViewItemFlags mask;
		public int iImage;
	}

	public struct TVITEM
	{
		public int mask;
		public int iImage;
		public int iSelectedImage;
	}

	[Flags]
	public enum ShellFileInfoFlags
	{
		SHGFI_SMALLICON = 0x1,
		SHGFI_PIDL = 0x8,
		SHGFI_SYSICONINDEX = 0x4000,
	}

	[Flags]
	public enum ItemMask
	{
		TVIF_IMAGE = 0x2,
		TVIF_SELECTEDIMAGE = 0x20,
	}

	public enum ListViewItemFlags
	{
		LVIF_IMAGE = 0x2,
	}

	public enum ListViewMessages
	{
		LVM_SETITEM = 0x1000 + 6,
	}

	public enum SHFileOperationFlag
	{
		FO_MOVE = 1,
		FO_COPY = 2,
		FO_DELETE = 3,
	}

	public enum ShellSpecialFolder
	{
		CSIDL_DESKTOP = 0,
	}

	public interface IUnknown
	{
		int Release();
	}

	public interface IMalloc : IUnknown
	{
		void Free(IntPtr pv);
	}

	public static class WindowsAPI
	{
		public static IntPtr SHGetFileInfo(string path, uint attributes, ref SHFILEINFO info, int size, ShellFileInfoFlags flags)
		{
			info.iIcon = 0;
			return IntPtr.Zero;
		}

		public static IntPtr SHGetFileInfo(IntPtr pidl, uint attributes, ref SHFILEINFO info, int size, ShellFileInfoFlags flags)
		{
			info.iIcon = 0;
			return IntPtr.Zero;
		}

		// No shell namespace here: the item ID list stays empty (FreeCoTaskMem of zero is allowed).
		public static int SHGetSpecialFolderLocation(IntPtr hwnd, ShellSpecialFolder folder, ref IntPtr pidl)
		{
			pidl = IntPtr.Zero;
			return 0;
		}

		// No COM allocator here: the caller's null manager makes its own try block end quietly.
		public static int SHGetMalloc(ref IMalloc malloc)
		{
			return 1;
		}

		public static int SendMessage(IntPtr hWnd, ListViewMessages msg, int wParam, ref LVITEM item)
		{
			return 0;
		}

		public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
		{
			return 0;
		}

		/// <summary>
		/// Copies, moves or deletes every path of the double-null-terminated list pfrom; copy and
		/// move go into the folder pto. Returns 0, or 1 when any path failed.
		/// </summary>
		public static int SHFileOperation(ref SHFILEOPSTRUCT op)
		{
			string to = op.pto == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(op.pto);
			List<string> list = ReadList(op.pfrom);
			if ((SHFileOperationFlag)op.wfunc == SHFileOperationFlag.FO_DELETE && op.hWnd != IntPtr.Zero
				&& MessageBox.Show(Control.FromHandle(op.hWnd), list.Count + " 個の項目を削除しますか？", "削除の確認",
					MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
			{
				return 1;
			}
			int result = 0;
			foreach (string from in list)
			{
				try
				{
					string target = to == null ? null : Path.Combine(to, Path.GetFileName(from.TrimEnd('/', '\\')));
					switch ((SHFileOperationFlag)op.wfunc)
					{
						case SHFileOperationFlag.FO_DELETE:
							if (Directory.Exists(from)) Directory.Delete(from, true); else File.Delete(from);
							break;
						case SHFileOperationFlag.FO_MOVE:
							if (Directory.Exists(from)) Directory.Move(from, target); else File.Move(from, target);
							break;
						case SHFileOperationFlag.FO_COPY:
							// Like the shell, a copy into its own folder gets a new name (a - コピー.txt, a - コピー (2).txt) and leaves the original as it was.
							if (Path.GetFullPath(target) == Path.GetFullPath(from.TrimEnd('/', '\\')))
							{
								string ext = Directory.Exists(from) ? "" : Path.GetExtension(target), stem = target.Substring(0, target.Length - ext.Length) + " - コピー";
								target = stem + ext;
								for (int n = 2; File.Exists(target) || Directory.Exists(target); n++) target = stem + " (" + n + ")" + ext;
							}
							Copy(from, target);
							break;
					}
				}
				catch (Exception)
				{
					result = 1;
				}
			}
			return result;
		}

		static void Copy(string from, string to)
		{
			if (!Directory.Exists(from))
			{
				File.Copy(from, to, true);
				return;
			}
			Directory.CreateDirectory(to);
			foreach (string i in Directory.GetFileSystemEntries(from))
			{
				Copy(i, Path.Combine(to, Path.GetFileName(i)));
			}
		}

		static List<string> ReadList(IntPtr p)
		{
			List<string> list = new List<string>();
			if (p == IntPtr.Zero) return list;
			for (int offset = 0; ; )
			{
				List<byte> bytes = new List<byte>();
				byte b;
				while ((b = Marshal.ReadByte(p, offset++)) != 0) bytes.Add(b);
				if (bytes.Count == 0) return list;
				list.Add(System.Text.Encoding.UTF8.GetString(bytes.ToArray())); // Mono's Marshal.StringToCoTaskMemAnsi writes UTF-8
			}
		}
	}
}
