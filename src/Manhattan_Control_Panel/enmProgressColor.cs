namespace Manhattan_Control_Panel
{
    /// <summary>
    /// Bar colours, in the order of Progress's colour arrays.
    /// </summary>
    public enum enmProgressColor : int
    {
        Blue = 0,
        Green = 1,
        Yellow = 2,
        Red = 3
    }
}
