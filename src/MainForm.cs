using System.Windows.Forms;

namespace FIRMWARE {
    // The program's main window.
    public class MainForm : Form {
        public MainForm() {
            Text = "FIRMWARE";
        }
    }
}
