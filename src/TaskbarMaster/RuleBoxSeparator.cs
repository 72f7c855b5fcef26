/*
 * Paints a fixed-height separator row in the rule list with "Place First" and "Place Last"
 * captions and the note "All unmatched windows remain here". The constructor computes all polygon
 * points and the label box once, from the control's height and a measured font height. OnPaint
 * chooses the vertical line, arrows and captions by SeparatorPlacement, always draws the shading
 * and a horizontal mid-line, and adds the boxed label only for Middle. The control owns the font
 * created in the constructor and disposes of it with itself.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TaskbarMaster
{
    internal class RuleBoxSeparator : RuleBox
    {
        /// <summary>
        /// Gap in pixels between the mid-line and the captions drawn above and below it.
        /// </summary>
        private const float space = 4;
        private const int r = 6;
        private const int margin = 6;
        /// <summary>
        /// Base x coordinate for the shaded shape's right side and for the second arrow pair.
        /// </summary>
        private const int x = 100;
        private const string LabelText = "All unmatched windows remain here";

        private readonly Point[] _TopArrow;
        private readonly Point[] _TopArrow2;
        private readonly Point[] _BottomArrow;
        private readonly Point[] _BottomArrow2;
        private readonly Point[] _Shading;
        private readonly Rectangle _LabelRect;
        private readonly Font _Font;

        //|||||||||||||||||||||||||||||||||||||||||||
        public override bool IsSeparator
        {
            get { return true; }
        }//  IsSeparator

        /// <summary>
        /// Font line height, initially 10 and replaced in the constructor by the measured height of
        /// "M"; OnPaint uses it to place the upper caption.
        /// </summary>
        private float dy = 10f;

        public RuleBoxSeparator(SeparatorPlacements placement)
            : base(placement)
        {
            // Height is set first because every point computed below reads ClientRectangle; for
            // example, a 42-pixel client area gives y = 21.
            Height = 42;

            _Font = new Font("Tahoma", 7, FontStyle.Regular);
            // Initialise Arrow positions
            int y = ClientRectangle.Height / 2;
            // Top arrow
            _TopArrow = new Point[]{
                new Point(12, 0),
                new Point(18, 13),
                new Point(6, 13) };
            _TopArrow2 = new Point[]{
                new Point(x + 2, 0),
                new Point(x + 8, 13),
                new Point(x - 4, 13) };
            // Bottom Arrow
            int bottom = ClientRectangle.Bottom;
            _BottomArrow = new Point[]{
                new Point(12, bottom),
                new Point(6, bottom - 12), 
                new Point(18, bottom - 12) };
            _BottomArrow2 = new Point[]{
                new Point(x + 2, bottom),
                new Point(x - 4, bottom - 12), 
                new Point(x + 8, bottom - 12) };
            // Shaded Box
            _Shading = new Point[]{
                new Point(margin, 0),
                new Point(x + r, 0),
                new Point(x + r + 3 * y, y),
                new Point(x + r, 2 * y),
                new Point(margin, 2 * y) };

            // The shaded pentagon ends in a tip at (x + r + 3y, y), for example 106 + 63 = 169
            // when y is 21; the label box starts 10 pixels right of that tip, is 20 pixels wider
            // than the measured label, and spans from 2 pixels above to 4 pixels below a line-high
            // band centred on y.
            using (Graphics g = CreateGraphics())
            {
                dy = g.MeasureString("M", _Font).Height;
                SizeF sz = g.MeasureString(LabelText, _Font);
                _LabelRect = new Rectangle
                    (_Shading[2].X + 10
                    , (int)(y - dy / 2 - 2)
                    , (int)(sz.Width + 20)
                    , (int)(dy + 6));
            }
        }//  ctor

        protected override void OnPaint(PaintEventArgs pe)
        {
            SeparatorPlacements place = SeparatorPlacement;

            // Any other placement paints nothing at all, not even the shading.
            if (place != SeparatorPlacements.Top
                    && place != SeparatorPlacements.Middle
                    && place != SeparatorPlacements.Bottom)
                return;


            int y = ClientRectangle.Height / 2;
            // The upper caption sits one line height plus the gap above the mid-line and the lower
            // one just below it, both starting right of the vertical line at x = 12.
            PointF pf1 = new PointF(22, y - dy - space);
            PointF pf2 = new PointF(22, y + 2 + space);

            using (Pen p = new Pen(Colours.LineColour, 3))
            {
                // The shading is filled first so that lines, arrows and text draw on top of it.
                pe.Graphics.FillPolygon(Brushes.LightCyan, _Shading);

                switch (place)
                {
                    // Top: the line and arrow run only from the mid-line down, with just the lower
                    // caption.
                    case SeparatorPlacements.Top:
                        pe.Graphics.DrawLine(p, 12, y, 12, ClientRectangle.Bottom);
                        pe.Graphics.FillPolygon(Colours.LineBrush, _BottomArrow);
                        pe.Graphics.DrawString("Place First", _Font, Colours.TextBrush, pf2);
                        break;

                    // Middle: the line spans the full height, with arrows at both ends and
                    // captions on both sides of the mid-line.
                    case SeparatorPlacements.Middle:
                        pe.Graphics.DrawLine(p, 12, 0, 12, ClientRectangle.Bottom);
                        pe.Graphics.FillPolygon(Colours.LineBrush, _TopArrow);
                        pe.Graphics.FillPolygon(Colours.LineBrush, _BottomArrow);
                        pe.Graphics.DrawString("Place First", _Font, Colours.TextBrush, pf1);
                        pe.Graphics.DrawString("Place Last", _Font, Colours.TextBrush, pf2);
                        break;

                    // Bottom: the line and arrow run only from the top to the mid-line, with just
                    // the upper caption.
                    case SeparatorPlacements.Bottom:
                        pe.Graphics.DrawLine(p, 12, 0, 12, y);
                        pe.Graphics.FillPolygon(Colours.LineBrush, _TopArrow);
                        pe.Graphics.DrawString("Place Last", _Font, Colours.TextBrush, pf1);
                        break;
                }//switch

                // Draws Horizontal line
                pe.Graphics.DrawLine(p, 12, y, ClientRectangle.Right, y);

                // The label box is filled with the background brush so the horizontal line just
                // drawn does not show through the text.
                if (place == SeparatorPlacements.Middle)
                {
                    pe.Graphics.FillRectangle(Colours.BackBrush, _LabelRect);
                    using (Pen pn = new Pen(Color.Blue))
                        pe.Graphics.DrawRectangle(pn, _LabelRect);
                    using (StringFormat fmt = new StringFormat()
                    {
                        Alignment = StringAlignment.Center
                            , LineAlignment = StringAlignment.Center
                    })
                        pe.Graphics.DrawString(LabelText, _Font, Colours.TextBrush, _LabelRect, fmt);

                }

            }//using p

        }//  OnPaint

        protected override void Dispose(bool disposing)
        {
            // The font is released only on explicit disposal; the base class then releases the
            // control itself.
            if (disposing)
                _Font.Dispose();
            base.Dispose(disposing);
        }//  Dispose

    }//  class RuleBoxSeparator: RuleBox
}//  ns
