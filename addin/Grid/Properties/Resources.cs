/*
 * Loads six icons from manifest resources named Log.Properties.<name>.ico, once, when the class is
 * first used; IconCell keys its bitmaps by these icons' handles.
 */
namespace Log.Properties
{
    using System.Drawing;

    /// <summary>
    /// The icons that FormLog names, embedded from Properties/*.ico (blank placeholders).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Opens the embedded stream, builds the Icon from it and disposes the stream;
        /// GetManifestResourceStream returns null for an unknown name.
        /// </summary>
        static Icon Load(string name)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("Log.Properties." + name + ".ico"))
                return new Icon(stream);
        }

        internal static readonly Icon Imformation = Load("Imformation");
        internal static readonly Icon Error = Load("Error");
        internal static readonly Icon Warning = Load("Warning");
        internal static readonly Icon Log = Load("Log");
        internal static readonly Icon Status = Load("Status");
        internal static readonly Icon Exception = Load("Exception");
    }
}
