using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;


namespace BelneRix
{
    /// <summary>
    /// The paint tool in use.
    /// </summary>
    public enum PaintState { SprayPaint, Markers, RollerPaint, Decals, Brush = SprayPaint };

    /// <summary>
    /// Indicates whether we should bother to show the storage device selector UI.
    /// </summary>
    public enum StorageDeviceSelectorEventResponse
    {
        /// <summary>
        /// No selector UI is shown.
        /// </summary>
        None = 0,
        Prompt,     // ask the user for storage device selection
        Force       // show the UI and force storage selection
    };

}
