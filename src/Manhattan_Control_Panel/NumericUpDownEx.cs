/*
 * A numeric spin box that shows its value as a label while it is not being edited and as a bare
 * number while it has focus. When not focused, the label is the value followed by Unit, or a
 * replacement text looked up in Tag. OnEnter sets noLabel and writes the raw number, and OnLeave
 * clears it and calls UpdateEditText to rebuild the label. UpdateEditText first truncates the
 * value to DecimalPlaces and snaps it to Increment, then writes it back through the clamping Value
 * property. Return is turned into Tab, and '.' or ',' is turned into the current culture's decimal
 * separator.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Manhattan_Control_Panel
{
    public class NumericUpDownEx : NumericUpDown
    {
        public string Unit { get; set; }

        /// <summary>
        /// When true, UpdateEditText writes only the bare number, so the user edits a value without
        /// the unit text.
        /// </summary>
        private bool noLabel = false;

        public NumericUpDownEx()
        {
        }
        
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Change Return key with tab-key
            if (e.KeyCode == Keys.Return)
            {
                // Return moves focus like Tab, which also fires OnLeave and restores the label
                // text. Suppressing Return stops the default beep and handling.
                SendKeys.Send("{TAB}");
                e.Handled = e.SuppressKeyPress = true;
            }
            base.OnKeyDown(e);
        }
        // 入力小数点文字を制限する
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Either key is replaced with the first character of the local decimal separator, so
            // both keyboards type a separator that parses.
            if (e.KeyChar.Equals('.') || e.KeyChar.Equals(','))
                e.KeyChar = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray()[0];
            base.OnKeyPress(e);
        }
        private decimal RoundToSignificance(decimal value, int decimalPlace)
        {
            // Before the control is created, the value is returned unchanged and no truncation or
            // Increment snapping happens.
            if (Created)
            {
                decimal mag = (decimal)Math.Pow(10, decimalPlace);
                // Math.Round uses banker's rounding, so 2.75 with Increment 0.5 gives 5.5, rounds
                // to 6 and becomes 3.0, while 2.25 gives 4.5, rounds to 4 and becomes 2.0.
                value = Math.Truncate(value * mag) / mag; // now actually adjust the resolution of the number
                // Then snap to the nearest multiple of Increment; with Increment 0.5, 2.7 becomes
                // 2.5.
                return (Math.Round(value / Increment, 0) * Increment);
            }
            else
                return value;
        }
        protected override void UpdateEditText()
        {
            string label;

            // Any DecimalPlaces above 1 is handled as two decimal places.
            if (DecimalPlaces == 0)
            {
                Value = RoundToSignificance(Value, 0);
                label = Value.ToString();
            }
            else if (DecimalPlaces == 1)
            {
                Value = RoundToSignificance(Value, 1);
                label = Value.ToString("0.0");
            }
            else
            {
                Value = RoundToSignificance(Value, 2);
                label = Value.ToString("0.00");
            }

            if (noLabel) Text = label;
            else
            {
                if (Tag != null)
                {
                    // Tag holds "label=text" pairs separated by ';'. With Tag "0=Off", a value of
                    // 0 shows "Off" with no unit. The key must match the formatted label exactly,
                    // so with one decimal place it must be "0.0".
                    string[] parts = ((String)Tag).Split(new Char[] { ';' });
                    foreach (string part in parts)
                    {
                        string[] subparts = part.Split(new Char[] { '=' });
                        if (subparts.Length == 2)
                        {
                            if (subparts[0] == label)
                            {
                                Text = subparts[1];
                                return;
                            }
                        }
                    }
                }

                Text = label + " " + Unit;

            }
        }
        public delegate void SelectTextDelegate();
        public void SelectText()
        {
            if (InvokeRequired)
                Invoke(new SelectTextDelegate(SelectText));
            else
                Select(0, Text.Length);
        }

        protected override void OnEnter(System.EventArgs e)
        {
            noLabel = true;
            Text = Value.ToString();
            base.OnEnter(e);
            // BeginInvoke queues the select-all, so it runs after the current focus handling has
            // returned.
            BeginInvoke(new SelectTextDelegate(SelectText));
        }

        protected override void OnLeave(System.EventArgs e)
        {
            noLabel = false;
            UpdateEditText();
            base.OnLeave(e);
        }

        /// <summary>
        /// This hides the base Value so that out-of-range input is clamped rather than rejected.
        /// For example, with Maximum 100, setting 150 stores 100.
        /// </summary>
        public new decimal Value
        {
            get => base.Value;
            set
            {
                if (value > Maximum) base.Value = Maximum;
                else if (value < Minimum) base.Value = Minimum;
                else base.Value = value;
            }
        }
    }
}
