namespace Manhattan_Control_Panel
{
    partial class Progress
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
                DisposeBrushes();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Progress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.DoubleBuffered = true;
            this.MaximumSize = new System.Drawing.Size(4096, 11);
            this.MinimumSize = new System.Drawing.Size(10, 11);
            this.Name = "Progress";
            this.Size = new System.Drawing.Size(122, 11);
            this.ResumeLayout(false);
        }
    }
}
