/*
 * Hosts an owner-drawn list box in which each item paints a bold title and, optionally, indented
 * description lines beneath it, with alternating row colours and a ring marker on the selected
 * row. MeasureItem and DrawItem share one rule: an item with N description lines is N+1 base rows
 * tall, and DrawItem steps down one slice per line. BeginUpdate and EndUpdate must be paired on
 * the same thread, because the first takes a monitor that only the second releases. CloneItems and
 * CloneItemsData take the same monitor. RulerHelper separately keeps a process-wide list of WGS84
 * points and turns it into window points and a summed path distance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELMENIA
{
    public partial class Multilist : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Written by BeginUpdate and read by EndUpdate to decide whether the saved selection, top
        /// row and horizontal scroll are put back.
        /// </summary>
        private bool _saveState = true;
        private int _savedSelectedIndex = -1;
        private int _savedTopIndex = -1;
        /// <summary>
        /// Held from BeginUpdate until EndUpdate, so CloneItems on another thread waits while a
        /// batch update is running; Monitor is re-entrant, so the updating thread itself can still
        /// clone.
        /// </summary>
        private Object _lock = new Object();
        private int _descriptionLinesIndent = 10;
        private bool _itemsDescriptionsVisible = true;
        /// <summary>
        /// Row backgrounds alternate by index: even rows use this brush and odd rows use
        /// _backBrushTwo.
        /// </summary>
        private SolidBrush _backBrushOne = new SolidBrush(System.Drawing.Color.Honeydew);
        private SolidBrush _backBrushTwo = new SolidBrush(System.Drawing.Color.PapayaWhip);
        private SolidBrush _defaultTextBrush = new SolidBrush(System.Drawing.SystemColors.WindowText);
        private SolidBrush _selectedItemBackBrush = new SolidBrush(System.Drawing.Color.Gray);
        private SolidBrush _selectedTextBrush = new SolidBrush(System.Drawing.Color.White);
        private SolidBrush _selectedMarkerBrush = new SolidBrush(System.Drawing.Color.Red);
        /// <summary>
        /// Its Height sets the minimum for ItemHeight and, together with _titleIndent, the size of
        /// the selection marker.
        /// </summary>
        private Font _itemTitleFont = new Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 10.0f, FontStyle.Bold);
        private Font _itemFont = new Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 9.0f, FontStyle.Regular);
        /// <summary>
        /// Pixels left free before the title so the marker fits; description lines start at this
        /// plus _descriptionLinesIndent.
        /// </summary>
        private int _titleIndent = 12;

        /// <summary>
        /// Left-aligned with NoWrap and NoClip, so long text runs past the item rectangle on one
        /// line instead of wrapping.
        /// </summary>
        private static readonly StringFormat _stringFormat;

        static Multilist()
        {
            _stringFormat = new StringFormat();
            _stringFormat.Alignment = StringAlignment.Near;
            _stringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
            _stringFormat.Trimming = StringTrimming.None;
        }

        public Multilist()
        {
            this.InitializeComponent();
        }

        #region methods

        public int AddItem(MultilistItem item)
        {
            return this.list.Items.Add(item);
        }

        public void RemoveItem(MultilistItem item)
        {
            this.list.Items.Remove(item);
        }

        public void RemoveItem(int index)
        {
            this.list.Items.RemoveAt(index);
        }

        public void InsertItem(int index, MultilistItem item)
        {
            this.list.Items.Insert(index, item);
        }

        public bool Contains(MultilistItem item)
        {
            return this.list.Items.Contains(item);
        }

        public int IndexOf(MultilistItem item)
        {
            return this.list.Items.IndexOf(item);
        }

        /// <summary>
        /// Makes a shallow copy under the lock: the list is new, but it holds the same item
        /// objects, each cast to MultilistItem.
        /// </summary>
        public List<MultilistItem> CloneItems()
        {
            lock (_lock)
            {
                List<MultilistItem> items = new List<MultilistItem>(this.Items.Count);
                foreach (PELMENIA.MultilistItem i in this.Items)
                {
                    items.Add(i);
                }

                return items;
            }
        }


        /// <summary>
        /// Gathers each item's data field, in display order, under the same lock as CloneItems.
        /// </summary>
        public List<object> CloneItemsData()
        {
            lock (_lock)
            {
                List<object> items = new List<object>(this.Items.Count);
                
                foreach (PELMENIA.MultilistItem i in this.Items)
                {
                    items.Add(i.data);
                }

                return items;
            }
        }
 
        #endregion

        #region wrappers of methods
        public System.Windows.Forms.ListBox.ObjectCollection Items
        {
            get { return list.Items; }
        }

        public void Clear()
        {
            this.list.Items.Clear();
        }

        public void BeginUpdate()
        {
            this.BeginUpdate(true);
        }

        /// <summary>
        /// Enters the monitor and leaves it held; each call must be matched by EndUpdate on the
        /// same thread, or other threads calling the clone methods block for good.
        /// </summary>
        public void BeginUpdate(bool save_state)
        {
            Monitor.Enter(_lock);

            this.list.BeginUpdate();
            this._saveState = save_state;
            if (save_state)
            {
                _savedSelectedIndex = this.list.SelectedIndex;
                _savedTopIndex = this.list.TopIndex;
                // The horizontal scroll position is saved inside ListBoxEx and restored by
                // restore_hscroll in EndUpdate.
                this.list.save_hscroll();
            }
        }

        public void EndUpdate()
        {
            try
            {
                if (_saveState)
                {
                    // Restores only while the saved index is still in range: a saved index of 5
                    // with 3 items left is skipped, and a saved -1 passes the check and clears the
                    // selection.
                    if (this.list.Items.Count > this._savedSelectedIndex)
                    {
                        this.list.SelectedIndex = this._savedSelectedIndex;
                    }
                    if (this.list.Items.Count > this._savedTopIndex)
                    {
                        this.list.TopIndex = this._savedTopIndex;
                    }
                    this.list.restore_hscroll();
                }

                // Runs after the restore, so the list repaints once with the restored selection
                // and position.
                this.list.EndUpdate();

            }
            finally
            {
                // In finally, so the monitor is released even if restoring the selection throws.
                Monitor.Exit(_lock);
            }
        }
        #endregion

        #region properties
        [System.ComponentModel.Category("Behavior")]
        public int ItemsCount 
        {
            get { return this.list.Items.Count; }
        }

        [System.ComponentModel.Category("Behavior")]
        public int SelectedIndex
        {
            get { return this.list.SelectedIndex; }
            set { this.list.SelectedIndex = value; }
        }

        public MultilistItem SelectedItem
        {
            get 
            {
                // Returns null when nothing is selected; otherwise the selected object is cast to
                // MultilistItem.
                if (this.list.SelectedItem == null) return null;
                
                return (MultilistItem)this.list.SelectedItem; 
            }
        }

        [System.ComponentModel.Category("Advanced")]
        public int HorizontalExtent
        {
            // Reports 0 whenever the scrollbar is off, whatever extent the list itself stores.
            get { return this.list.HorizontalScrollbar ? this.list.HorizontalExtent : 0; }
            set 
            { 
                this.list.HorizontalExtent = value;
                // A value of 0 hides the horizontal scrollbar and any other value shows it, so
                // setting 0 reads back as 0.
                this.list.HorizontalScrollbar = (value == 0) ? false : true;
            }
        }

        [System.ComponentModel.Category("Advanced")]
        public bool ItemsDescriptionsVisible 
        {
            get { return this._itemsDescriptionsVisible; }
            set 
            {
                this._itemsDescriptionsVisible = value;
                // DrawItem reads this flag on the repaint, and MeasureItem reads it for every
                // height it measures afterwards.
                this.list.Refresh();
            }
        }

        [System.ComponentModel.Category("Advanced")]
        public Color BackColorOne
        {
            get { return this._backBrushOne.Color; }
            // Changes the shared brush in place without repainting, so the new colour appears on
            // the next redraw.
            set { this._backBrushOne.Color = value; }
        }

        [System.ComponentModel.Category("Advanced")]
        public Color BackColorTwo
        {
            get { return this._backBrushTwo.Color; }
            set { this._backBrushTwo.Color = value; }
        }

        [System.ComponentModel.Category("Advanced")]
        public Color  DefaultTextColor
        {
            get { return this._defaultTextBrush.Color; }
            set { this._defaultTextBrush.Color = value; }
        }

        [System.ComponentModel.Category("Advanced")]
        public Color  SelectedItemBackColor
        {
            get { return this._selectedItemBackBrush.Color; }
            set { this._selectedItemBackBrush.Color = value; }
        }

        [System.ComponentModel.Category("Advanced")]
        public Color  SelectedTextColor
        {
            get { return this._selectedTextBrush.Color; }
            set { this._selectedTextBrush.Color = value; }
        }

        [System.ComponentModel.Category("Advanced")]
        public Color  SelectedMarkerColor
        {
            get { return this._selectedMarkerBrush.Color; }
            set { this._selectedMarkerBrush.Color = value; }
        }

        [System.ComponentModel.Category("Advanced")]
        public Font ItemTitleFont 
        {
            get { return this._itemTitleFont; }
            set { this._itemTitleFont = value; }
        }
        [System.ComponentModel.Category("Advanced")]
        public Font ItemFont
        {
            get { return this._itemFont; }
            set { this._itemFont = value; }
        }
        [System.ComponentModel.Category("Advanced")]
        public int ItemHeight
        {
            get 
            {
                // The getter itself can change the list: with a title font 16 px high and an
                // ItemHeight of 13, it raises ItemHeight to 16 and returns 16.
                if (this.list.ItemHeight < this._itemTitleFont.Height)
                {
                    this.list.ItemHeight = _itemTitleFont.Height;
                }
                return this.list.ItemHeight; 
            }
            set 
            {
                // Values below the title font height are raised to it.
                this.list.ItemHeight = value < this._itemTitleFont.Height ? _itemTitleFont.Height : value;
            }
        }
        [System.ComponentModel.Category("Advanced")]
        public int DescriptionLinesIndent { 
            get { return this._descriptionLinesIndent; }
            // Out-of-range values do not clamp to the nearest bound; they fall back to 10, so both
            // -5 and 1500 become 10.
            set { this._descriptionLinesIndent = (value < 0 || value > 1000) ? 10 : value; }
        }
        #endregion

        #region Painting

        private void list_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // Ignores draw requests for an index outside the current items.
            if (e.Index < 0 || e.Index >= this.list.Items.Count) return;

            MultilistItem item = (PELMENIA.MultilistItem)this.list.Items[e.Index];
            // A null entry is drawn as an empty title, and a null title is replaced with
            // String.Empty on the stored item itself.
            if (item == null) item = new MultilistItem(String.Empty);
            if (item.title == null) item.title = String.Empty;

            Rectangle itemrect = e.Bounds, itemrect_title = e.Bounds;
            itemrect_title.X += _titleIndent;

            // title writing
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                e.Graphics.FillRectangle(this._selectedItemBackBrush, itemrect);
                //draw selected title marker
                int marker_size = (_itemTitleFont.Height < _titleIndent ? _itemTitleFont.Height : _titleIndent) - 2;
                draw_marker(e.Graphics, this._selectedMarkerBrush, 
                    itemrect.X + 1, 
                    itemrect.Y + (_itemTitleFont.Height - marker_size)/2 - 1,
                    marker_size,
                    marker_size);
                e.Graphics.DrawString(item.title, this._itemTitleFont, this._selectedTextBrush, itemrect_title, _stringFormat);
            }
            else
            {
                e.Graphics.FillRectangle(e.Index % 2 == 0 ? this._backBrushOne : this._backBrushTwo, itemrect);
                e.Graphics.DrawString(item.title, this._itemTitleFont, this._defaultTextBrush, itemrect_title, _stringFormat);
            }
            //end title writing

            //draw items descriptions
            if (!_itemsDescriptionsVisible) return;
            
            if (item.desc != null && item.desc.Count > 0)
            {
                // Each line moves down by Bounds.Height / (lines + 1); because MeasureItem made
                // the row (lines + 1) base rows tall, the step is one base row. For example, 2
                // lines at 16 px give a 48 px row and steps of 16.
                for (int i = 1; i <= item.desc.Count; ++i )
                {
                    DescItem idesc = item.desc[i - 1];
                    if (idesc == null) continue;

                    // X is set to an absolute position of _titleIndent + _descriptionLinesIndent
                    // (22 px by default), not an offset from Bounds.X.
                    itemrect.X = _titleIndent + _descriptionLinesIndent;
                    itemrect.Y = itemrect.Y + e.Bounds.Height / (item.desc.Count + 1);
                    itemrect.Height = list.ItemHeight;
                    // The width covers only the measured text plus 2 px, so back_brush paints a
                    // strip behind the text, not across the whole row.
                    itemrect.Width = (int)e.Graphics.MeasureString(idesc.text, e.Font).Width + 2;

                    if (idesc.text == null) idesc.text = String.Empty;

                    // An item's own text_brush wins; otherwise the colour follows the row's
                    // selected state.
                    Brush b = idesc.text_brush;
                    if (b == null)
                    {
                        b = (e.State & DrawItemState.Selected) == DrawItemState.Selected ? this._selectedTextBrush : this._defaultTextBrush;
                    }
                    if (idesc.back_brush != null)
                    {
                        e.Graphics.FillRectangle(idesc.back_brush, itemrect);
                    }

                    // Description text uses the list's font from the event arguments, not the
                    // title font.
                    e.Graphics.DrawString(idesc.text, e.Font, b, itemrect, _stringFormat);
                }
            }
        }

        /// <summary>
        /// Fills an ellipse with the selected-text brush, then an ellipse inset 2 px on each side
        /// with the marker brush, which leaves a ring; size 10 gives a 6 px inner disc.
        /// </summary>
        private void draw_marker(System.Drawing.Graphics gfx, SolidBrush brush, int x, int y, int width, int height)
        {
            SmoothingMode oldsm = gfx.SmoothingMode;
            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            gfx.FillEllipse(this._selectedTextBrush, new Rectangle(x, y, width, height));
            gfx.FillEllipse(this._selectedMarkerBrush, new Rectangle(x + 2, y + 2, width - 4, height - 4));
            // Restores the caller's smoothing mode so the text drawn afterwards is unaffected.
            gfx.SmoothingMode = oldsm;
        }


        private void list_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= this.list.Items.Count) return;

            MultilistItem item = (PELMENIA.MultilistItem)this.list.Items[e.Index];
            if (item == null) return;

            if (item.desc != null && item.desc.Count > 0)
            {
                // Height is (visible lines + 1) times the default: 3 lines at 16 px give 64 px, or
                // 16 px when descriptions are hidden; items with no lines keep the default height.
                e.ItemHeight = ((_itemsDescriptionsVisible ? item.desc.Count : 0) + 1) * e.ItemHeight;
            }
        }
        #endregion

        #region Events

        private void list_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_on_mouse_up != null)
            {
                // Forwards the event with this control as sender, not the inner list.
                _on_mouse_up(this, e);
            }
        }
        private void list_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
	        // A right-click first selects the row under the pointer, so handlers of the later
	        // mouse-up see that row as SelectedIndex; IndexFromPoint gives -1 over empty space,
	        // and the selection is then left unchanged.
	        if (e.Button == MouseButtons.Right)
	        {
		        int idx = this.list.IndexFromPoint(e.X, e.Y);
		        if (idx > -1)
		        {
		    	    this.list.SelectedIndex = idx;
		        }
	        }
        }

        private void list_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_on_select != null)
            {
                // Also fires when the selection changes through code, such as EndUpdate restoring
                // it or SelectedIndex being set.
                _on_select(this, new multilist_item_event(this.list.SelectedIndex));
            }
        }
        //events
        public delegate void on_select_event_handler(object sender, multilist_item_event e);
        /// <summary>
        /// Handlers are stored in private delegate fields through explicit add and remove
        /// accessors.
        /// </summary>
        private on_select_event_handler _on_select;      
        [System.ComponentModel.Category("Behavior")]
        public event on_select_event_handler on_select
        {
            add { _on_select += value; }
            remove { _on_select -= value; }
        }
        private System.Windows.Forms.MouseEventHandler _on_mouse_up;      
        [System.ComponentModel.Category("Mouse")]
        public event System.Windows.Forms.MouseEventHandler on_mouse_up
        {
            add { _on_mouse_up += value; }
            remove { _on_mouse_up -= value; }
        }
        #endregion
    }

    public static class RulerHelper
    {
        /// <summary>
        /// A single static list, shared by every caller in the process, holding the ruler's points
        /// in the order they were added.
        /// </summary>
        static List<WGS84Point> m_ruler_wgs_points = new List<WGS84Point>();

        public static void Clear()
        {
            m_ruler_wgs_points.Clear();
            // Disables the clear-ruler button through Program.MF whenever the points are cleared.
            Program.MF.ts_enable_clear_rule_button(false);
        }
        public static void AddWGS84Point(WGS84Point wgs_pt)
        {
            // NaN points are dropped, and in that case the button state is left unchanged.
            if (wgs_pt.IsNaN) return;
            m_ruler_wgs_points.Add(wgs_pt);
            Program.MF.ts_enable_clear_rule_button(true);
        }

        /// <summary>
        /// Returns null, not an empty list, when there are no points; each call converts again
        /// through Program.MF.Map, so the result follows the current map view.
        /// </summary>
        public static List<Point> GetWindowPoints()
        {
            if (m_ruler_wgs_points.Count == 0) return null;

            List<Point> res = new List<Point>();
            foreach (WGS84Point wgs_pt in m_ruler_wgs_points)
            {
                res.Add(Program.MF.Map.WGS84PointToWindowPoint(wgs_pt));
            }
            return res;
        }

        public static double GetDistance()
        {
            // Fewer than two points form no segment, so the distance is 0.
            if (m_ruler_wgs_points.Count < 2) return 0;

            double dist = 0;
            // Adds the distances between consecutive points, so points A, B and C give d(A,B) +
            // d(B,C); the path does not close back to A.
            for (int i = 1; i < m_ruler_wgs_points.Count; ++i)
            {
                dist += MapUtil.CalcDistance(m_ruler_wgs_points[i - 1], m_ruler_wgs_points[i]);
            }
            return dist;
        }
    }
}
