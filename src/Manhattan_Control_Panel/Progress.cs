/*
 * Paints a horizontal progress bar with a grey gradient background, a coloured gradient fill whose
 * width follows Value from 0 to 100, and a grey border drawn last. The gradients run top to bottom
 * over the control's height, so their brushes are built in OnResize and rebuilt only when the
 * height changes. The constructor calls OnResize once so the brushes exist before the first paint.
 * DisposeBrushes frees them both on a rebuild and when the control is disposed. BarColor selects
 * which of the four fill brushes OnPaint uses, and setting Value or BarColor invalidates the
 * control so it repaints.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Manhattan_Control_Panel
{
    public partial class Progress : UserControl
    {
        private System.Drawing.Drawing2D.LinearGradientBrush bkBrush;
        private System.Drawing.Drawing2D.LinearGradientBrush[] barBrush;

        private enmProgressColor color;

        /// <summary>
        /// Entries 0 to 3 are the fill colours, built into barBrush at the same index. Entry 4 is
        /// the background, and each entry is paired with the EndColors entry at the same index.
        /// </summary>
        private System.Drawing.Color[] StartColors = new Color[5]{Color.FromArgb(152,189,254), // Blue
                                                                  Color.FromArgb(61,244,34),   // Green
                                                                  Color.FromArgb(255,207,62),  // Yellow
                                                                  Color.FromArgb(255,62,62),   // Red
                                                                  Color.FromArgb(234, 234, 234) // Background
                                                                    };

        private System.Drawing.Color[] EndColors = new Color[5]{Color.FromArgb(43,121,254),
                                                                Color.FromArgb(21,176,0),
                                                                Color.FromArgb(205,153,0),
                                                                Color.FromArgb(200,0,0),
                                                                Color.FromArgb(150,150,150)
                                                            };

        public enmProgressColor BarColor
        {
            get
            {
                return color;
            }
            set
            {
                if (value != color)
                {
                    // The value is ANDed with the Red member before it is stored, and the stored
                    // value is then used as an index into the four-entry barBrush array. The
                    // comparison above uses the unmasked value.
                    color = value & enmProgressColor.Red;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The value -1 never equals a real height, so the first OnResize call always builds the
        /// brushes.
        /// </summary>
        private int height = -1;
        private int mValue = 0;

        public int Value
        {
            get { return mValue; }

            set
            {
                if (value != mValue)
                {
                    // Only the upper end is clamped. A negative value is stored, but OnPaint draws
                    // no fill for it.
                    if (value > 100) mValue = 100;
                    else mValue = value;
                    Invalidate();
                }
            }
        }


        public Progress()
        {
            InitializeComponent();
            OnResize(EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(bkBrush, new Rectangle(1, 1, Width - 2, Height - 2));
            // Integer division gives the fill width. For example, a Width of 122 at Value 50 fills
            // 6100 / 100 = 61 pixels, starting one pixel in from the left edge.
            if (Value > 0) e.Graphics.FillRectangle(barBrush[(int)color],
                1, //X
                1, //Y
                (Width * mValue) / 100, //Width
                Height - 2); //Height

            // The pen is created and disposed on each paint, so no pen is kept in fields.
            Pen border = new Pen(Color.FromArgb(130, 130, 130));
            e.Graphics.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
            border.Dispose();

        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A change of width alone keeps the existing brushes, because they vary only along the
            // height. The control is still repainted for any size change.
            if (Height != height)
            {
                height = Height;
                // The brushes made for the old height are freed before they are replaced.
                DisposeBrushes();
                bkBrush = new LinearGradientBrush(new Point(0, 0),
                                                        new Point(0, height),
                                                        StartColors[4],
                                                        EndColors[4]
                                                        );
                barBrush = new LinearGradientBrush[4] { new LinearGradientBrush(new Point(0, 0),
                                                                        new Point(0, height),
                                                                        StartColors[0],
                                                                        EndColors[0]
                                                                        ),
                                                        new LinearGradientBrush(new Point(0, 0),
                                                                        new Point(0, height),
                                                                        StartColors[1],
                                                                        EndColors[1]
                                                                        ),
                                                        new LinearGradientBrush(new Point(0, 0),
                                                                        new Point(0, height),
                                                                        StartColors[2],
                                                                        EndColors[2]
                                                                        ),
                                                        new LinearGradientBrush(new Point(0, 0),
                                                                        new Point(0, height),
                                                                        StartColors[3],
                                                                        EndColors[3]
                                                                        ) };
            }
            Invalidate();

        }

        private void DisposeBrushes()
        {
            bkBrush?.Dispose();
            // barBrush is null until the first rebuild, so it is checked before disposing.
            if (barBrush != null) foreach (LinearGradientBrush brush in barBrush) brush.Dispose();
        }

    }
}
