using System;
using System.Drawing;

namespace FilerStudio
{
    /// <summary>
    /// サムネイルをまとめて読む一回分の依頼。ImageControl が Images を埋め、終わると sender として返す。
    /// </summary>
    public class GetImagesFromMultThreadsArgument
    {
        public SOLTATOR.FPWAF.FilePathWithArchiveFunctions FPWAFs;
        public int ThreadMaxNum;
        public Size PictureBoxSize;
        public bool ImageRatioFlag;
        public Image[] Images;
        public object TAG;
        /// <summary>
        /// 依頼したウインドウ。ImageControl は全ウインドウで共有なので、EndThread は自分の依頼だけを受け取る。
        /// </summary>
        public object Owner;
    }
}
