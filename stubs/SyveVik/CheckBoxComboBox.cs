/*
 * Stand-in for the CheckBoxComboBox control: a combo box whose drop-down shows a check box for
 * each item, so the user can check and uncheck them. A change raises CheckBoxCheckedChanged;
 * opening and closing raise ComboBox's DropDown and DropDownClosed. Only what the Log add-in calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public class CheckBoxProperties
{
    public bool AutoSize { get; set; }
}

public class CheckBoxComboBoxItem
{
    readonly CheckBoxComboBox m_Owner;
    bool m_Checked;

    internal CheckBoxComboBoxItem(CheckBoxComboBox vOwner)
    {
        m_Owner = vOwner;
    }

    public bool Checked
    {
        get { return m_Checked; }
        set
        {
            if (m_Checked == value)
                return;
            m_Checked = value;
            m_Owner.RaiseCheckBoxCheckedChanged(this);
        }
    }
}

public class CheckBoxComboBox : ComboBox
{
    readonly List<CheckBoxComboBoxItem> m_Items = new List<CheckBoxComboBoxItem>();
    ToolStripDropDown m_Popup;
    bool m_Opening;

    public CheckBoxProperties CheckBoxProperties { get; set; } = new CheckBoxProperties();
    public string DisplayMemberSingleItem { get; set; }
    public event EventHandler CheckBoxCheckedChanged;

    /// <summary>
    /// One check box state per item, in the order of Items.
    /// </summary>
    public IList<CheckBoxComboBoxItem> CheckBoxItems
    {
        get
        {
            while (m_Items.Count < Items.Count)
                m_Items.Add(new CheckBoxComboBoxItem(this));
            if (m_Items.Count > Items.Count)
                m_Items.RemoveRange(Items.Count, m_Items.Count - Items.Count);
            return m_Items;
        }
    }

    internal void RaiseCheckBoxCheckedChanged(CheckBoxComboBoxItem vItem)
    {
        if (CheckBoxCheckedChanged != null)
            CheckBoxCheckedChanged(vItem, EventArgs.Empty);
    }

    /// <summary>
    /// The combo's own list is swapped for the check-box list as soon as it opens.
    /// </summary>
    protected override void OnDropDown(EventArgs e)
    {
        if (m_Opening)
            return;
        m_Opening = true;
        base.OnDropDown(e);
        BeginInvoke((Action)ShowCheckBoxes);
    }

    protected override void OnDropDownClosed(EventArgs e)
    {
        if (m_Popup == null && !m_Opening)
            base.OnDropDownClosed(e);
    }

    void ShowCheckBoxes()
    {
        DroppedDown = false;
        m_Popup = new ToolStripDropDown();
        IList<CheckBoxComboBoxItem> states = CheckBoxItems;
        for (int i = 0; i < Items.Count; i++)
        {
            var box = new CheckBox { Text = Items[i].ToString(), Checked = states[i].Checked, AutoSize = CheckBoxProperties.AutoSize };
            CheckBoxComboBoxItem state = states[i];
            box.CheckedChanged += (s, e) => state.Checked = box.Checked;
            var host = new ToolStripControlHost(box) { AutoSize = false };
            host.Size = new System.Drawing.Size(Math.Max(Width, box.PreferredSize.Width + 8), box.PreferredSize.Height + 4);
            m_Popup.Items.Add(host);
        }
        m_Popup.Closed += (s, e) =>
        {
            m_Popup = null;
            m_Opening = false;
            base.OnDropDownClosed(EventArgs.Empty);
        };
        m_Popup.Show(this, 0, Height);
    }
}
