/*
 * Renders tool strips in the professional style using a color table switched to system colors.
 */
using System.Windows.Forms;

namespace PIDMonitor.Utils {
    public class CustomRenderer : ToolStripProfessionalRenderer {
        public CustomRenderer() : base(new CustomColorTable())
      {
      }

      class CustomColorTable : ProfessionalColorTable {
         public CustomColorTable() {
            this.UseSystemColors = true;
         }
      }
    }
}
