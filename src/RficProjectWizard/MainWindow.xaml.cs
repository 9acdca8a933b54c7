/*
 * Shows the page bound to a new labviewViewModel; both handlers cast DataContext back to it, one
 * to set the target folder from a folder dialog, one to start project creation.
 */
using RficProjectWizard.ViewModels;
using System;
using System.Windows;

namespace RficProjectWizard
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new labviewViewModel();
        }

        /// <summary>
        /// Raised by the "..." button of GeneralSelections: picks the target folder.
        /// </summary>
        private void GeneralSelections_RunProjectPathDialog(object sender, RoutedEventArgs e)
        {
            var viewModel = (labviewViewModel)DataContext;
            // The dialog opens at the current target path; on Cancel the path is left as it was.
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = viewModel.ScenarioTargetPath })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    viewModel.ScenarioTargetPath = dialog.SelectedPath;
                }
            }
        }

        private void btnRunWizard_click(object sender, RoutedEventArgs e)
        {
            // CallPcw gets the combo box's index, -1 if nothing is chosen; any exception it throws
            // ends up in a message box.
            try
            {
                ((labviewViewModel)DataContext).CallPcw(comboLabviewVer.SelectedIndex);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
