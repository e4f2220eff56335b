/*
 * Defines two alignment enumerations: nine image positions numbered row by row from top-left, and
 * three vertical positions.
 */
namespace GridCtrl
{
    public enum ImageAlignmentType : int
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8
    }

    public enum VerticalAlignment : int
    {
        Top = 0,
        Center = 1,
        Bottom = 2
    }
}
