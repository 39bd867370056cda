/*
 * Shows a borderless, topmost tip with the given text at a screen point without taking focus. The
 * label sizes itself up to a third of the primary working area, and the form copies that size.
 * When visibility changes, the form moves up or left if the label would run past the primary
 * screen's edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Bus.PubUI;
using Bus.Tools;
namespace Bus.PubUI {
  public partial class FrmToolTip : Form {
    public FrmToolTip() {
      InitializeComponent();
      TopMost = true;
      this.labText.AutoSize = true;
      this.labText.MaximumSize = new Size(Screen.PrimaryScreen.WorkingArea.Width / 3, Screen.PrimaryScreen.WorkingArea.Height / 3);
    }

    private const int WM_ACTIVATE = 6;

    public void Show(Point p, string text) {
      this.labText.Text = text;
      this.Location = p;
      // The width cap and form size are recomputed only while hidden; a visible tip just gets new
      // text and location.
      if (!this.Visible) {
        Size maxSize = new Size(Screen.PrimaryScreen.WorkingArea.Width / 3, Screen.PrimaryScreen.WorkingArea.Height / 3);
        // For example, a 1920-wide screen gives a 640 cap. If the label starts at screen X 1500,
        // right is 2140, so the cap shrinks by 220 to 420.
        int right = this.PointToScreen(labText.Location).X + maxSize.Width;
        if (right > Screen.PrimaryScreen.Bounds.Right) {
          maxSize.Width -= right - Screen.PrimaryScreen.Bounds.Right;
        }
        this.labText.MaximumSize = maxSize;
        this.Size = this.labText.Size;
        // Shows the window without activating it (ShowWithoutActivation), so focus stays where it was.
        this.Show();
      }
    }
    protected override bool ShowWithoutActivation { get { return true; } }
    protected override void OnVisibleChanged(EventArgs e) {
      base.OnVisibleChanged(e);
      Point p = this.Location;
      // This also runs when the form is hidden. A tip that would overflow the bottom is placed its
      // own height above the point.
      if (this.PointToScreen(labText.Location).Y + labText.Bottom > Screen.PrimaryScreen.Bounds.Bottom) { p.Y -= this.Height; }
      if (this.PointToScreen(labText.Location).X + labText.Right > Screen.PrimaryScreen.Bounds.Right) { p.X -= this.Width; }
      this.Location = p;
    }
  }
}
