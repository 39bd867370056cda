/*
 * Drives the Simple.Forms controls, and one Bus.Utils selector, in-process under Mono's WinForms
 * and checks their layout, events, collections and input handling. Tests that need a shown form
 * pump messages with Pump before measuring. Protected or private members (mouse and key handlers,
 * WndProc, a scrollbar field, a layout method) are reached by reflection through CallHidden or
 * direct lookups. Hold writes Mono's X11 keyboard table so that setting Selected sees Shift or
 * Ctrl as held. NewMultiList and ShiftClick build on Hold to set up a selection and then test
 * range selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Simple.Forms;
using Xunit;

public class FormsTests
{
    /// <summary>
    /// Calls Application.DoEvents every 20 ms until the time runs out, so layout, paint and timer
    /// messages are handled on this thread without a message loop.
    /// </summary>
    static void Pump(int ms)
    {
        for (var end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(20))
            Application.DoEvents();
    }

    /// <summary>
    /// A single-select list in List style with one item per string.
    /// </summary>
    static ILList NewList(params string[] texts)
    {
        var list = new ILList { Size = new Size(300, 200), ListStyle = ListStyle.List, MultiSelect = false };
        foreach (var t in texts) list.Items.Add(t);
        return list;
    }

    [Fact]
    public void FormWithSplitPanelButtonsListAndDropListOpensAndLaysOut()
    {
        var form = new ILForm { ClientSize = new Size(640, 400), Text = "布局" };
        var split = new SplitPanel { Location = new Point(3, 30), Size = new Size(600, 300), Panel2MinWidth = 150 };
        var btn = new SButton { Text = "按钮", Location = new Point(5, 5), Size = new Size(80, 28) };
        var list = new ILList { Location = new Point(5, 40), Size = new Size(400, 200), ListStyle = ListStyle.Details, ShowColumns = true, ColumnHeight = 30, ItemSize = new Size(100, 28) };
        list.Columns.AddRange(new[] { new ILListColumn("名称") { Width = 150 }, new ILListColumn("次数") { Width = 80 } });
        list.Columns[0].AutoColumn = true;
        for (int i = 0; i < 12; i++) list.Items.Add(new[] { "孩子" + i, i.ToString() });
        var drop = new SDropList { Location = new Point(5, 5), Size = new Size(140, 28) };
        drop.Items.Add("第一页", 1);
        drop.Items.Add("第二页", 2);
        int changed = 0;
        drop.SelectedIndexChanged += (s, e) => changed++;
        split.Panel1.Controls.Add(btn);
        split.Panel1.Controls.Add(list);
        split.Panel2.Controls.Add(drop);
        form.Controls.Add(split);
        form.Show();
        try
        {
            Pump(500);
            // Panel2MinWidth of 150 keeps Panel2 at the right edge: x = 600 - 150 = 450, full
            // height 300. Panel1 gets what is left, less the PanelSpan gap.
            Assert.Equal(new Rectangle(600 - 150, 0, 150, 300), split.Panel2.Bounds);
            Assert.Equal(600 - 150 - split.PanelSpan, split.Panel1.Width);
            // Hiding Panel2 gives Panel1 the whole client rectangle.
            split.HidePanel = FixedPanel.Panel2;
            Assert.Equal(split.ClientRectangle, split.Panel1.Bounds);
            Assert.False(split.Panel2.Visible);

            // Rows one below another under the 30-pixel header, each as wide as the inner panel.
            var items = list.Items.ToArray();
            Assert.True(items[0].Bottom <= items[1].Top && items[1].Left == items[0].Left);
            Assert.Equal(items[0].Width, items[11].Width);
            Assert.True(items[0].Parent.Top >= 30 && items[0].Parent.Height >= items[11].Bottom);
            var cols = list.Columns.Cast<ILListColumn>().ToArray();
            // The two columns touch, and the second ends at the header's width. Column 0 is the
            // one marked AutoColumn.
            Assert.Equal(cols[0].Right, cols[1].Left);
            Assert.Equal(cols[0].Parent.Width, cols[1].Right);

            // Value 2 belongs to the second entry added, so the index becomes 1, with one
            // SelectedIndexChanged raised.
            drop.SelectedValue = 2;
            Assert.Equal(1, drop.SelectedIndex);
            Assert.Equal(1, changed);

            // A press and release on the drawn close box closes the form.
            bool closed = false;
            form.FormClosed += (s, e) => closed = true;
            // The centre of the drawn close box: ControlBoxOffset.X in from the form's right edge,
            // and half the box height down from the top.
            var box = new Point(form.Width - form.ControlBoxOffset.X - form.CloseBoxSize.Width / 2, form.CloseBoxSize.Height / 2);
            // OnMouseDown and OnMouseUp are protected on Control. Invoking them through reflection
            // on the form runs the form's own overrides, as a real click would.
            foreach (var m in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(m, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new MouseEventArgs(MouseButtons.Left, 1, box.X, box.Y, 0) });
            Assert.True(closed);
        }
        finally { form.Close(); form.Dispose(); }
    }

    [Fact]
    public void MsgBoxShowsInItsOwnersStyleAndReturnsTheButtonClicked()
    {
        var owner = new ILForm { ClientSize = new Size(400, 300), Text = "窗口", BackColor = Color.Khaki };
        owner.Show();
        // With AutoParentStyle the box takes its owner's style, checked below as the same Renderer
        // object.
        MsgBox.BoxStyleParent = FormAutoStyle.AutoParentStyle;
        ILForm shown = null;
        // MsgBox.Show blocks in a modal loop on this thread. A WinForms timer still ticks inside
        // that loop, so it polls OpenForms for the box, checks it and clicks the visible button
        // whose text starts with 否. The timer stops once the box is found.
        var timer = new System.Windows.Forms.Timer { Interval = 300 };
        timer.Tick += (s, e) =>
        {
            shown = Application.OpenForms.OfType<MsgBox>().FirstOrDefault();
            if (shown == null) return;
            timer.Stop();
            Assert.Same(owner.Renderer, shown.Renderer);
            shown.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<ILButton>().First(b => b.Visible && b.Text.StartsWith("否")).PerformClick();
        };
        timer.Start();
        try
        {
            var result = MsgBox.Show(owner, "要继续吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            Assert.NotNull(shown);
            Assert.Equal(DialogResult.No, result);
        }
        finally { timer.Dispose(); owner.Close(); owner.Dispose(); }
    }

    [Fact]
    public void ItemsAddCheckAndRemoveKeepCollectionsIndexesAndEvents()
    {
        var list = NewList("a", "b", "c", "d");
        var checkEvents = new List<ILCheckChangedEventArgs>();
        list.CheckedChanged += (s, e) => checkEvents.Add(e);
        var b = list.Items[1];
        var c = list.Items[2];

        b.Checked = true;
        Assert.Single(checkEvents);
        Assert.Equal(new[] { b }, list.CheckedItems.Cast<ILListItem>());
        // Adding the whole item range raises a single CheckedChanged, whose NewCheckedItems holds
        // all four items, b included.
        list.CheckedItems.AddRange(list.Items);
        Assert.Equal(2, checkEvents.Count);
        Assert.Equal(4, checkEvents[1].NewCheckedItems.Length);
        Assert.True(list.Items.All(i => i.Checked));

        c.Selected = true;
        // Removing c clears its checked and selected state and renumbers the rest: a, b and d
        // become 0, 1 and 2. The item at index 2 is also the third control of the items' panel.
        list.Items.Remove(c);
        Assert.False(c.Checked);
        Assert.False(c.Selected);
        Assert.Equal(0, list.SelectedItems.Count);
        Assert.Equal(new[] { "a", "b", "d" }, list.CheckedItems.Cast<ILListItem>().Select(i => i.Text));
        Assert.Equal(new[] { 0, 1, 2 }, list.Items.Select(i => i.Index));
        Assert.Same(list.Items[2], list.Items[2].Parent.Controls[2]);

        list.CheckedItems.Clear();
        Assert.True(list.Items.All(i => !i.Checked));
        Assert.Equal(0, list.CheckedItems.Count);
    }

    [Fact]
    public void SelectingReplacesTheSelectionAndRaisesSelectedChanged()
    {
        var list = NewList("a", "b", "c");
        var events = new List<ILSelectChangedEventArgs>();
        list.SelectedChanged += (s, e) => events.Add(e);
        ILListItem a = list.Items[0], b = list.Items[1], c = list.Items[2];

        a.Selected = true;
        // The list is single-select, so selecting c unselects a. The second event carries a as old
        // and c as new.
        c.Selected = true;
        Assert.False(a.Selected);
        Assert.Equal(new[] { c }, list.SelectedItems.Cast<ILListItem>());
        Assert.Equal(2, events.Count);
        Assert.Equal(new[] { a }, events[1].OldSelectedItems);
        Assert.Equal(new[] { c }, events[1].NewSelectedItems);

        // The drag-select path hands over a detached collection.
        list.MultiSelect = true;
        list.SelectedItems = (ILListSelectionCollection)new List<ILListItem> { a, b };
        Assert.Equal(new[] { a, b }, events.Last().NewSelectedItems);
        Assert.True(a.Selected && b.Selected && !c.Selected);
        Assert.Equal(new[] { a, b }, list.SelectedItems.Cast<ILListItem>());
    }

    [Fact]
    public void RemovingAColumnOrSubItemRemovesOnlyItsOwnControl()
    {
        var list = NewList();
        ILListColumn a = list.Columns.Add("a"), b = list.Columns.Add("b"), c = list.Columns.Add("c");
        var header = a.Parent;
        // Removing a column detaches only that column. The header control stays, with c moved to
        // index 0.
        list.Columns.Remove(b);
        Assert.Null(b.Parent);
        list.Columns.RemoveAt(0);
        Assert.Null(a.Parent);
        Assert.Same(header, c.Parent);
        Assert.Equal(0, c.Index);
        list.Columns.Clear();
        // After Clear, the header still holds its one CheckBox but no columns.
        Assert.Single(header.Controls.OfType<CheckBox>());
        Assert.Empty(header.Controls.OfType<ILListColumn>());

        var item = list.Items.Add(new[] { "row", "x", "y" });
        var box = new TextBox();
        item.SubItems[1].AddControl(box);
        // Sub item 0 is removed while the box belongs to sub item 1. The box stays in the row (its
        // Parent is the item), and the remaining sub item is renumbered to 0.
        item.SubItems.RemoveAt(0);
        Assert.Same(item, box.Parent);
        Assert.Equal(0, item.SubItems[0].Index);
    }

    // Holds or lets go of Shift and Ctrl in Mono's X11 key state, which Control.ModifierKeys reads.
    static void Hold(Keys keys)
    {
        // Needs Mono's X11 driver: elsewhere Type.GetType returns null and the next call throws.
        // Slots 0x10 and 0x11 are the Windows virtual-key codes for Shift and Control, and a high
        // bit of 0x80 marks a key as down.
        var kb = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms").GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var state = (byte[])kb.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kb);
        state[0x10] = (byte)((keys & Keys.Shift) != 0 ? 0x80 : 0);
        state[0x11] = (byte)((keys & Keys.Control) != 0 ? 0x80 : 0);
    }

    /// <summary>
    /// Each listed index is toggled with Ctrl held. An index listed twice ends unselected: for 1,
    /// 2, 3, 3, rows 1 and 2 stay selected and row 3 is selected and then unselected. The last
    /// index toggled is the anchor for a later Shift press.
    /// </summary>
    static ILList NewMultiList(int n, params int[] ctrlClicks)
    {
        var list = NewList(Enumerable.Range(0, n).Select(i => i.ToString()).ToArray());
        list.MultiSelect = true;
        Hold(Keys.Control);
        try { foreach (var i in ctrlClicks) list.Items[i].Selected = !list.Items[i].Selected; }
        finally { Hold(Keys.None); }
        return list;
    }

    /// <summary>
    /// Also checks that SelectedItems lists the selected rows in row order before returning their
    /// indexes.
    /// </summary>
    static int[] ShiftClick(ILList list, int index)
    {
        Hold(Keys.Shift);
        try { list.Items[index].Selected = true; }
        finally { Hold(Keys.None); }
        Assert.Equal(list.Items.Where(i => i.Selected), list.SelectedItems.Cast<ILListItem>());
        return list.SelectedItems.Cast<ILListItem>().Select(i => i.Index).ToArray();
    }

    [Fact]
    public void ShiftClickSelectsFromTheAnchorAndUnselectsTheRest()
    {
        // Selected 0, 4, 5 and then 2, the anchor; below it and above it.
        Assert.Equal(new[] { 2, 3 }, ShiftClick(NewMultiList(6, 0, 4, 5, 2), 3));
        Assert.Equal(new[] { 1, 2 }, ShiftClick(NewMultiList(6, 0, 4, 5, 2), 1));
        // The anchor unselected again leaves none: the range starts at the first row.
        Assert.Equal(new[] { 0 }, ShiftClick(NewMultiList(6, 1, 2, 3, 3), 0));
    }

    [Fact]
    public void SettingTheSelectionRaisesOneEventWithTheOldItems()
    {
        var list = NewMultiList(4, 0, 1);
        var events = new List<ILListItem[]>();
        list.SelectedChanged += (s, e) => events.Add(e.OldSelectedItems);
        // Replacing rows 0 and 1 with row 3 raises exactly one event, which lists both old rows.
        list.SelectedItems = (ILListSelectionCollection)new List<ILListItem> { list.Items[3] };
        Assert.Equal(new[] { list.Items[0], list.Items[1] }, events.Single());
    }

    [Fact]
    public void CollectionsFindNoEntryOfAnotherRowListOrOneRemoved()
    {
        var list = NewList("a", "b");
        ILListItem a = list.Items[0], b = list.Items[1];
        b.Checked = b.Selected = true;
        list.Items.Remove(a);
        // A removed row is no longer found in SelectedItems. Removing it through IList from
        // CheckedItems, or removing it from Items a second time, changes nothing, so b alone
        // remains.
        Assert.False(list.SelectedItems.Contains(a));
        ((System.Collections.IList)list.CheckedItems).Remove(a);
        Assert.Equal(new[] { b }, list.CheckedItems.Cast<ILListItem>());
        list.Items.Remove(a);
        Assert.Equal(new[] { b }, list.Items);

        ILListItem r1 = list.Items.Add(new[] { "r1", "x", "y" }), r2 = list.Items.Add(new[] { "r2", "x", "y" });
        // A sub item of r2 is not in r1's collection, so removing it leaves r1's count unchanged.
        r1.SubItems.Remove(r2.SubItems[1]);
        Assert.Equal(2, r1.SubItems.Count);
        var other = NewList();
        other.Columns.Add("p");
        var q = other.Columns.Add("q");
        ILListColumn c0 = list.Columns.Add("c0"), c1 = list.Columns.Add("c1");
        // q belongs to another list, so removing it here leaves c0 and c1 in place.
        list.Columns.Remove(q);
        Assert.Equal(new[] { c0, c1 }, list.Columns.Cast<ILListColumn>());
    }

    [Fact]
    public void SubItemControlHiddenBeyondTheColumnsShowsAgainWhenItsColumnReturns()
    {
        var form = new Form { ClientSize = new Size(400, 300) };
        var list = NewList();
        form.Controls.Add(list);
        ILListColumn c0 = list.Columns.Add("c0"), c1 = list.Columns.Add("c1");
        var item = list.Items.Add(new[] { "row", "x" });
        var box = new TextBox();
        item.SubItems[0].AddControl(box);
        form.Show();
        try
        {
            Pump(200);
            // With c1 gone, the box of sub item 0 has no column left and is hidden at layout.
            // Adding a column again shows it, lined up with column 0's right edge, less the row
            // panel's left margin.
            list.Columns.Remove(c1);
            item.PerformLayout();
            Assert.False(box.Visible);
            list.Columns.Add("c1");
            item.PerformLayout();
            Assert.True(box.Visible);
            Assert.Equal(c0.Width - item.Parent.Margin.Left, box.Left - box.Margin.Left);
        }
        finally { form.Close(); form.Dispose(); }
    }

    /// <summary>
    /// Calls the first non-public instance method with the given name and argument count, and drops
    /// the method's return value. It returns args[0] after the call, so a ref argument such as a
    /// Message comes back as the method left it.
    /// </summary>
    static object CallHidden(object target, string name, params object[] args)
    {
        var m = target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance).First(x => x.Name == name && x.GetParameters().Length == args.Length);
        m.Invoke(target, args);
        return args.Length > 0 ? args[0] : null;
    }

    [Fact]
    public void SelectorTakesNonControlMembersAndDeselectingKeepsTabsInPlace()
    {
        // A style holder that is no Control stands for the lone active colour.
        var tabs = new Simple.Forms.Drawing.ISControl[] { new ISControlStatus { GradientStart = Color.Red }, new SButton { GradientStart = Color.Gray }, new SButton { GradientStart = Color.Gray } };
        var built = new Bus.Utils.SControlSelector(tabs);
        Assert.Same(tabs[0], built.ActiveControl);

        var selector = new Bus.Utils.SControlSelector { OffsetPosition = new Point(0, -2) };
        var a = new SButton { Location = new Point(10, 10) };
        var b = new SButton { Location = new Point(100, 10) };
        selector.Add(a);
        selector.Add(b);
        // OffsetPosition (0, -2) lifts the active button by 2 pixels, from 10 to 8. Clearing the
        // selection and activating b puts a back at 10 and lifts b instead.
        selector.ActiveSelect(a);
        Assert.Equal(8, a.Top);
        selector.ActiveControl = null;
        Assert.Null(selector.ActiveControl);
        selector.ActiveSelect(b);
        Assert.Equal(10, a.Top);
        Assert.Equal(8, b.Top);
    }

    [Fact]
    public void GetZoomFitsTheSizeInsideTheTarget()
    {
        // The size is scaled by the smaller of the two ratios and centred in the target. For
        // 200x100 into 100x100, the scale is min(0.5, 1) = 0.5, giving 100x50 at y = (100 - 50) /
        // 2 = 25. For 200x100 into 400x100, the scale is 1, giving x = (400 - 200) / 2 = 100. For
        // 100x200 into 100x400, the scale is 1 and y = 100.
        Assert.Equal(new Rectangle(0, 25, 100, 50), new Rectangle(0, 0, 100, 100).GetZoom(new Size(200, 100)));
        Assert.Equal(new Rectangle(100, 0, 200, 100), new Rectangle(0, 0, 400, 100).GetZoom(new Size(200, 100)));
        Assert.Equal(new Rectangle(0, 100, 100, 200), new Rectangle(0, 0, 100, 400).GetZoom(new Size(100, 200)));
    }

    [Fact]
    public void FormDragMoveOffLeavesALeftPressToTheForm()
    {
        var form = new ILForm { StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), ClientSize = new Size(400, 300), FormDragMove = false };
        int downs = 0;
        form.MouseDown += (s, e) => downs++;
        form.Show();
        try
        {
            Pump(200);
            var p = form.PointToClient(Control.MousePosition);
            // 0x0201 is the Win32 left-button-down message, with wParam 1 for the left button and
            // lParam packing y in the high 16 bits and x in the low 16. With FormDragMove off, the
            // press must reach MouseDown once.
            CallHidden(form, "WndProc", Message.Create(form.Handle, 0x0201, (IntPtr)1, (IntPtr)((p.Y << 16) | (p.X & 0xFFFF))));
            Assert.Equal(1, downs);
        }
        finally { form.Close(); form.Dispose(); }
    }

    [Fact]
    public void ScrollbarKeepsItsPositionInRangeAndItsThumbInTheTrack()
    {
        var bar = new ILScrollbar { Size = new Size(16, 102) };
        var events = new List<float>();
        bar.ScrollEvent += (s, e) => events.Add(e.NewValue);
        var thumb = typeof(ILScrollbar).GetField("_moveBar", BindingFlags.NonPublic | BindingFlags.Instance);

        // Content shorter than the view leaves nothing to scroll.
        bar.ScrollInfo = new ILScrollInfo(100, 50);
        bar.ScrollPostion += 30;
        // Content of 50 inside a view of 100 leaves a range of zero, so adding 30 keeps the
        // position at 0.
        Assert.Equal(0, bar.ScrollPostion);

        // View 100 of 400 on a track of 73 and then 173: the thumb is a quarter of it.
        bar.ScrollInfo = new ILScrollInfo(100, 400);
        bar.Size = new Size(16, 202);
        // The thumb takes view over content of the track: 173 × 100 / 400 = 43.25, stored as 43.
        Assert.Equal(43f, ((RectangleF)thumb.GetValue(bar)).Height);

        // Shorter content pulls a position past its end back and reports it.
        bar.ScrollPostion = 280;
        // The largest position is content less view: 300 - 100 = 200. 280 is pulled back to 200,
        // and ScrollEvent reports 200.
        bar.ScrollInfo = new ILScrollInfo(100, 300);
        Assert.Equal(200, bar.ScrollPostion);
        Assert.Equal(200, events.Last());
    }

    [Fact]
    public void AsyncScrollRaisesItsEventOnTheUiThread()
    {
        var form = new Form { ClientSize = new Size(100, 200) };
        var bar = new ILScrollbar { Size = new Size(16, 200), AsyncScroll = true };
        form.Controls.Add(bar);
        form.Show();
        var threads = new List<int>();
        bar.ScrollEvent += (s, e) => threads.Add(Thread.CurrentThread.ManagedThreadId);
        try
        {
            bar.ScrollInfo = new ILScrollInfo(200, 1000);
            bar.ScrollPostion = 300;
            Pump(400);
            // Exactly one event must arrive after the pump, on the thread that created the form.
            Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, threads);
        }
        finally { form.Close(); form.Dispose(); }
    }

    [Fact]
    public void UserControlPaintsWithNoWidthOrNoHeight()
    {
        // The test passes if painting with zero width or zero height throws nothing.
        using (var bmp = new Bitmap(20, 20))
        using (var g = Graphics.FromImage(bmp))
            foreach (var size in new[] { new Size(0, 20), new Size(20, 0) })
                CallHidden(new ILUserControl { Size = size }, "OnPaintBackground", new PaintEventArgs(g, new Rectangle(0, 0, 20, 20)));
    }

    [Fact]
    public void MatchTextBoxAcceptsRequiredTextAndLetsClipboardKeysThrough()
    {
        var box = new MatchTextBox { MustInput = true, Text = "有内容" };
        Assert.True(box.IsMatch);
        box.Text = "";
        Assert.False(box.IsMatch);

        var digits = new MatchTextBox(@"^\d*$") { Text = "12" };
        // 3, 22, 24 and 26 are the ASCII control codes sent with Ctrl+C, Ctrl+V, Ctrl+X and
        // Ctrl+Z. 258 is the Win32 character message. Those keys keep message 258 and pass
        // through, while 'x' fails ^\d*$ and its message comes back as 0.
        foreach (var c in new[] { 3, 22, 24, 26, 'x' })
        {
            var m = (Message)CallHidden(digits, "ProcessKeyMessage", Message.Create(digits.Handle, 258, (IntPtr)c, IntPtr.Zero));
            Assert.Equal(c == 'x' ? 0 : 258, m.Msg);
        }
    }

    [Fact]
    public void TextAboveImageGetsTheSpaceAboveTheImage()
    {
        var btn = new SButton { Size = new Size(80, 60), Image = new Bitmap(18, 18), TextImageRelation = TextImageRelation.TextAboveImage };
        var rects = new object[2];
        // The method fills its two out arguments into the array. With text above the image, the
        // first rectangle starts where the second ends.
        typeof(SButton).GetMethod("CalculateRect", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(btn, rects);
        Assert.Equal(((Rectangle)rects[0]).Top, ((Rectangle)rects[1]).Bottom);
    }
}
