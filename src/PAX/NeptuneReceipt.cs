/*
 * Holds one receipt line's text with bold, alignment and font size, defaulting to empty text, LEFT
 * alignment (value 0) and LARGE.
 */
namespace MelveDex.Engine.Plugin.SytaRen.Droid.PAX
{
    enum TextAlign
    {
        LEFT = 0,
        RIGHT = 1,
        CENTER = 2
    }

    /// <summary>
    /// Each member's value is its size number, so casting to int yields it directly, e.g. MEDIUM
    /// gives 15.
    /// </summary>
    enum FontSize
    {
        SMALL = 13,
        MEDIUM = 15,
        LARGE = 26,
        BIG = 36
    }

    class NeptuneReceipt
    {
        public NeptuneReceipt()
        { }

        public string Line { get; set; } = string.Empty;
        public bool Bold { get; set; }
        public TextAlign Align { get; set; }
        public FontSize FontSize { get; set; } = FontSize.LARGE;
    }
}
