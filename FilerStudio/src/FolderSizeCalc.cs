/*
 * Folder sizes are computed depth-first: CalcFolderSize raises CalculateStart, hands each path in
 * FolderPaths to the recursive Calc, then raises CalculateEnd even when stopped early. Calc adds
 * the byte lengths and count of a folder's own files to its subfolders' totals and records a
 * result for every folder it finishes, keyed by full path. So after one run, GetItemFromPath can
 * answer for the listed folders and every folder beneath them. ThreadStop sets a flag that both
 * loops check.
 */
using System;
using System.Collections;
using System.IO;

namespace FilerStudio
{
    /// <summary>
    /// フォルダのサイズとファイル数をサブフォルダまで含めて数える。
    /// CalcFolderSize はスレッドで実行され、数えたフォルダごとの結果を GetItemFromPath で返す。
    /// </summary>
    public class FolderSizeCalc
    {
        /// <summary>
        /// fileSize is the sum of FileInfo.Length in bytes and fileNum the file count, both
        /// including every nested subfolder.
        /// </summary>
        public class FolderSizeItem
        {
            public long fileSize;
            public long fileNum;
        }

        /// <summary>
        /// 計算するフォルダのパス(string)。
        /// </summary>
        public ArrayList FolderPaths;

        public event EventHandler CalculateStart;
        public event EventHandler CalculateEnd;

        /// <summary>
        /// The synchronized wrapper lets GetItemFromPath read while the calculating thread writes.
        /// Entries are only overwritten, never removed, so results of an earlier run stay until
        /// that folder is counted again.
        /// </summary>
        private Hashtable folderSizeItems = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// volatile so the calculating thread sees the write made by ThreadStop from another
        /// thread.
        /// </summary>
        private volatile bool stopFlag = false;

        /// <summary>
        /// 最後に計算した結果。計算していないパスは null。
        /// </summary>
        public FolderSizeItem GetItemFromPath(string path)
        {
            return folderSizeItems[path] as FolderSizeItem;
        }

        public void CalcFolderSize()
        {
            // Reset first, or a stop from a previous run would end this one at once.
            stopFlag = false;
            if (CalculateStart != null) CalculateStart(this, EventArgs.Empty);
            foreach (string path in FolderPaths)
            {
                if (stopFlag) break;
                FolderSizeItem item = Calc(new DirectoryInfo(path));
                // A top-level folder is stored under the string as given in FolderPaths, besides
                // the FullName key Calc already wrote. A null result means a stop, so nothing
                // partial is recorded for it.
                if (item != null) folderSizeItems[path] = item;
            }
            if (CalculateEnd != null) CalculateEnd(this, EventArgs.Empty);
        }

        /// <summary>
        /// 一つのフォルダを数えて、そのサブフォルダの結果も残す。止められたら null。
        /// </summary>
        private FolderSizeItem Calc(DirectoryInfo directoryInfo)
        {
            FolderSizeItem item = new FolderSizeItem();
            try
            {
                foreach (FileInfo fileInfo in directoryInfo.GetFiles())
                {
                    item.fileSize += fileInfo.Length;
                    item.fileNum++;
                }
                foreach (DirectoryInfo subDirectoryInfo in directoryInfo.GetDirectories())
                {
                    // null is passed upward, so no folder above an interrupted one gets an entry.
                    if (stopFlag) return null;
                    FolderSizeItem subItem = Calc(subDirectoryInfo);
                    if (subItem == null) return null;
                    item.fileSize += subItem.fileSize;
                    item.fileNum += subItem.fileNum;
                }
            }
            catch (UnauthorizedAccessException)
            {
                // 読めないフォルダは読めた分だけ数える
            }
            catch (IOException)
            {
            }
            // This is also reached after a caught exception. For example, if three files were read
            // and then GetDirectories threw, the folder is stored with those three files only.
            folderSizeItems[directoryInfo.FullName] = item;
            return item;
        }

        public void ThreadStop()
        {
            stopFlag = true;
        }
    }
}
