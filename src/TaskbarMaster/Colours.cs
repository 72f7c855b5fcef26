using System.Drawing;

namespace TaskbarMaster
{
    /// <summary>
    /// The colours of the rules list.
    /// </summary>
    internal static class Colours
    {
        public static readonly Color LineColour = Color.SteelBlue;
        public static readonly Brush LineBrush = new SolidBrush(LineColour);
        public static readonly Brush TextBrush = new SolidBrush(Color.MidnightBlue);
        // Matches the RulesList background.
        public static readonly Brush BackBrush = new SolidBrush(Color.AliceBlue);
    }
}
