/*
 * Code-behind for a WPF window that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Reports {
    public partial class HardConstraints : Window {

        public HardConstraints() {
            InitializeComponent();
        }
    }
}
