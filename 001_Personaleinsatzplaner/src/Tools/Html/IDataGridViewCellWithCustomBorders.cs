namespace Tools.Html
{
    /// <summary>
    /// A grid cell that gives its own border widths in pixels for the HTML output.
    /// </summary>
    public interface IDataGridViewCellWithCustomBorders
    {
        int GetBorderTopWidth();
        int GetBorderRightWidth();
        int GetBorderBottomWidth();
        int GetBorderLeftWidth();
    }
}
