/*
 * Read-only combo box that draws its own items, right-aligning the text shown in the closed box,
 * and selects the first item when it is shown with nothing selected.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Manhattan_Control_Panel
{
    class DropDownList : ComboBox 
    {
        public DropDownList()
        {
            // DropDownList stops typing in the box; OwnerDrawFixed routes all painting through
            // OnDrawItem.
            DropDownStyle = ComboBoxStyle.DropDownList;
            DrawMode = DrawMode.OwnerDrawFixed;
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Runs on every visibility change, so a list filled while hidden shows its first entry
            // instead of a blank face.
            if (Items.Count > 0 && this.SelectedIndex < 0) this.SelectedIndex = 0;
            base.OnVisibleChanged(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index is -1 when there is nothing to draw, for example an empty list.
            if (e.Index < 0 || e.Index >= Items.Count) return;

            object item = Items[e.Index];
            String text = item == null ? "(null)" : item.ToString();
            // The closed box's face is tested first, so it always uses the control colours and
            // right alignment, even when the selected flag is also set.
            if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
            {
                using (SolidBrush backbrush = new SolidBrush(BackColor))
                {
                    using (SolidBrush forebrush = new SolidBrush(ForeColor))
                    {
                        e.Graphics.FillRectangle(backbrush, e.Bounds);
                        using (StringFormat f = new StringFormat())
                        {
                            f.Alignment = StringAlignment.Far;
                            e.Graphics.DrawString(text, e.Font, forebrush, e.Bounds, f);
                        }
                    }
                }
            }
            else if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                // The highlighted row of the open list uses the highlight colours supplied with
                // the event.
                using (SolidBrush backbrush = new SolidBrush(e.BackColor))
                {
                    using (SolidBrush forebrush = new SolidBrush(e.ForeColor))
                    {
                        e.Graphics.FillRectangle(backbrush, e.Bounds);
                        e.Graphics.DrawString(text, e.Font, forebrush, e.Bounds);
                    }
                }
            }
            else
            {
                using (SolidBrush backbrush = new SolidBrush(BackColor))
                {
                    using (SolidBrush forebrush = new SolidBrush(ForeColor))
                    {
                        e.Graphics.FillRectangle(backbrush, e.Bounds);
                        e.Graphics.DrawString(text, e.Font, forebrush, e.Bounds);
                    }
                }
            }

        }
    }
}
