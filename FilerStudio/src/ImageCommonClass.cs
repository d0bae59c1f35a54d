/*
 * Gathers file entries into FilePathWithArchiveFunctions lists and saves images as JPEG. One
 * method lists the files directly inside a directory, and two overloads keep only the entries
 * whose extension appears in a given set. Another method finds an entry's position by exact path.
 * SaveImage and its counterpart in the nested LoadGraphicFilters class each look up the JPEG
 * encoder and write the image at a caller-chosen quality.
 */
using System;
using SOLTATOR.FPWAF;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace FilerStudio
{
    /// <summary>
    /// Image共有クラス
    /// </summary>
    class ImageCommonClass
    {
        /// <summary>
        /// index読み込み
        /// </summary>
        public static int SerchIndexFromFilePathWithArchiveFunctions(FilePathWithArchiveFunctions filePathWithArchiveFunctions, string filePath)
        {
            // Scans from the start comparing Path with case-sensitive string equality, so the
            // first match wins: searching "b" in ["a", "b", "b"] returns 1, and searching "B"
            // returns -1.
            int index = 0;
            for (index = 0; index < filePathWithArchiveFunctions.Count; index++)
            {
                FilePathWithArchiveFunction item = filePathWithArchiveFunctions[index];
                if (item.Path == filePath)
                {
                    return index;   // The match was found...
                }
            }
            return -1;   // A match wasn't found...  
        }

        public static FilePathWithArchiveFunctions GetFilePathWithArchiveFunctionsFromDirectoryWithFile(string directoryPath)
        {
            FilePathWithArchiveFunctions filePathWithArchiveFunctions = new FilePathWithArchiveFunctions();
            // A null path throws here, outside the try, and reaches the caller.
            DirectoryInfo di = new DirectoryInfo(directoryPath);
            try
            {
                // GetFiles returns only the files at the top level, not subdirectories or their
                // contents.
                foreach (FileInfo fileInfo in di.GetFiles())
                {
                    FilePathWithArchiveFunction newFilePathWithArchiveFunction = new FilePathWithArchiveFunction();
                    newFilePathWithArchiveFunction.Path = fileInfo.FullName;
                    newFilePathWithArchiveFunction.FileSize = 0;
                    newFilePathWithArchiveFunction.LibraryPath = "";
                    filePathWithArchiveFunctions.AppendFilePathWithArchiveFunction(newFilePathWithArchiveFunction);
                }
            }
            catch
            {
                // Returns whatever was appended before the failure; when GetFiles itself throws,
                // for example on a missing directory or denied access, that list is empty.
                return filePathWithArchiveFunctions;
            }

            return filePathWithArchiveFunctions;
        }

        /// <summary>
        /// 指定した拡張子配列でFilePathWithArchiveFunctionsからピックアップする
        /// <returns>ピックアップしたFilePathWithArchiveFunctions</returns>
        /// </summary>
        public static FilePathWithArchiveFunctions GetFilePathWithArchiveFunctionsExtractFromExtension(FilePathWithArchiveFunctions filePathWithArchiveFunctions, string[] extensions)
        {
            FilePathWithArchiveFunctions newFilePathWithArchiveFunctions = new FilePathWithArchiveFunctions();
            // A null source yields an empty list, not null.
            if (filePathWithArchiveFunctions == null)
            {
                return newFilePathWithArchiveFunctions;
            }
            
            foreach (FilePathWithArchiveFunction item in filePathWithArchiveFunctions)
            {
                foreach (string ext in extensions)
                {
                    // Extensions must be given in lowercase with the leading dot: "photo.JPG"
                    // becomes ".jpg" and matches ".jpg" but not "jpg" or ".JPG". The break keeps
                    // an entry from being added twice when the array repeats an extension.
                    if (Path.GetExtension(item.Path).ToLower() == ext)
                    {
                        newFilePathWithArchiveFunctions.AppendFilePathWithArchiveFunction(item);
                        break;
                    }
                }
            }

            return newFilePathWithArchiveFunctions;
        }

        /// <summary>
        /// 指定した拡張子配列でFilePathWithArchiveFunctionsからピックアップする
        /// <returns>ピックアップしたFilePathWithArchiveFunctions</returns>
        /// </summary>
        public static FilePathWithArchiveFunctions GetFilePathWithArchiveFunctionsExtractFromExtension(FilePathWithArchiveFunctions filePathWithArchiveFunctions, ArrayList extensions)
        {
            FilePathWithArchiveFunctions newFilePathWithArchiveFunctions = new FilePathWithArchiveFunctions();
            if (filePathWithArchiveFunctions == null)
            {
                return newFilePathWithArchiveFunctions;
            }

            foreach (FilePathWithArchiveFunction item in filePathWithArchiveFunctions)
            {
                // foreach casts each ArrayList element to string, so a non-string element throws
                // InvalidCastException; matching otherwise works as in the array overload.
                foreach (string ext in extensions)
                {
                    if (Path.GetExtension(item.Path).ToLower() == ext)
                    {
                        newFilePathWithArchiveFunctions.AppendFilePathWithArchiveFunction(item);
                        break;
                    }
                }
            }

            return newFilePathWithArchiveFunctions;
        }

        /// <summary>
        /// 保存
        /// </summary>
        public static void SaveImage(Image image, string filePath, int quality)
        {
            //画像の圧縮率
            EncoderParameters eps = new EncoderParameters(1);
            // GDI+ reads the JPEG quality as a long from 0 to 100, where higher values give larger
            // files with fewer compression artifacts.
            EncoderParameter ep = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality,
               (long)quality);
            eps.Param[0] = ep;
            //保存
            ImageCodecInfo ici = GetEncoderInfo("image/jpeg");
            image.Save(filePath, ici, eps);
        }

        static ImageCodecInfo GetEncoderInfo(string mineType)
        {
            // Returns the first installed encoder whose MIME type equals the argument exactly, or
            // null when none does.
            foreach (ImageCodecInfo encoder in ImageCodecInfo.GetImageEncoders())
            {
                if (encoder.MimeType == mineType)
                {
                    return encoder;
                }
            }
            return null;
        }

        /// <summary>
        /// Exposes the same JPEG save as ImageCommonClass.LoadGraphicFilters.SaveImage, with its
        /// own encoder lookup that this nested class's calls resolve to.
        /// </summary>
        public class LoadGraphicFilters
        {
            /// <summary> 保存 </summary>
            public static void SaveImage(Image image, string filePath, int quality)
            {
               //画像の圧縮率
               EncoderParameters eps = new EncoderParameters(1);
               EncoderParameter ep = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality,
                  (long)quality);
               eps.Param[0] = ep;
               //保存
               ImageCodecInfo ici = GetEncoderInfo("image/jpeg");
               image.Save(filePath, ici, eps);
            }

            /// <summary> 保存形式を取得 </summary>
            static ImageCodecInfo GetEncoderInfo(string mineType)
            {
               foreach (ImageCodecInfo encoder in ImageCodecInfo.GetImageEncoders())
               {
                  if (encoder.MimeType == mineType)
                  {
                     return encoder;
                  }
               }
               return null;
            }
        }
    }
}
