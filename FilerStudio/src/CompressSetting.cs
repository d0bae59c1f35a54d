/*
 * Holds the compression settings: the chosen format, whether extraction creates a directory, and
 * one sub-settings object per format (ZIP level and self-extracting flag, LHA self-extracting
 * flag, 7-Zip method). The Description and Category attributes label the properties in a property
 * grid. Browsable(false) keeps the three sub-setting objects out of the top-level grid. Every
 * class here is Serializable and ICloneable, and the outer Clone builds a deep copy by cloning
 * each sub-setting in turn.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using SOLTATOR.CommonClass;
using System.Xml.Serialization;

namespace FilerStudio
{
 [Serializable ]
 public class CompressSetting
  :
    ICloneable
 {
   /// <summary>
   /// 圧縮形式の選択
   /// </summary>
    public enum CompressionType
    {
      LZH,
      ZIP,
      ZIP7
    }

    /// <summary>
    /// 圧縮形式
    /// </summary>
    CompressionType compressionType=CompressionType.ZIP;
    /// <summary>
    /// The backing field starts at ZIP, so a new instance selects ZIP until this is set.
    /// </summary>
    [Description("圧縮形式")]
    [Category("全般設定")]
    public CompressionType CompressionTypeValue
    {
      set { compressionType = value; }
      get { return compressionType; }
    }

    /// <summary>
    /// Defaults to true, so a new instance creates a directory on extraction.
    /// </summary>
    private bool directoryMakeFlag=true;
    /// <summary>
    /// 圧縮を解凍する時にディレクトリを作る
    /// </summary>
    [Category("全般設定")] 
    [Description("解凍時にディレクトリーを作成する")]
    public bool DirectoryMakeFlag
    {
      set { directoryMakeFlag = value; }
      get { return directoryMakeFlag; }
    }
    /// <summary>
    /// Zipの設定
    /// </summary>
    ZipCompressSetting zipCompressSetting = new ZipCompressSetting();
    /// <summary>
    /// Each sub-setting is created in its field initializer, so these getters return an object
    /// unless a caller assigns null.
    /// </summary>
    [Browsable(false)]
   public ZipCompressSetting ZipCompressSettingValue
    {
      set { zipCompressSetting = value; }
      get { return zipCompressSetting; }
    }
   [Serializable]
    public class ZipCompressSetting
      : ICloneable
    {
      /// <summary>
      /// Offers the fixed list "0" to "9" as a drop-down. GetStandardValuesExclusive is not
      /// overridden, and StringConverter returns false for it, so other text can still be typed in.
      /// The value is never range-checked.
      /// </summary>
      private class ZipCompressRateStringConverter :
      StringConverter
      {
        #region TypeConverter メンバ
        // ドロップダウンリストを表示するか?
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
          return true;
        }
        #endregion

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {         
          string[] a = {"0","1","2","3","4","5","6","7","8","9"};
          return new StandardValuesCollection(a);
        }

      }
      /// <summary>
      /// Zipの圧縮レベル
      /// </summary>
      string zipCompressionRate="6";
      /// <summary>
      /// The level is stored as a string and defaults to "6".
      /// </summary>
      [Description("0無圧縮　9最高圧縮")]
      [TypeConverter(typeof(ZipCompressRateStringConverter))]
      [Category("全般設定")] 
      public string ZipCompressionRate
      {
        set { zipCompressionRate = value; }
        get { return zipCompressionRate; }
      }
      /// <summary>
      /// 自己解凍書庫を作る
      /// </summary>
      bool zipSelfThawFlag;
      [Description("自己解凍書庫を作成する")]
      [Category("全般設定")] 
      public bool ZipSelfThawFlag
      {
        set { zipSelfThawFlag = value; }
        get { return zipSelfThawFlag; }
      }

      #region ICloneable メンバ

      /// <summary>
      /// Returns a new instance with both fields copied. Sharing the string is harmless because
      /// strings are immutable.
      /// </summary>
      public object Clone()
      {
        ZipCompressSetting zipCompressSetting 
          = new ZipCompressSetting();
        zipCompressSetting.zipCompressionRate = zipCompressionRate;
        zipCompressSetting.zipSelfThawFlag = zipSelfThawFlag;
        return zipCompressSetting;
      }

      #endregion
    }
    /// <summary>
    /// Lhaの設定
    /// </summary>
    LhaCompressSetting lhaCompressSetting=new LhaCompressSetting();
    [Browsable(false)]
   public LhaCompressSetting LhaCompressSettingValue
    {
      set { lhaCompressSetting = value; }
      get { return lhaCompressSetting; }
    }

     [Serializable ]
      public class LhaCompressSetting
      : ICloneable
      {
       private bool lhaSelfThawFlag;
       [Description("自己解凍書庫を作成する")]
       [Category("全般設定")] 
       public bool LhaSelfThawFlag
       {
         set { lhaSelfThawFlag = value; }
         get { return lhaSelfThawFlag; }
       }

       #region ICloneable メンバ

       /// <summary>
       /// Copies the single flag into a new instance.
       /// </summary>
       public object Clone()
       {
         LhaCompressSetting lhaCompressSetting = new LhaCompressSetting();
         lhaCompressSetting.lhaSelfThawFlag = lhaSelfThawFlag;
     
         return lhaCompressSetting;
       }

       #endregion
     }


     /// <summary>
    /// Zip7の設定
    /// </summary>
    Zip7CompressSetting zip7CompressSetting=new Zip7CompressSetting();
     [Browsable(false)]
     public Zip7CompressSetting Zip7CompressSettingValue
    {
      set { zip7CompressSetting = value; }
      get { return zip7CompressSetting; }
    }

    [Serializable ]
     public class Zip7CompressSetting
       :ICloneable
     {
       public enum Zip7CompressionType
       {
         LZMA,
         PPMd
       }
      /// <summary>
      /// A public field that backs the property below, so both read and write the same value. It
      /// starts as LZMA, the enum's first member.
      /// </summary>
      public  Zip7CompressionType zip7CompressionType;
      [Description("圧縮形式")]
      [Category("全般設定")] 
       public Zip7CompressionType Zip7CompressionTypeValue
       {
         set { zip7CompressionType = value; }
         get { return zip7CompressionType; }
       }

      #region ICloneable メンバ

      public object Clone()
      {
        Zip7CompressSetting zip7CompressSetting = new Zip7CompressSetting();
        zip7CompressSetting.zip7CompressionType = zip7CompressionType;

        return zip7CompressSetting;
      }

      #endregion
    }
    /// <summary>
    /// クローン
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
      // Starts from a fresh instance, whose default sub-objects are replaced at once by clones.
      // The copy therefore shares no sub-setting object with the source. A field added to this
      // class must also be copied here, or the clone keeps its default.
      CompressSetting compressSetting = new CompressSetting();
      compressSetting.compressionType = compressionType;
      compressSetting.zipCompressSetting = (ZipCompressSetting)zipCompressSetting.Clone();
      compressSetting.lhaCompressSetting = (LhaCompressSetting)lhaCompressSetting.Clone();
      compressSetting.zip7CompressSetting = (Zip7CompressSetting)zip7CompressSetting.Clone();
      compressSetting.directoryMakeFlag = directoryMakeFlag;

      return compressSetting;
    }
 }


}
