/*
 * Centers controls on a parent. A child control is centered only horizontally within the parent's
 * width, while a form is centered both ways over the parent's on-screen position.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PELRORIO {
    public class ourUIController {

        public ourUIController() {
        }

        public static void getCenterPosition(Control parent, Control child) {
            int centerX = parent.Width / 2;
            int childCenterX = child.Width / 2;
            // Example: parent width 300 and child width 101 give Left = 150 - 50 = 100, since
            // integer division rounds down.
            child.Left = centerX - childCenterX;
        }

        public static void getCenterPositionForWindow(Control parent, Form child) {
            // The parent's client origin on screen.
            Point pos = parent.PointToScreen(Point.Empty);
            // Manual start position keeps the Left and Top values set below when the form is
            // shown.
            child.StartPosition = FormStartPosition.Manual;
            child.Left = pos.X + parent.Width / 2 - child.Width / 2;
            child.Top = pos.Y + parent.Height / 2 - child.Height / 2;
        }
    }
}
