/*
 * Serializable abstract base for bitmap filter plugins; subclasses attach to a form, transform
 * bitmaps, show settings, initialize and dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PluginGraphicFilter
{
    [Serializable]
    public abstract class AbstractPluginGrapchiFilter : IDisposable
    {
        /// <summary>
        /// Keeps the handler and its subscribers out of serialized state, so it is null after
        /// deserialization.
        /// </summary>
        [NonSerialized]
        public EventHandler UpDateScreen;

        public abstract void OwnedForm(Form form);
        public abstract Bitmap Filter(Bitmap bitmap);
        public abstract void ShowSettingForm();
        public abstract void Dispose();
        public abstract void Init();

        /// <summary>
        /// Static, so subclasses can only hide it; calls through this type return this name.
        /// </summary>
        public static string GetFilterName()
        {
            return "AbstractPluginGrapchiFilter";
        }
    }
}
