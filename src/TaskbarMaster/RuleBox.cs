/*
 * Draws one rule pair as a box with a check box, the pair's text and rows of taskbar button
 * previews, and lets the user change the pair in place. Previews come in through AddBitmap and are
 * freed by ClearBitmaps. PreviewPlaces lays them out against the current width, and both CalcSize
 * and OnPaint use that layout, so the height fits the previews only after CalcSize runs at the
 * final width. A click on the check box or an accepted edit dialog replaces the pair through
 * ChangeRulePair, which repaints and then raises RulePairChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TaskbarMaster
{
    /// <summary>
    /// One rule pair in the rules list: an enable check box, the pair's text and previews of the
    /// taskbar buttons that it matches. Double-click edits the pair. Separators derive from it.
    /// </summary>
    public class RuleBox : UserControl
    {
        private const int Pad = 4;
        private const int TextHeight = 18;
        private const int GroupSpace = 10;

        /// <summary>
        /// Each preview with the program it belongs to, in the order added. The box owns these
        /// bitmaps and ClearBitmaps disposes them.
        /// </summary>
        private readonly List<KeyValuePair<DataProcess, Bitmap>> _Bitmaps = new List<KeyValuePair<DataProcess, Bitmap>>();
        private RulePair _RulePair;
        private bool _IsSelected;
        private bool _IsBeingDragged;

        /// <summary>
        /// Starts with an empty handler, so ChangeRulePair can raise it without a null check.
        /// </summary>
        public event EventHandler RulePairChanged = delegate { };

        /// <summary>
        /// Sets no pair and fits no height, unlike the RulePair constructor.
        /// </summary>
        public RuleBox(SeparatorPlacements placement)
        {
            SeparatorPlacement = placement;
            DoubleBuffered = true;
        }

        public RuleBox(RulePair rulePair)
            : this(SeparatorPlacements.None)
        {
            _RulePair = rulePair;
            CalcSize();
        }

        public virtual bool IsSeparator
        {
            get { return false; }
        }

        public SeparatorPlacements SeparatorPlacement
        { get; private set; }

        public RulePair RulePair
        {
            get { return _RulePair; }
            set { _RulePair = value; Invalidate(); }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; Invalidate(); }
        }

        public bool IsBeingDragged
        {
            get { return _IsBeingDragged; }
            set { _IsBeingDragged = value; Invalidate(); }
        }

        public void ClearBitmaps()
        {
            // Disposes each bitmap because the box owns it, so callers must not keep using a
            // bitmap after clearing.
            foreach (KeyValuePair<DataProcess, Bitmap> bitmap in _Bitmaps)
            {
                bitmap.Value.Dispose();
            }
            _Bitmaps.Clear();
            Invalidate();
        }

        public void AddBitmap(DataProcess process, DataWindow window, Bitmap bitmap)
        {
            _Bitmaps.Add(new KeyValuePair<DataProcess, Bitmap>(process, bitmap));
            // Only repaints. Call CalcSize afterwards so the height makes room for a new row.
            Invalidate();
        }

        /// <summary>
        /// Fits the height to the text line and the rows of previews.
        /// </summary>
        public void CalcSize()
        {
            // A separator keeps whatever height it was given.
            if (IsSeparator)
            {
                return;
            }
            int bottom = Pad + TextHeight;
            foreach (Rectangle place in PreviewPlaces())
            {
                bottom = Math.Max(bottom, place.Bottom);
            }
            Height = bottom + Pad;
        }

        /// <summary>
        /// Previews stand in rows under the text, a wider space between programs.
        /// </summary>
        private List<Rectangle> PreviewPlaces()
        {
            List<Rectangle> places = new List<Rectangle>();
            // Check box at (4,6,14,14) gives TextLeft 22, and previews start at y 4+18+4 = 26. At
            // width 200 with 80-wide previews of one program, x runs 22, then 106, then 190, and
            // 190+80 > 196 wraps to x 22 on the next row.
            int x = TextLeft, y = Pad + TextHeight + Pad, rowHeight = 0;
            for (int i = 0; i < _Bitmaps.Count; i++)
            {
                Size size = _Bitmaps[i].Value.Size;
                // A change of program between neighbouring previews adds GroupSpace, so the
                // entries of one program must be added together.
                if (i > 0 && _Bitmaps[i].Key != _Bitmaps[i - 1].Key)
                {
                    x += GroupSpace;
                }
                // x > TextLeft keeps a preview that is wider than the box on a row of its own
                // rather than wrapping before it.
                if (x > TextLeft && x + size.Width > Width - Pad)
                {
                    x = TextLeft;
                    y += rowHeight + Pad;
                    rowHeight = 0;
                }
                places.Add(new Rectangle(new Point(x, y), size));
                x += size.Width + Pad;
                rowHeight = Math.Max(rowHeight, size.Height);
            }
            return places;
        }

        private Rectangle CheckRect
        {
            get { return new Rectangle(Pad, Pad + 2, 14, 14); }
        }

        private int TextLeft
        {
            get { return CheckRect.Right + Pad; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // One pixel less, so the right and bottom border lines fall inside the control.
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            // Dragged wins over selected, which wins over plain white.
            e.Graphics.FillRectangle(_IsBeingDragged ? Brushes.Gainsboro : (_IsSelected ? Brushes.LightYellow : Brushes.White), bounds);
            using (Pen pen = new Pen(Colours.LineColour, _IsSelected ? 3 : 1))
            {
                e.Graphics.DrawRectangle(pen, bounds);
            }
            ControlPaint.DrawCheckBox(e.Graphics, CheckRect, _RulePair.Enabled ? ButtonState.Checked : ButtonState.Normal);
            e.Graphics.DrawString(_RulePair.ToString(), Font, _RulePair.Enabled ? Colours.TextBrush : Brushes.Gray, TextLeft, Pad + 3);

            List<Rectangle> places = PreviewPlaces();
            for (int i = 0; i < places.Count; i++)
            {
                // PreviewPlaces makes one rectangle per bitmap in the same order, so index i
                // matches _Bitmaps[i].
                e.Graphics.DrawImage(_Bitmaps[i].Value, places[i]);
            }
        }

        /// <summary>
        /// SizeChanged is raised once the change is done: Mono leaves a child window where it was
        /// when a SizeChanged handler moves it again, as the rules list's layout does.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new Action(() => base.OnSizeChanged(e)));
            }
            else
            {
                base.OnSizeChanged(e);
            }
        }

        /// <summary>
        /// Arrow keys reach KeyDown, where the rules list moves the selection.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!IsSeparator && CheckRect.Contains(e.Location))
            {
                // The pair is immutable, so toggling builds a copy with the flag flipped.
                ChangeRulePair(new RulePair(!_RulePair.Enabled, _RulePair));
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (IsSeparator)
            {
                return;
            }
            using (FormRule form = new FormRule(_RulePair))
            {
                // On cancel the pair stays as it was and no event is raised.
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    ChangeRulePair(form.RulePair);
                }
            }
        }

        private void ChangeRulePair(RulePair rulePair)
        {
            // The setter repaints first, so handlers of RulePairChanged already see the new pair.
            RulePair = rulePair;
            RulePairChanged(this, EventArgs.Empty);
        }
    }
}
