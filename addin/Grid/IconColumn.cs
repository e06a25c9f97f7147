using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Log
{
    /// <summary>
    /// FormLog's icon column: its cells hold the native handle of an entry's type icon
    /// (NotIcoPath) and show that icon; an empty cell shows nothing.
    /// </summary>
    public class IconColumn : DataGridViewImageColumn
    {
        public IconColumn()
        {
            this.CellTemplate = new IconCell();
            this.DefaultCellStyle.NullValue = null;
        }
    }

    public class IconCell : DataGridViewImageCell
    {
        static readonly Dictionary<long, Image> s_Images = new Dictionary<long, Image>();

        static IconCell()
        {
            foreach (Icon icon in new[] { Properties.Resources.Imformation, Properties.Resources.Error, Properties.Resources.Warning, Properties.Resources.Log, Properties.Resources.Status, Properties.Resources.Exception })
                s_Images[icon.Handle.ToInt64()] = icon.ToBitmap();
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            Image image;
            return value is long && s_Images.TryGetValue((long)value, out image) ? image : null;
        }
    }
}
