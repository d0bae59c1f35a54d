/*
 * Loads images from plain files or from entries in ZIP, LZH or plug-in-read archives, caches their
 * bytes and scaled previews, and builds batches of previews on the thread pool. A preview request
 * runs GetImagePreviewSetNotExistMakeImagePreview, then GetImageSet2NotExistMakeImageSet (optional
 * plug-in conversion), then GetImageSetNotExistMake (raw read, cached with size-based eviction).
 * Both caches are FIFO queues searched linearly by library path and entry path. They wrap static
 * queues, so every instance sees the same cached entries. Batches from SetImagesFromMultThreads
 * run one at a time, each fanning out to at most its ThreadMaxNum pool workers, and EndThread
 * reports each finished batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;

namespace FilerStudio
{
  /// <summary>
  /// ImageControl の概要の説明です。
  /// </summary>
  public class ImageControl
  {
    /// <summary>
    /// Cloneable loader settings that are read on pool threads. Three of the fields are volatile,
    /// so a worker always reads the most recently written value.
    /// </summary>
    [Serializable]
    public class ImageControlSetting
      : ICloneable
    {
      /// <summary>
      /// Measured in megabytes: the default 10 gives a limit of 10 * 1024 * 1024 = 10485760 bytes
      /// in GetImageSetNotExistMake.
      /// </summary>
      public static int defaultMaxImageBufferSize = 10;
      int _ThumbnailThreadNum = 2;
      [System.ComponentModel.Description("サムネイル表示のスレッド数")]
      public int ThumbnailThreadNum
      {
        get { return _ThumbnailThreadNum; }
        set {
          // An out-of-range value is ignored without an error: setting 0 or 17 keeps the previous
          // value, while 1 to 16 are stored.
          if ((value < 1) || (16 < value)) return;
          _ThumbnailThreadNum = value; 
        }
      }

      /// <summary>
      /// When true, GetImageSetNotExistMake opens plain files one at a time under fileReadsOneLock.
      /// The lock covers only opening the stream, not reading it.
      /// </summary>
      volatile bool _FileReadsOneFlag = true;
      [System.ComponentModel.Description("Trueだとファイルを一つずつ読むFalseだと同時に読みます")]
      [System.ComponentModel.DefaultValue("true")]
      public bool FileReadsOneFlag
      {
        get { return _FileReadsOneFlag; }
        set { _FileReadsOneFlag = value; }
      }
      volatile int maxImageBufferSize = defaultMaxImageBufferSize;
      [System.ComponentModel.Description("イメージを保存するバッファのサイズ(単位MByte)")]
      public int MaxImageBufferSize
      {
        get { return maxImageBufferSize; }
        set { maxImageBufferSize = value; }
      }

      /// <summary>
      /// Entry limit for the preview cache. It is enforced only when a batch finishes, in
      /// GetImageThreadPool.
      /// </summary>
      public static int defaultMaxImagePreviewBufferNumber = 50;
      volatile int maxImagePreviewBufferNumber = defaultMaxImagePreviewBufferNumber;
      [System.ComponentModel.Description("サムネイル表示する画像のキャッシュの個数")]
      public int MaxImagePreviewBufferNumber
      {
        get { return maxImagePreviewBufferNumber; }
        set { maxImagePreviewBufferNumber = value; }
      }

      #region ICloneable メンバ

      /// <summary>
      /// The thread count is copied through the field and the rest through their setters, none of
      /// which check values.
      /// </summary>
      public object Clone()
      {

        ImageControlSetting imageControlSetting = new ImageControlSetting();
        imageControlSetting._ThumbnailThreadNum = this._ThumbnailThreadNum;
        imageControlSetting.MaxImageBufferSize = MaxImageBufferSize;
        imageControlSetting.MaxImagePreviewBufferNumber = MaxImagePreviewBufferNumber;
        imageControlSetting.FileReadsOneFlag = FileReadsOneFlag;
        return imageControlSetting;
      }

      #endregion
    }

    public class FilePathWithArchiveFunctionSort
        : IComparer
    {
      #region IComparer メンバ

      /// <summary>
      /// Orders by Path with string.CompareTo, which is culture-sensitive. LibraryPath is ignored,
      /// so equal entry paths from different archives compare as 0. Objects of any other type throw
      /// InvalidCastException.
      /// </summary>
      public int Compare(object x, object y)
      {
        SOLTATOR.FPWAF.FilePathWithArchiveFunction x1 = (SOLTATOR.FPWAF.FilePathWithArchiveFunction)x;
        SOLTATOR.FPWAF.FilePathWithArchiveFunction y1 = (SOLTATOR.FPWAF.FilePathWithArchiveFunction)y;
        return x1.Path.CompareTo(y1.Path);
      }

      #endregion
    }
    /// <summary>
    /// These are matched against extensions lower-cased after Path.GetExtension, so each entry must
    /// be lower case and start with a dot.
    /// </summary>
    public static string[] ImageExtension = { 
                                              ".jpg",
                                              ".jpeg",
                                              ".gif",
                                              ".png",
                                              ".bmp",
                                              ".tiff",
                                              ".ico"
                                            };
    public static string[] LibraryExtension = { 
                                              ".zip",
                                              ".lzh"
                                            };
    public ImageControl()
    {
    }
    #region オブジェクトの取得
    /// <summary>
    /// Returns the raw bytes as ImageOriginalByte and displayable bytes as ImageByte. An extension
    /// on the plug-in import list is checked first, so a type on both lists goes through the
    /// plug-in. Returns null if the raw load fails, no plug-in accepts the data, conversion reports
    /// -1, or the extension is on neither list. SusieCenterControl must be set before calling.
    /// </summary>
    public ImageSet2 GetImageSet2NotExistMakeImageSet(SOLTATOR.FPWAF.FilePathWithArchiveFunction imagePath)
    {
      ImageSet imageSet;
      ImageSet2 imageSet2;
      string extension;

      imageSet = GetImageSetNotExistMake(imagePath);
      if (imageSet == null)
      {
        return null;
      }

      imageSet2 = new ImageSet2(imageSet);
      extension = Path.GetExtension(imagePath.Path).ToLower();
      // One static lock covers every plug-in call because SetPictureFile and GetPictureFile pass
      // the result between two separate calls through shared state addressed by pluginIndex.
      lock (susieLock)
      {
        if (SOLTATOR.CommonClass.StaticFunctions.CheckExtension(extension, susieCenterControl.susieImportExtensions))
        {
          int pluginIndex;
          int pictureSize;
          // Yields the index of a plug-in that accepts this data, or -1 if none does.
          pluginIndex = susieCenterControl.ImportIsSupportes(imagePath.Path, imageSet.ImageByte);
          if (pluginIndex == -1)
          {
            return null;
          }
          // The returned size allocates the buffer that GetPictureFile then fills from the same
          // plug-in index.
          pictureSize = SOLTATOR.SusieControl.SusieCenterControl.SOLTATORCenterControl_SetPictureFile(pluginIndex, imageSet2.ImageOriginalByte, (uint)imageSet2.ImageOriginalByte.Length);
          if (pictureSize == -1)
          {
            return null;
          }
          imageSet2.ImageByte = new byte[pictureSize];
          SOLTATOR.SusieControl.SusieCenterControl.SOLTATORCenterControl_GetPictureFile(pluginIndex, imageSet2.ImageByte);
          return imageSet2;
        }

        if (SOLTATOR.CommonClass.StaticFunctions.CheckExtension(extension, ImageExtension))
        {
          // Here ImageByte and ImageOriginalByte refer to one shared array.
          imageSet2.ImageByte = imageSet.ImageByte;
          return imageSet2;
        }
      }

      //サポート外
      return null;
    }

    /// <summary>
    /// Returns the cached ImageSet for this path, or loads, caches and returns it. A null
    /// LibraryPath means a plain file on disk. Otherwise the source is a plug-in archive
    /// (SusieArchive), a ".zip" or a ".lzh", chosen in that order. After each load, the oldest
    /// entries are evicted until the total fits the byte limit.
    /// </summary>
    public ImageSet GetImageSetNotExistMake(SOLTATOR.FPWAF.FilePathWithArchiveFunction imagePath)
    {
      ImageSet ims;
      string extensionLibrary = string.Empty;
      ims = GetImageSet(imagePath);
      if (ims != null) return ims;
      if (imagePath.LibraryPath != null)
        extensionLibrary = Path.GetExtension(imagePath.LibraryPath).ToLower();
      if (imagePath.LibraryPath == null)
      {
        ims = new ImageSet();
        ims.FilePathWithArchiveFunction = imagePath;
        FileInfo fileInfo = new FileInfo(ims.FilePathWithArchiveFunction.Path);
        // A missing file returns null and nothing is cached.
        if (!fileInfo.Exists)
        {
          return null;
        }
        Stream stream;
        if (imageControlSetting.FileReadsOneFlag)
        {
          lock (fileReadsOneLock)
          {
            try
            {
              stream = fileInfo.Open(FileMode.Open, FileAccess.Read);
            }
            catch
            {
              return null;
            }
          }
        }
        else
        {
          try
          {
            stream = fileInfo.Open(FileMode.Open, FileAccess.Read);
          }
          catch
          {
            return null;
          }
        }

        // If reading throws, the stream is closed and the exception rethrown, so the entry is not
        // cached.
        try
        {
          ims.ImageByte = new byte[stream.Length];
          stream.Read(ims.ImageByte, 0, (int)stream.Length);
        }
        catch
        {
          stream.Close();
          throw;
        }
        lock (lockImageSets)
        {
          ImageSets.Enqueue(ims);
          // totalBufferSize sums the byte lengths of every cached ImageSet, and it is updated
          // under lockImageSets.
          totalBufferSize += stream.Length;
        }
        stream.Close();
      }
      else if (imagePath.SusieArchive)
      {
        // Archive extraction runs while lockImageSets is held, so GetImageSet calls wait until it
        // ends.
        lock (lockImageSets)
        {
          ims = GetImageSetFromSusieArchive(imagePath);
          ImageSets.Enqueue(ims);
          totalBufferSize += ims.ImageByte.Length;
        }
      }
      else if (extensionLibrary == ".zip")
      {
        lock (lockImageSets)
        {
          ims = GetImageSetFromZip(imagePath);
          ImageSets.Enqueue(ims);
          totalBufferSize += ims.ImageByte.Length;
        }
      }
      else if (extensionLibrary == ".lzh")
      {
        lock (lockImageSets)
        {
          ims = GetImageSetFromLha(imagePath);
          ImageSets.Enqueue(ims);
          totalBufferSize += ims.ImageByte.Length;
        }
      }
      else
      {
        // An archive that is neither a plug-in archive nor .zip/.lzh yields null.
        return null;
      }
      lock (lockImageSets)
      {
        // With the default 10 MB, three cached 4 MB images (12582912 bytes) exceed 10485760 bytes.
        // The oldest is then dequeued, leaving 8388608 bytes.
        while (((totalBufferSize) > (imageControlSetting.MaxImageBufferSize * 1024 * 1024)))
        {
          // At least the newest entry is kept, even when it alone is over the limit.
          if (ImageSets.Count <= 1)
          {
            break;
          }
          ImageSet ims2 = (ImageSet)ImageSets.Dequeue();
          totalBufferSize -= ims2.ImageByte.Length;
        }
      }

      return ims;
    }

    /// <summary>
    /// SetFileData returns the size of the entry at Position in the archive. GetFileData then
    /// copies the entry into a buffer of that size, so the two calls run in this order.
    /// </summary>
    private ImageSet GetImageSetFromSusieArchive(SOLTATOR.FPWAF.FilePathWithArchiveFunction imagePath)
    {
      ImageSet imageSet = new ImageSet();
      uint position = imagePath.Position;
      string libraryPath = imagePath.LibraryPath;
      int susieControlIndex = imagePath.SusieControlIndex;
      imageSet.FilePathWithArchiveFunction = imagePath;
      uint fileSize = SOLTATOR.SusieControl.SusieCenterControl.SOLTATORCenterControl_SetFileData(susieControlIndex, libraryPath, position);
      imageSet.ImageByte = new byte[fileSize];
      SOLTATOR.SusieControl.SusieCenterControl.SOLTATORCenterControl_GetFileData(susieControlIndex, imageSet.ImageByte);
      return imageSet;
    }

    private ImageSet GetImageSetFromLha(SOLTATOR.FPWAF.FilePathWithArchiveFunction imagePath)
    {
      ImageSet imageSet = new ImageSet();
      string path;
      string command;
      // The buffer size comes from the FileSize stored in the path object, so it must equal the
      // entry's real size.
      uint fileSize = (uint)imagePath.FileSize;
      imageSet.FilePathWithArchiveFunction = imagePath;
      path = imagePath.Path;
      imageSet.ImageByte = new byte[imagePath.FileSize];
      // Builds a command line with the archive path and the entry path, each in double quotes.
      command = "-n  -jsb \"" + imagePath.LibraryPath + "\" \"" + path + "\"";
      SOLTATOR.Compress.LCTP.LHA.UnlhaExtractMem(IntPtr.Zero, command, imageSet.ImageByte, fileSize, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
      return imageSet;
    }

    private ImageSet GetImageSetFromZip(SOLTATOR.FPWAF.FilePathWithArchiveFunction imagePath)
    {
      ImageSet imageSet = new ImageSet();
      imageSet.FilePathWithArchiveFunction = imagePath;
      string path;
      string command;
      uint fileSize = (uint)imagePath.FileSize;
      int extractedCount = 0;
      uint extractedSize = 0;
      // The entry path is passed through GetZipStringConv before it goes into the command.
      path = SOLTATOR.CommonClass.StaticFunctions.GetZipStringConv(imagePath.Path);
      imageSet.ImageByte = new byte[imagePath.FileSize];
      command = "--i \"" + imagePath.LibraryPath + "\" \"" + path + "\"";
      SOLTATOR.Compress.LCTP.ZIP.UnZipExtractMem(IntPtr.Zero, command, imageSet.ImageByte, fileSize, ref extractedCount, IntPtr.Zero, ref extractedSize);
      return imageSet;
    }

    /// <summary>
    /// Does a linear search under the lock. String == is ordinal and case-sensitive, and a null
    /// LibraryPath matches only another null, which is how plain files match.
    /// </summary>
    public ImageSet GetImageSet(SOLTATOR.FPWAF.FilePathWithArchiveFunction imagePath)
    {
      lock (lockImageSets)
      {
        foreach (ImageSet ims in ImageSets)
        {
          SOLTATOR.FPWAF.FilePathWithArchiveFunction imsPath = ims.FilePathWithArchiveFunction;
          if ((imsPath.LibraryPath == imagePath.LibraryPath) && (imsPath.Path == imagePath.Path))
          {
            return ims;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the cached preview, or builds one from the displayable bytes and caches it. Returns
    /// null when loading, conversion or decoding fails, and nothing is cached then.
    /// </summary>
    public ImagePreviewSet GetImagePreviewSetNotExistMakeImagePreview(SOLTATOR.FPWAF.FilePathWithArchiveFunction imagePath, Size pictureBoxSize, bool imageRatioFlag)
    {
      ImagePreviewSet ips;
      ips = GetImagePreview(imagePath);
      if (ips != null) return ips;
      ips = new ImagePreviewSet();
      ips.FilePathWithArchiveFunction = imagePath;

      ImageSet2 imageSet2 = GetImageSet2NotExistMakeImageSet(imagePath);
      if (imageSet2 == null) return null;
      // OriginalSize records the byte length before plug-in conversion, not the decoded size.
      ips.OriginalSize = imageSet2.ImageOriginalByte.Length;
      MemoryStream memoryStream = new MemoryStream(imageSet2.ImageByte);
      Image image;
      try
      {
        image = Image.FromStream(memoryStream);

        if (imageRatioFlag)
        {
          int width = 0;
          int height = 0;
          // adjustWindowSize fills width and height through its ref parameters, from the image
          // size and the box size.
          SOLTATOR.CommonClass.StaticFunctions.adjustWindowSize(image.Width, image.Height, pictureBoxSize.Width, pictureBoxSize.Height, ref width, ref height);
          ips.PreviewImage = new Bitmap(image, width, height);
        }
        else
        {
          // Without the ratio flag, the preview is stretched to exactly the box size.
          ips.PreviewImage = new Bitmap(image, pictureBoxSize.Width, pictureBoxSize.Height);
        }
        // The decoded source is disposed once the Bitmap copy exists, so the cached preview does
        // not depend on it or on the stream.
        image.Dispose();
      }
      catch
      {
        return null;
      }
      lock (lockImagePreviewSets)
      {
        // Nothing is trimmed here; the preview cache grows until a batch finishes in
        // GetImageThreadPool.
        ImagePreviewSets.Enqueue(ips);
      }
      return ips;
    }

    /// <summary>
    /// Matches entries the same way GetImageSet does.
    /// </summary>
    public ImagePreviewSet GetImagePreview(SOLTATOR.FPWAF.FilePathWithArchiveFunction imagePath)
    {
      lock (lockImagePreviewSets)
      {
        foreach (ImagePreviewSet ips in ImagePreviewSets)
        {
          SOLTATOR.FPWAF.FilePathWithArchiveFunction ipsPath = ips.FilePathWithArchiveFunction;
          if ((ipsPath.LibraryPath == imagePath.LibraryPath) && (ipsPath.Path == imagePath.Path))
          {
            return ips;
          }
        }
      }
      return null;
    }
    #endregion
    #region マルチスレッドの画像取得

    /// <summary>
    /// One unit of pool work: the path, the target size, the ratio flag and Index, the slot in the
    /// batch's result array. The first item keeps the default Index of 0.
    /// </summary>
    public class ImageMultiThread
    {
      SOLTATOR.FPWAF.FilePathWithArchiveFunction fPWAF;
      public int Index
      {
        get { return index; }
        set { index = value; }
      }
      int index;

      public Image Image
      {
        get { return image; }
        set { image = value; }
      }
      private Image image;

      public Size PictureBoxSize
      {
        get { return pictureBoxSize; }
        set { pictureBoxSize = value; }
      }
      private Size pictureBoxSize;


      public bool ImageRatioFlag
      {
        get { return imageRatioFlag; }
        set { imageRatioFlag = value; }
      }
      private bool imageRatioFlag;

      public SOLTATOR.FPWAF.FilePathWithArchiveFunction FPWAF
      {
        get { return fPWAF; }
        set { fPWAF = value; }
      }

      public void GetImage()
      {

      }

      private void GetImagesFromThread()
      {
      }

      public ImageMultiThread()
      {
      }
    }
    /// <summary>
    /// Raised once per finished batch with the GetImagesFromMultThreadsArgument as sender; it runs
    /// on a pool thread while threadStateLock is held.
    /// </summary>
    public EventHandler EndThread;
    private int runnum;
    /// <summary>
    /// Per-batch state changed under threadStateLock. threadIndex is the last index queued,
    /// threadNum the number of running workers, threadMaxNum their cap, and threadProcessNumber the
    /// number of items finished.
    /// </summary>
    private int threadIndex;
    private int threadNum;
    private int threadMaxNum;

    public SOLTATOR.FPWAF.FilePathWithArchiveFunctions ThreadFPWAFs
    {
      get { return threadFPWAFs; }
      set { threadFPWAFs = value; }
    }
    private SOLTATOR.FPWAF.FilePathWithArchiveFunctions threadFPWAFs;

    public Image[] ThreadImages
    {
      get { return threadImages; }
      set { threadImages = value; }
    }
    /// <summary>
    /// Refers to the running batch's Images array, so results written here reach the caller's
    /// argument.
    /// </summary>
    private Image[] threadImages;

    private int threadProcessNumber;

    /// <summary>
    /// A batch's FPWAFs must hold at least one path, because starting it reads FPWAFs[0].
    /// </summary>
    public void SetImagesFromMultThreads(GetImagesFromMultThreadsArgument getImagesFromMultThreadsArgument)
    {
      // The head of the queue is the batch in progress, so only an empty queue starts work at
      // once; later batches wait until the running one finishes and starts them. The check and
      // the enqueue are one step under the lock, so a finishing worker cannot empty the queue
      // between them.
      lock (lockPictureThreadQueue)
      {
        if (PictureThreadQueue.Count == 0)
        {
          PictureThreadQueue.Enqueue(getImagesFromMultThreadsArgument);
          StartImagesFromMultThreads(getImagesFromMultThreadsArgument);
        }
        else
        {
          PictureThreadQueue.Enqueue(getImagesFromMultThreadsArgument);
        }
      }
      
    }
    private void StartImagesFromMultThreads(GetImagesFromMultThreadsArgument getImagesFromMultThreadsArgument)
    {
      // A new array sized to the path count. A slot stays null when its preview fails.
      getImagesFromMultThreadsArgument.Images = new Image[getImagesFromMultThreadsArgument.FPWAFs.Count];
      threadIndex = 0;
      threadMaxNum = getImagesFromMultThreadsArgument.ThreadMaxNum;
      // Only the item at index 0 is queued at first; more workers are added as it finishes.
      threadNum = 1;
      ThreadImages = getImagesFromMultThreadsArgument.Images;
      ThreadFPWAFs = getImagesFromMultThreadsArgument.FPWAFs;
      threadProcessNumber = 0;

      ImageMultiThread imageMultiThread = new ImageMultiThread();
      imageMultiThread.FPWAF = getImagesFromMultThreadsArgument.FPWAFs[0];
      imageMultiThread.PictureBoxSize = getImagesFromMultThreadsArgument.PictureBoxSize;
      imageMultiThread.ImageRatioFlag = getImagesFromMultThreadsArgument.ImageRatioFlag;




      ThreadPool.QueueUserWorkItem(GetImageThreadPool, imageMultiThread);
    }

    private void GetImageThreadPool(object o)
    {
      ImageMultiThread imageMultiThread = o as ImageMultiThread;

      ImagePreviewSet ips = GetImagePreviewSetNotExistMakeImagePreview(imageMultiThread.FPWAF, imageMultiThread.PictureBoxSize, imageMultiThread.ImageRatioFlag);
      lock (threadStateLock)
      {
        if (ips != null)
        {
          // A clone is stored because evicting the cached entry disposes its bitmap, and that must
          // not invalidate the batch's result.
          threadImages[imageMultiThread.Index] = ips.PreviewImage.Clone() as Image;
        }
        threadNum--;
        threadProcessNumber++;

        // With 5 paths and ThreadMaxNum 2: after item 0, items 1 and 2 are queued; after 1, item
        // 3; after 2, item 4. After 3, threadIndex is 4 = Count-1, so nothing is queued. After 4,
        // processed is 5 and the batch ends below.
        if (threadProcessNumber < ThreadFPWAFs.Count)
        {
          for (; ; )
          {
            // Stop when the last index has been queued or the running count reaches the cap.
            if (((threadIndex == (ThreadFPWAFs.Count - 1)) || (threadNum >= threadMaxNum)))
            {
              break;
            }
            threadIndex++;
            ImageMultiThread nextImageMultiThread = new ImageMultiThread();
            nextImageMultiThread.FPWAF = ThreadFPWAFs[threadIndex];
            nextImageMultiThread.PictureBoxSize = imageMultiThread.PictureBoxSize;
            nextImageMultiThread.ImageRatioFlag = imageMultiThread.ImageRatioFlag;
            nextImageMultiThread.Index = threadIndex;
            threadNum++;
            ThreadPool.QueueUserWorkItem(GetImageThreadPool, nextImageMultiThread);
          }
          // Other items are still running, so only the worker that finishes last goes on to close
          // the batch.
          return;
        }
        lock (lockImagePreviewSets)
        {
          // The oldest previews are dequeued and disposed down to the limit: with the default 50
          // and 53 entries, three are removed.
          for (; ImagePreviewSets.Count > imageControlSetting.MaxImagePreviewBufferNumber; )
          {
            ImagePreviewSet oldIps = (ImagePreviewSet)ImagePreviewSets.Dequeue();
            oldIps.PreviewImage.Dispose();
          }
        }
        int pictureThreadQueueCount = 0;
        GetImagesFromMultThreadsArgument finishedArgument;
        // The count is read and the finished batch taken off the head of the queue under one lock,
        // so a batch added just after finds the queue as this leaves it and is started either here
        // or by SetImagesFromMultThreads. When more were waiting, the finished one is reported and
        // the next one started in place. The lock is not held while reporting, as EndThread may
        // add a batch.
        lock (lockPictureThreadQueue)
        {
          pictureThreadQueueCount = PictureThreadQueue.Count;
          finishedArgument = PictureThreadQueue.Dequeue();
        }
        // A count above 1 means another batch was waiting behind the finished one.
        if (1 < pictureThreadQueueCount)
        {
          if (EndThread != null)
          {
            EndThread(finishedArgument, null);
          }
          GetImagesFromMultThreadsArgument peekImageThreadsArgument;
          lock (lockPictureThreadQueue)
          {
            peekImageThreadsArgument = PictureThreadQueue.Peek();
          }
          // The next batch resets the shared counters while threadStateLock is still held, so no
          // worker from it can run its completion step before setup ends.
          StartImagesFromMultThreads(peekImageThreadsArgument);
        }
        else
        {
          if (EndThread != null)
          {
            EndThread(finishedArgument, null);
          }
        }
      }
    }

    #endregion

    #region バッファの管理
    /// <summary>
    /// Clears without disposing the cached bitmaps. Takes the lock the workers hold while they
    /// search or trim the cache.
    /// </summary>
    public void ImagePreviewCacheClear()
    {
      lock (lockImagePreviewSets)
      {
        ImagePreviewSets.Clear();
      }
    }
    #endregion

    /// <summary>
    /// 事前に読み込んでしまっているプレビュー用画像の情報
    /// Preview
    /// </summary>
    public static Queue ImagePreviewSetsmoto=new Queue();
    /// <summary>
    /// Batches in submission order; the head is the batch now running.
    /// </summary>
    private Queue<GetImagesFromMultThreadsArgument> PictureThreadQueue = new Queue<GetImagesFromMultThreadsArgument>();
    private static Object susieLock = new Object(); //susieのロック
    /// <summary>
    /// Static, so one lock orders batch completion across all instances.
    /// </summary>
    private static Object threadStateLock = new Object();
    private Object lockPictureThreadQueue = new Object();
    private Object lockImagePreviewSets = new Object();
    private Object lockImageSets = new Object();
    private Object fileReadsOneLock = new Object();

    /// <summary>
    /// A synchronized wrapper around the public static queue, so every ImageControl shares one
    /// preview cache.
    /// </summary>
    public Queue ImagePreviewSets = Queue.Synchronized(ImagePreviewSetsmoto);

    public SOLTATOR.CommonClass.CTimeSpan timeSpan = new SOLTATOR.CommonClass.CTimeSpan();

    /// <summary>
    /// 事前に読み込んでしまっている画像の情報
    /// </summary>
    private static Queue ImageSetsmoto=new Queue();

    /// <summary>
    /// Wraps a static queue, so the raw-byte cache and its eviction are shared across instances.
    /// </summary>
    private Queue ImageSets = Queue.Synchronized(ImageSetsmoto);

    /// <summary>
    /// Total bytes in ImageSets, compared against MaxImageBufferSize converted to bytes.
    /// </summary>
    public long totalBufferSize;
    #region プロパティ

    /// <summary>
    /// Must be set before plain files are loaded or a batch finishes, because both dereference it.
    /// </summary>
    private ImageControlSetting imageControlSetting;
    public ImageControlSetting ImageControlSettingValue
    {
      get { return imageControlSetting; }
      set { imageControlSetting = value; }
    }

    /// <summary>
    /// susieコントロール
    /// </summary>
    public SOLTATOR.SusieControl.SusieCenterControl SusieCenterControl
    {
      get { return susieCenterControl; }
      set { susieCenterControl = value; }
    }
    private SOLTATOR.SusieControl.SusieCenterControl susieCenterControl;
    #endregion
  }
}
