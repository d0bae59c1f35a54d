/*
 * Plain holders that pair an archive-aware file path with image data for ImageControl. ImageSet
 * carries the bytes exactly as read from disk or an archive. ImageSet2 is built from an ImageSet
 * and adds a second, possibly converted, byte array. ImagePreviewSet keeps a scaled preview image
 * together with the byte count of the unconverted data.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FilerStudio
{
  /// <summary>
  /// The constructor fills the path property with a new empty object, so it is not null until a
  /// caller replaces it.
  /// </summary>
  public  class ImageSet
  {
    private SOLTATOR.FPWAF.FilePathWithArchiveFunction filePathWithArchiveFunction;

    /// <summary>
    /// ファイルパス　ｴｰｽﾙ途中から
    /// </summary>
    public SOLTATOR.FPWAF.FilePathWithArchiveFunction FilePathWithArchiveFunction
    {
      get { return filePathWithArchiveFunction; }
      set { filePathWithArchiveFunction = value; }
    }
    private byte[] imageByte;
    /// <summary>
    /// 画像のバイトデータ
    /// </summary>
    public byte[] ImageByte
    {
      get { return imageByte; }
      set { imageByte = value; }
    }
    public ImageSet()
    {
      filePathWithArchiveFunction = new SOLTATOR.FPWAF.FilePathWithArchiveFunction();
    }
  }
  public class ImageSet2
  {
    private SOLTATOR.FPWAF.FilePathWithArchiveFunction filePathWithArchiveFunction;

    /// <summary>
    /// ファイルパス　ｴｰｽﾙ途中から
    /// </summary>
    public SOLTATOR.FPWAF.FilePathWithArchiveFunction FilePathWithArchiveFunction
    {
      get { return filePathWithArchiveFunction; }
      set { filePathWithArchiveFunction = value; }
    }
    private byte[] imageOriginalByte;
    /// <summary>
    /// 画像のバイトデータ
    /// </summary>
    public byte[] ImageOriginalByte
    {
      get { return imageOriginalByte; }
      set { imageOriginalByte = value; }
    }
    private byte[] imageByte;
    /// <summary>
    /// 画像のバイトデータ
    /// </summary>
    public byte[] ImageByte
    {
      get { return imageByte; }
      set { imageByte = value; }
    }

    /// <summary>
    /// Copies references, not data: ImageOriginalByte becomes the same array as the source's
    /// ImageByte. ImageByte stays null until the caller fills it, with either that same array or
    /// converted bytes.
    /// </summary>
    public ImageSet2(ImageSet imageSet)
    {
      this.filePathWithArchiveFunction = imageSet.FilePathWithArchiveFunction;
      this.imageOriginalByte = imageSet.ImageByte;
    }
  }

  public class ImagePreviewSet
  {
    Image previewImage;
    public Image PreviewImage
    {
      get { return previewImage; }
      set { previewImage = value; }
    }

    /// <summary>
    /// Byte length of the file data before any plug-in conversion; ImageControl sets it from
    /// ImageOriginalByte.Length.
    /// </summary>
    private int originalSize;
    public int OriginalSize
    {
      get { return originalSize; }
      set { originalSize = value; }
    }

    private SOLTATOR.FPWAF.FilePathWithArchiveFunction filePathWithArchiveFunction;

    /// <summary>
    /// ファイルパス　ｴｰｽﾙ途中から
    /// </summary>
    public SOLTATOR.FPWAF.FilePathWithArchiveFunction FilePathWithArchiveFunction
    {
      get { return filePathWithArchiveFunction; }
      set { filePathWithArchiveFunction = value; }
    }

  }
}
