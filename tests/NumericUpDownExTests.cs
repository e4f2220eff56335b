/*
 * Checks NumericUpDownEx text and value rules while a button holds the focus, then types into it
 * with real keys. The Tag "0.0=Off" shows the value 0 as Off, and Unit adds " bar" after the
 * number.
 */
using System.Drawing;
using System.Windows.Forms;
using Manhattan_Control_Panel;
using Xunit;

namespace Tests
{
    public class NumericUpDownExTests
    {
        [Fact]
        public void ShowsUnitOrLabel_ClampsToMaximum_RoundsToTheIncrement_AndReturnMovesOnLikeTab()
        {
            Form form = new Form();
            // The button holds the focus: a focused NumericUpDownEx shows the bare number.
            form.Controls.Add(new Button());
            // Top = 40 keeps it clear of the button at the form's top-left corner.
            NumericUpDownEx numeric = new NumericUpDownEx() { Tag = "0.0=Off", Unit = "bar", DecimalPlaces = 1, Increment = 0.5M, Maximum = 300, Top = 40 };
            form.Controls.Add(numeric);
            bool focused = true;
            string text = null;

            Ui.Run(form,
                () =>
                {
                    numeric.Value = 12.5M;
                    Assert.Equal("12.5 bar", numeric.Text);
                    numeric.Value = 0;
                    Assert.Equal("Off", numeric.Text);
                    numeric.Value = 400;
                    // 400 is clamped to the Maximum of 300.
                    Assert.Equal(300, numeric.Value);
                    numeric.Value = 2.7M;
                    // 2.7 is stored as 2.5, a multiple of the 0.5 Increment.
                    Assert.Equal(2.5M, numeric.Value);
                    Assert.Equal("2.5 bar", numeric.Text);
                    // The click gives it the focus, so the typed keys reach it.
                    Ui.Click(numeric, new Point(10, numeric.Height / 2));
                },
                () => { Ui.X("type 7,3"); Ui.X("key Return"); },
                () => { focused = numeric.ContainsFocus; text = numeric.Text; });

            // Return took the typed value and moved the focus on, as Tab does.
            Assert.False(focused);
            // "7,3" is read with the comma as a decimal point and rounded to 7.5, the nearest
            // multiple of 0.5.
            Assert.Equal("7.5 bar", text);
        }
    }
}
