/*
 * A WinForms control that shows rule pairs as a vertical stack of RuleBox controls. Three
 * separator entries (top, middle, bottom) split the list so that rules above the middle one get
 * Position First and rules below it get Position Last. LoadRules builds the _Rules entries,
 * CreateRuleBoxes gives each entry a box with window previews, and RecalcLayout renumbers the
 * entries, positions the boxes and rewrites each rule's Position from where it stands. The control
 * and every box share the same keyboard, mouse and drag handlers, which change the selection or
 * reorder _Rules and then call RecalcLayout. Drag progress is kept in _Drag, the drop target in
 * _Drop, and ResetDragDrop clears both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace TaskbarMaster
{
	public class RulesList : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// SPACE is the vertical gap between boxes and the inset from the right edge; MARGIN is the
		/// left indent of rule boxes, which leaves room for the guide line painted at x = 12.
		/// </summary>
		private const int SPACE = 10;
		private const int MARGIN = 24;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// One list entry; RulePair is null for separators. Index equals the entry's place in
		/// _Rules after RecalcLayout, and the Y values are content coordinates that ignore
		/// scrolling and are used to find drop targets.
		/// </summary>
		private class Data {
			public int Index { get; set; }
			public RulePair RulePair { get; set; }
			public RuleBox RuleBox { get; set; }			
			public int Y_Before { get; set; }
			public int Y_Middle { get; set; }
			public int Y_After { get; set; }
			public Data(int index, RulePair rulePair) {
				this.Index = index;
				this.RulePair = rulePair;
				this.RuleBox = null;
				this.Y_Before = 0;
				this.Y_Middle = 0;
				this.Y_After = 0;
			}
		}

		/// <summary>
		/// In display order; after LoadRules, element 0 is the top separator and the last element
		/// is the bottom separator, which the selection, move and drop code rely on.
		/// </summary>
		private List<Data> _Rules = new List<Data>();
		
		public RulesList()
		{
			InitializeComponent();

			// Previews are rebuilt each time AutoMove completes; Dispose removes this handler
			// again.
			AutoMove.Completed += this.InvokeSetBoxBitmaps;

			this.BackColor = Color.AliceBlue;
			this.DoubleBuffered = true;
			
			this.AutoScroll = true;
			this.AutoScrollMargin = new Size(SPACE, SPACE);
		
			this.KeyDown += this.HandlesKeyDown;
			this.KeyPress += this.HandlesKeyPress;
			
			this.MouseClick += this.HandlesMouseClick;
			this.MouseDown += this.HandlesMouseDown;
			this.MouseMove += this.HandlesMouseMove;
			this.MouseUp += this.HandlesMouseUp;

			this.QueryContinueDrag += this.HandlesQueryContinueDrag;
			this.GiveFeedback += this.HandlesGiveFeedback;
			this.AllowDrop = true;
			this.DragOver += this.HandlesDragOver;
			this.DragDrop += this.HandlesDragDrop;
			
			this.Paint += this.HandlesPaint;

			// Layout and focus changes repaint the children too, while scrolling only repaints
			// this control, which redraws the guide line and drop marker.
			this.SizeChanged += (s, e) => this.Invalidate(true);
			this.GotFocus += (s, e) => this.Invalidate(true);
			this.LostFocus += (s, e) => this.Invalidate(true);
			this.Scroll += (s, e) => this.Invalidate(false);
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			base.WndProc(ref m);
		}

		/// <summary>
		/// Deep copies keep callers from changing the rules held here; separators are skipped, so
		/// First rules come out before Last rules, in display order.
		/// </summary>
		public IEnumerable<RulePair> RulePairs {
			get {
				List<RulePair> result = new List<RulePair>();
				foreach (RulesList.Data d in _Rules)
					if (d.RulePair != null)
						result.Add(d.RulePair.CreateDeepCopy());
				return result;
			}
		}
		
		/// <summary>
		/// Returns the stored objects themselves, because SetBoxBitmapsCore matches results to
		/// entries by reference.
		/// </summary>
		private IEnumerable<RulePair> RulePairsNoCopy {
			get {
				List<RulePair> result = new List<RulePair>();
				foreach (RulesList.Data d in _Rules)
					if (d.RulePair != null)
						result.Add(d.RulePair);
				return result;
			}
		}
		
		System.Drawing.Bitmap _ScreenBitmap = null;
		Rectangle _ToolbarRect = Rectangle.Empty;

		/// <summary>
		/// The previous screenshot is disposed before it is replaced; a null screenshot makes every
		/// preview a text label.
		/// </summary>
		void LoadBitmap() {
			if (_ScreenBitmap != null)
				_ScreenBitmap.Dispose();
			_ScreenBitmap = Taskbar.GetBitmap();
			_ToolbarRect = Glob.ToolbarRectangle;
		}
		
		/// <summary>
		/// Example: rules A(First), B(Last), C(First) give top, A, C, middle, B, bottom with
		/// indices 0 to 5. The input is enumerated twice, and the deep copies keep edits away from
		/// the caller's objects.
		/// </summary>
		public void LoadRules(IEnumerable<RulePair> rules) {
			_Rules = new List<Data>();
			
			int index = 0;
			_Rules.Add(new Data(index++, null)); // top
			
			foreach (RulePair pair in rules) {
				if (pair.Position == RulePosition.First) {
					_Rules.Add(new Data(index++, pair.CreateDeepCopy()));
				}
			}
			
			_Rules.Add(new Data(index++, null)); // middle
						
			foreach (RulePair pair in rules) {
				if (pair.Position == RulePosition.Last) {
					_Rules.Add(new Data(index++, pair.CreateDeepCopy()));
				}
			}
			
			_Rules.Add(new Data(index++, null)); // bottom
			
			this.CreateRuleBoxes();
			// Entry 1 is the first First rule, or the middle separator when there is none.
			if (_Rules.Count > 1)
				this.SetSelected(_Rules[1].RuleBox);
		}
		
		/// <summary>
		/// Matches are computed once for all rules, and the old child controls are disposed before
		/// the new boxes are created and given previews.
		/// </summary>
		void CreateRuleBoxes() {
			IEnumerable<AutoMove.Matches> matchesList = AutoMove.GetMatchesList(this.RulePairsNoCopy);

			this.LoadBitmap();
			
			List<Control> oldControls = new List<Control>();
			foreach (Control c in this.Controls)
				oldControls.Add(c);
			this.Controls.Clear();
			foreach (Control c in oldControls)
				c.Dispose();

			List<Control> newControls = new List<Control>();
			foreach (Data d in _Rules) {
				RuleBox box = CreateRuleBox(d);
				SetBoxBitmapsCore(matchesList, d);
				newControls.Add(box);
			}
			
			// update rules
			this.RecalcLayout(true);
			this.Controls.AddRange(newControls.ToArray());
		}
		
		/// <summary>
		/// The box kind follows from the entry's place: index 0 is the top separator, the last
		/// index is the bottom one, and any other null pair is the middle one. Any earlier box of
		/// the entry is disposed.
		/// </summary>
		RuleBox CreateRuleBox(Data d) {
			RuleBox box = null;
			if (d.Index == 0)
				box = new RuleBoxSeparator(SeparatorPlacements.Top);
			else if (d.Index == _Rules.Count - 1) 
				box = new RuleBoxSeparator(SeparatorPlacements.Bottom);
			else if (d.RulePair == null)
				box = new RuleBoxSeparator(SeparatorPlacements.Middle);
			else 
				box = new RuleBox(d.RulePair);
			
			this.InitRuleBox(box);			
			if (d.RuleBox != null)
				d.RuleBox.Dispose();
			d.RuleBox = box;
			return box;
		}
		
		private const int MARGIN_INVERSE = 0;
		/// <summary>
		/// Separators start at the left edge and rule boxes at MARGIN; both end SPACE short of the
		/// right edge and stretch with the control. Because boxes get the same handlers as the
		/// control, the sender in those handlers is either this control or a box.
		/// </summary>
		void InitRuleBox(RuleBox box) {
			box.Parent = this;
			box.Left = box.IsSeparator ? MARGIN_INVERSE : MARGIN;
			box.Width = this.ClientRectangle.Width - SPACE - box.Left;
			
			box.MinimumSize = new Size(200, box.Height);
			
			box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right ;

			box.KeyDown += this.HandlesKeyDown;
			box.KeyPress += this.HandlesKeyPress;
			
			box.MouseClick += this.HandlesMouseClick;
			box.MouseDown += this.HandlesMouseDown;
			box.MouseMove += this.HandlesMouseMove;
			box.MouseUp += this.HandlesMouseUp;

			box.SizeChanged += this.HandlesBoxSizeChanged;
			box.RulePairChanged += this.HandlesRulePairChanged;
		}

		/// <summary>
		/// BeginInvoke runs the refresh on the control's UI thread and needs a window handle, so
		/// nothing happens before the handle exists.
		/// </summary>
		void InvokeSetBoxBitmaps(object sender, EventArgs e) {
			if (this.IsHandleCreated) 
				this.BeginInvoke(new Action(this.SetBoxBitmaps));
		}
		
		/// <summary>
		/// Inside this class the name Action resolves to this parameterless delegate.
		/// </summary>
		delegate void Action();
		
		/// <summary>
		/// Refreshes the previews of the existing boxes without recreating them, then lays out
		/// again, since preview changes can change box heights.
		/// </summary>
		void SetBoxBitmaps() {
			IEnumerable<AutoMove.Matches> matchesList = AutoMove.GetMatchesList(this.RulePairsNoCopy);
			this.LoadBitmap();
			foreach (Data d in _Rules)
				SetBoxBitmapsCore(matchesList, d);
			this.RecalcLayout(true);
		}
		
		/// <summary>
		/// Returns true as soon as any matched window of any rule is hidden.
		/// </summary>
		bool GenerateImages(IEnumerable<AutoMove.Matches> matchesList) {
			foreach (AutoMove.Matches matches in matchesList)
				foreach (DataBase node in matches.Tree.All.Values)
					if (node.IsHidden && node is DataWindow)
						return true;
			return false;
		}

		/// <summary>
		/// Sets the images of a RuleBox.
		/// </summary>
		void SetBoxBitmapsCore(IEnumerable<AutoMove.Matches> matchesList, Data d) {
			// Separators and entries without a box get no previews.
			if (matchesList == null)
				return;
			if (d == null)
				return;
			if (d.RulePair == null)
				return;
			if (d.RuleBox == null)
				return;
			
			// Cleared first, so disabled or unmatched rules end up with no previews.
			d.RuleBox.ClearBitmaps();
			
			AutoMove.Matches ruleMatches = null;
			// Each rule may appear at most once in the match list; a second match with the same
			// reference throws.
			foreach (AutoMove.Matches matches in matchesList)
				if (matches.RulePair == d.RulePair) {
					if (ruleMatches != null)
						throw new ApplicationException("Multiple matching rule pairs");
					ruleMatches = matches;
				}

			if (!d.RulePair.Enabled || ruleMatches == null)
				return;
			
			// If any matched window in any rule is hidden, or there is no screenshot, every preview
			// is drawn as a 120x30 text label of the button text rather than cut from the screenshot.
			bool generateImage = this.GenerateImages(matchesList) || _ScreenBitmap == null;
			
			// Text area inside the 120x30 label: 10 pixels in from the left and vertically centred
			// by LineAlignment.
			RectangleF buttonLocation = new RectangleF(10, 6, 100, 18);
			using (var buttonFormat = !generateImage ? null : new StringFormat() {
				LineAlignment = StringAlignment.Center,
				FormatFlags = StringFormatFlags.NoWrap,
				Trimming = StringTrimming.EllipsisCharacter
			}) {
					
				foreach (Common.INode<DataBase> node in ruleMatches.Tree.All.Nodes) {
					DataBase data = node.Data;
					DataWindow win = data as DataWindow;
					if (win == null)
						continue;
					
					Bitmap bmp = null;
					// Crops the window's screen rectangle out of the screenshot into a bitmap of
					// the same size.
					if (!generateImage) {
						bmp = new Bitmap(data.Rectangle.Width, data.Rectangle.Height);
						using (Graphics gfx = Graphics.FromImage(bmp))
							gfx.DrawImage(_ScreenBitmap, 0, 0, data.Rectangle, GraphicsUnit.Pixel);
					} else {
						bmp = new Bitmap(120, 30);
						using (Graphics gfx = Graphics.FromImage(bmp)) {
							gfx.Clear(Color.Black);
							gfx.DrawString(win.ButtonText, SystemFonts.DialogFont, Brushes.AliceBlue, buttonLocation, buttonFormat);
						}
					}

					// The parent node's data is passed as a DataProcess, or null if it is not one.
					d.RuleBox.AddBitmap((node.Parent.Data as DataProcess), win, bmp);
				}
			}
		}

		/// <summary>
		/// Separators are never removed; the relayout renumbers the remaining entries.
		/// </summary>
		void RemoveRule(Data d) {
			if (d.RuleBox.IsSeparator)
				return;
			_Rules.Remove(d);
			this.Controls.Remove(d.RuleBox);
			d.RuleBox.Dispose();
			this.RecalcLayout(true);
		}
		
		/// <summary>
		/// Boxes first recalculate their own size. Then each entry is renumbered and stacked from
		/// the top. Example with 30-pixel boxes: the first box gets top 10, Y_Before 5, Y_Middle 25
		/// and Y_After 45, and the next one starts at 50.
		/// </summary>
		void RecalcLayout(bool setScrollSize) {
			if (_Rules == null)
				return;
			
			int index = 0;			
			int top = SPACE;
			
			foreach (Data d in _Rules)
				if (d.RuleBox != null)
					d.RuleBox.CalcSize();

			{
				bool isBeforeMiddle = true;
				foreach (Data d in _Rules) {
					d.Index = index++;
					
					if (d.RuleBox.SeparatorPlacement == SeparatorPlacements.Middle)
						isBeforeMiddle = false;
					else if (!d.RuleBox.IsSeparator) {
						// update rules position
						var intended = isBeforeMiddle ? RulePosition.First : RulePosition.Last;
						if (d.RulePair.Position != intended) {
							// A new RulePair with the intended Position replaces the old one, and
							// both the entry and its box are given that same object.
							var newRulePair = new RulePair(intended, d.RulePair);
							d.RulePair = newRulePair;
							d.RuleBox.RulePair = newRulePair;
						}
					}
						
					var box = d.RuleBox;
	
					if (box == null) {
						top += SPACE;
						continue;
					}
					
					// Child positions are relative to the visible area, so the scroll offset is
					// subtracted, while the Y values stay in content coordinates.
					box.Top = top - this.VerticalScroll.Value;
					
					d.Y_Before = top - SPACE / 2;
					d.Y_Middle = top + box.Height / 2;
					d.Y_After = top + box.Height + SPACE / 2;
					
					top += SPACE + box.Height;
				}
				
				_ViewportY = top;
				
				if (setScrollSize)
					SetScrollSize();
			}
		}
		
		int _ViewportY = 0;
		
		void SetScrollSize() {
			this.Invalidate(true);
		}

		void HandlesRulePairChanged(object sender, EventArgs e) {
			RuleBox ruleBox = sender as RuleBox;
			// The box's edited RulePair becomes the entry's. Example: a rule at index 2 with the
			// middle separator at 4 that turns Last is removed, which puts the middle at 3, and is
			// inserted at 4, just below it.
			Data data = this.GetData(ruleBox);
			data.RulePair = ruleBox.RulePair;
			// A changed Position moves the entry across the middle separator, as RecalcLayout
			// would otherwise set the Position back from the side the entry stands on.
			int middle = _Rules.FindIndex(d => d.RuleBox.SeparatorPlacement == SeparatorPlacements.Middle);
			if ((_Rules.IndexOf(data) < middle) != (data.RulePair.Position == RulePosition.First)) {
				_Rules.Remove(data);
				_Rules.Insert(middle, data);
			}
			// Also relays out, which renumbers the entries.
			this.SetBoxBitmaps();
		}

		void HandlesBoxSizeChanged(object sender, EventArgs e) {
			this.RecalcLayout(true);
			this.Invalidate(true);
		}
		
		/// <summary>
		/// Draws the guide line from the bottom of the top separator to the top of the bottom
		/// separator, plus a red drop marker with arrowheads while _Drop.Y is set.
		/// </summary>
		void HandlesPaint(object sender, PaintEventArgs e) {
			if (this.DesignMode) {
				e.Graphics.Clear(Color.PowderBlue);
				return;
			}
			
			using (Pen pen = new Pen(Colours.LineColour, 3))
				e.Graphics.DrawLine(pen, 12, _Rules[0].RuleBox.Bottom, 12, _Rules[_Rules.Count - 1].RuleBox.Top);

			if (_Drop.Y >= 0) {
				int y = _Drop.Y - this.VerticalScroll.Value;
				int left = MARGIN;
				int right = this.ClientRectangle.Right - SPACE;
				e.Graphics.DrawLine(Pens.Red, left, y, right - 1, y);
				e.Graphics.FillPolygon(Brushes.Red, new Point[] { new Point(left, y - 6), new Point(left + 12, y), new Point(left, y + 6) });
				e.Graphics.FillPolygon(Brushes.Red, new Point[] { new Point(right, y - 6), new Point(right - 12, y), new Point(right, y + 6) });
			}
		}

		/// <summary>
		/// Delete and Backspace both delete the selection.
		/// </summary>
		void HandlesKeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
				this.DeleteSelected();
			if (e.KeyCode == Keys.Down)
				this.SelectNext();
			if (e.KeyCode == Keys.Up)
				this.SelectPrev();
		}

		void HandlesKeyPress(object sender, KeyPressEventArgs e) {
		}

		void HandlesClick(object sender, EventArgs e) {
			this.SetSelected(sender as RuleBox);
		}
		
		/// <summary>
		/// A click on the control background has no RuleBox sender, so the selection is cleared.
		/// </summary>
		void HandlesMouseClick(object sender, MouseEventArgs e) {
			this.SetSelected(sender as RuleBox);
		}

		/// <summary>
		/// Only records the entry; the drag itself starts in DoDrag once the pointer has moved far
		/// enough.
		/// </summary>
		void HandlesMouseDown(object sender, MouseEventArgs e) {
			this.StartDrag(sender as RuleBox);
		}
		
		void HandlesMouseMove(object sender, MouseEventArgs e) {
			this.DoDrag();
		}
		
		void HandlesMouseUp(object sender, MouseEventArgs e) {
			ResetDragDrop();
		}

		/// <summary>
		/// Searches by reference and returns null when the box is not in the list.
		/// </summary>
		Data GetData(RuleBox box) {
			foreach (Data d in _Rules)
				if (d.RuleBox == box)
					return d;
			return null;
		}

		/// <summary>
		/// Reselecting the current box only repaints; otherwise every child is deselected, and the
		/// new box is selected, focused and scrolled into view.
		/// </summary>
		void SetSelected(RuleBox box) {
			Data prev = this.Selected;
			if (prev == null || prev.RuleBox != box) {
				foreach (RuleBox _box in this.Controls)
					_box.IsSelected = false;
				if (box != null) {
					box.IsSelected = true;
					box.Select();
					this.EnsureVisible(box);
				}
			}
			this.Invalidate(true);
		}

		/// <summary>
		/// Throws if more than one box is selected.
		/// </summary>
		Data Selected {
			get {
				Data result = null;
				foreach (Data _d in _Rules)
					if (_d.RuleBox.IsSelected) {
						if (result != null)
							throw new ApplicationException("Multiple selected boxes");
						result = _d;
					}
				return result;
			}
		}
		
		/// <summary>
		/// With nothing selected it starts from the bottom separator and steps over it. A separator
		/// is skipped by one step, so from index 1 the top separator itself is selected, as there
		/// is nothing above it.
		/// </summary>
		void SelectPrev() {
			if (_Rules.Count == 0)
				return;

			Data selected = this.Selected;
			int index = -1;
			if (selected == null)
				index = _Rules.Count - 1;
			else
				index = selected.Index - 1;
			if (index < 0)
				return;
				
			Data _new = _Rules[index];
			if (_new.RuleBox.IsSeparator && index - 1 >= 0)
				_new = _Rules[index - 1]; 
				
			this.SetSelected(_new.RuleBox);
		}
		
		/// <summary>
		/// Mirrors SelectPrev: with nothing selected it starts from the top separator and steps
		/// past it.
		/// </summary>
		void SelectNext() {
			if (_Rules.Count == 0)
				return;

			Data selected = this.Selected;
			int index = -1;
			if (selected == null)
				index = 0;
			else
				index = selected.Index + 1;
			if (index == _Rules.Count)
				return;
				
			Data _new = _Rules[index];
			if (_new.RuleBox.IsSeparator && index + 1 < _Rules.Count)
				_new = _Rules[index + 1]; 
				
			this.SetSelected(_new.RuleBox);
		}
		
		/// <summary>
		/// The new entry goes at index 1, just below the top separator and so in the First group;
		/// SetBoxBitmaps relays out, which renumbers the entries.
		/// </summary>
		public void NewRule() {
			RulePair newRulePair = new RulePair(false, new RulePair());
			Data d = new Data(1, newRulePair);
			RuleBox box = this.CreateRuleBox(d);
			_Rules.Insert(1, d);
			this.SetBoxBitmaps();
			this.SetSelected(box);
		}
	
		/// <summary>
		/// Entries are collected first because RemoveRule changes _Rules.
		/// </summary>
		public void DeleteSelected() {
			List<Data> toRemove = new List<Data>();
			foreach (Data d in _Rules)
				if (!d.RuleBox.IsSeparator)
				if (d.RuleBox.IsSelected)
					toRemove.Add(d);
			foreach (Data d in toRemove)
				this.RemoveRule(d);
		}
		
		public void MoveSelectedUp() {
			Data selected = this.Selected;
			if (selected == null)
				return;
			// Index 1 is directly below the top separator, and the bottom separator stays last.
			// Moving past the middle separator swaps with it, so the rule switches group.
			if (selected.Index <= 1 || selected.Index >= _Rules.Count - 1)
				return;
			
			// Index still holds the old place because RecalcLayout has not run yet: an entry at 3
			// is reinserted at 2.
			_Rules.Remove(selected);
			_Rules.Insert(selected.Index - 1, selected);
			this.RecalcLayout(true);
			
			EnsureVisible(selected.RuleBox);
		}
		
		public void MoveSelectedDown() {
			Data selected = this.Selected;
			if (selected == null)
				return;
			// Index 0 is the top separator, which stays first. Count - 1 is the bottom separator,
			// so Count - 2 is the lowest place a rule can occupy.
			if (selected.Index <= 0 || selected.Index >= _Rules.Count - 2)
				return;
			
			// After the removal, inserting at the old index plus one puts the entry after the one
			// that followed it.
			_Rules.Remove(selected);
			_Rules.Insert(selected.Index + 1, selected);
			this.RecalcLayout(true);
			
			EnsureVisible(selected.RuleBox);
		}
		
		void EnsureVisible(RuleBox box) {
			if (box == null)
				return;
			this.ScrollControlIntoView(box);
		}
		
		#region drag / drop
		
		/// <summary>
		/// _Drag holds the source entry of a drag started here; _Drop holds the target computed in
		/// HandlesDragOver.
		/// </summary>
		Drag _Drag = new Drag();
		Drop _Drop = new Drop();
		
		void StartDrag(RuleBox box) {
			Data d = GetData(box);
			if (d == null)
				return;
			RulePair rulePair = d.RulePair;
			// Separators cannot be dragged.
			if (rulePair == null) // is a separator
				return;
			
			this.ResetDragDrop();
			_Drag.Data = d;
		}
		
		void DoDrag() {
			if (_Drag.Data == null)
				return;
			// Mono delivers mouse moves while DoDragDrop runs; a second drag must not start then.
			if (_Drag.IsDragging)
				return;
			
			if (!_Drag.IsDragging) {
				// A rectangle of the system drag size, centred on the first move position, is
				// saved; the drag starts only once the pointer leaves it.
				if (_Drag.SourceRect == null) { // save rectangle we may have to leave
					Point location = this.PointToClient(Control.MousePosition);
					Size dragSize = SystemInformation.DragSize;
					_Drag.SourceRect = new Rectangle(new Point(location.X - dragSize.Width / 2, location.Y - dragSize.Height / 2), dragSize);
				}
			}
			if (_Drag.SourceRect != null)
				if (((Rectangle)_Drag.SourceRect).Contains(this.PointToClient(Control.MousePosition)))
					// still within drag rect, therefore not ready to perform drag
					return;

			_Drag.SourceRect = null;
			_Drag.IsDragging = true;
			// The RulePair object itself is the drag data, which HandlesDragOver checks for.
			DragDropEffects effect = this.DoDragDrop(_Drag.Data.RulePair, DragDropEffects.All);
			// Mono returns from DoDragDrop before the drop itself is handled: wait for it a moment.
			for (int wait = 0; wait < 20 && effect != DragDropEffects.None && !_Drag.HasBeenMoved; wait++) {
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			// A Move that HandlesDragDrop did not carry out here, because the drop happened
			// elsewhere, removes the rule from this list.
			if (!_Drag.HasBeenMoved && (effect & DragDropEffects.Move) > 0)
				RemoveRule(_Drag.Data);
			
			this.ResetDragDrop();
		}
		
		void HandlesQueryContinueDrag(object sender, QueryContinueDragEventArgs e) {
			// Escape cancels the drag.
			if (e.EscapePressed) {
				e.Action = DragAction.Cancel;
			}
		}
		
		/// <summary>
		/// The first feedback event marks the dragged box and repaints once.
		/// </summary>
		void HandlesGiveFeedback(object sender, GiveFeedbackEventArgs e) {
			RuleBox box = _Drag.Data.RuleBox;
			if (!box.IsBeingDragged) {
				box.IsBeingDragged = true;
				this.Invalidate(true);
			}
		}
		
		/// <summary>
		/// Data that is not a RulePair is refused.
		/// </summary>
		void HandlesDragOver(object sender, DragEventArgs e) {
			if (!e.Data.GetDataPresent(typeof(RulePair))) {
				e.Effect = DragDropEffects.None;
				return;
			}

			Point location = this.PointToClient(Control.MousePosition);
			// Converted to content coordinates to compare with the stored Y values.
			int y = location.Y + this.VerticalScroll.Value;
			// Mono leaves the Ctrl key (8) out of KeyState.
			int keyState = e.KeyState | (((Control.ModifierKeys & Keys.Control) != 0) ? 8 : 0);
			
			int oldDropY = _Drop.Y;
			
			// Each entry except the top and bottom separators is a candidate, so drops can land
			// just before or after the middle separator. Example: with midpoints 25 and 65 and the
			// pointer at 40, the first entry becomes After (y 45), then the second becomes Before
			// (y 45) and the loop stops there.
			foreach (Data d in _Rules) {
				if (d.RuleBox.SeparatorPlacement == SeparatorPlacements.Top)
					continue;
				if (d.RuleBox.SeparatorPlacement == SeparatorPlacements.Bottom)
					continue;
				
				_Drop.Index = d.Index;
				_Drop.Position = DropPosition.Before;
				_Drop.Y = d.Y_Before;
				
				if (d.Y_Middle > y)
					break;
				
				_Drop.Position = DropPosition.After;
				_Drop.Y = d.Y_After;
			}

			// is internal move and in default move mode (not copy) and will do nothing
			if (_Drag.IsDragging && (keyState & 8) == 0)
				if (_Drop.Index == _Drag.Data.Index - 1 && _Drop.Position == DropPosition.After ||
				    _Drop.Index == _Drag.Data.Index     ||
				    _Drop.Index == _Drag.Data.Index + 1 && _Drop.Position == DropPosition.Before) 
					_Drop.Reset();
			
			// Repaints only when the marker moved.
			if (_Drop.Y != oldDropY)
				this.Invalidate(false);
			
			if (_Drop.Index < 0) 
				e.Effect = DragDropEffects.None;
			else if ((keyState & 8) > 0) // ctrl key
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.Move;
		}
		
		void HandlesDragDrop(object sender, DragEventArgs e) {
			// Example: for Before on entry 3 this is 3; for After it is 4.
			int i = _Drop.InsertIndex;
			
			// Real move
			Data toInsert = null;
			if (_Drag.Data != null) {
				if ((e.Effect & DragDropEffects.Move) > 0) {
					// Removing the entry moves everything after it up one, so a target below it
					// shrinks by one: dragging index 2 to insert index 5 inserts at 4.
					_Rules.RemoveAt(_Drag.Data.Index);
					if (_Drag.Data.Index < i)
						i--;

					toInsert = _Drag.Data;
					
					_Drag.HasBeenMoved = true;
				} else if ((e.Effect & DragDropEffects.Copy) > 0) {
					// Index -1 makes CreateRuleBox build a regular box for the copy; RecalcLayout
					// assigns the real index.
					toInsert = new Data(-1, _Drag.Data.RulePair.CreateDeepCopy());
					this.Controls.Add(this.CreateRuleBox(toInsert));
				}
			}
			
			// Drops whose drag did not start here insert nothing.
			if (toInsert != null)
				_Rules.Insert(i, toInsert);
			
			this.RecalcLayout(true);
		}
		
		/// <summary>
		/// SourceRect stays null until the first mouse move after MouseDown; HasBeenMoved tells
		/// DoDrag that the drop was handled here.
		/// </summary>
		private class Drag {
			public Data Data { get; set; }
			public Rectangle? SourceRect { get; set; }
			public bool IsDragging { get; set; }
			public bool HasBeenMoved { get; set; }
			public Drag() {
				this.Reset();
			}
			public void Reset() {
				this.Data = null;
				this.SourceRect = null;
				this.IsDragging = false;
				this.HasBeenMoved = false;
			}
		}
		
		private enum DropPosition {
			None,
			Before,
			After,
		}
		
		/// <summary>
		/// Index -1 and Y -1 mean there is no drop target.
		/// </summary>
		private class Drop {
			public int Index { get; set; }
			public DropPosition Position { get; set; }
			public int Y { get; set; }
			public int InsertIndex { get {
					switch (Position) {
						case DropPosition.Before:
							return Index;
						case DropPosition.After:
							return Index + 1;
						default:
							throw new ApplicationException("Illegal Position: " + Position);
					}
				}
			}
			public Drop() {
				this.Reset();
			}
			public void Reset() {
				this.Index = -1;
				this.Position = DropPosition.None;
				this.Y = -1;
			}
		}

		/// <summary>
		/// Also clears the dragged flag on every box.
		/// </summary>
		void ResetDragDrop() {
			_Drag.Reset();
			_Drop.Reset();
			
			foreach (Data d in _Rules)
				d.RuleBox.IsBeingDragged = false;
			
			this.Invalidate(true);
		}
		
		#endregion
		
		#region Base Code
		
		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				// Unsubscribes so that AutoMove no longer queues refreshes for this control.
				AutoMove.Completed -= this.InvokeSetBoxBitmaps;
				if(components != null){
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}
}
