namespace ToolSammlung
{
    /// <summary>
    /// Imported with using static by the time-sheet printer; it needs no member of it.
    /// </summary>
    public static class GridData
    {
    }
}
