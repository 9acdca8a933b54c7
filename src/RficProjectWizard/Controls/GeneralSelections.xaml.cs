/*
 * Code-behind for a user control that forwards its browse-button click as a routed event. When the
 * project path text changes from elsewhere, it moves focus and the caret to the end of the path
 * box. On mouse movement over the scenario list, it sets the select-all check box to match whether
 * every listed scenario is selected.
 */
using RficProjectWizard.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RficProjectWizard.Controls
{
    public partial class GeneralSelections : UserControlBase
    {
        public GeneralSelections()
        {
            InitializeComponent();
        }

        private void btnProjectPathDialog_click(object sender, RoutedEventArgs e)
        {
            // The event bubbles up from this control, so any ancestor that handles
            // RunProjectPathDialog can open the actual dialog.
            RaiseEvent(new RoutedEventArgs(UserControlBase.ProjectPathDialogEvent));
        }

        private void txtBoxProjectPathChanged(object sender, TextChangedEventArgs e)
        {
            // This runs only when the text changed while the box lacked focus, such as through a
            // binding; a zero-length selection at Text.Length puts the caret after the last
            // character.
            if (!txtBoxProjectPath.IsFocused)
            {
                txtBoxProjectPath.Focus();
                txtBoxProjectPath.Select(txtBoxProjectPath.Text.Length, 0);
            }
        }

        private void lstBox_MouseMove(object sender, MouseEventArgs e)
        {
                // OfType skips any item that is not a ScenarioCheckListItem. With an empty list
                // neither loop finds an unselected item, so the box ends checked in both branches.
                var scenItems = lstBox_ScenItems.Items.OfType<ScenarioCheckListItem>().ToArray();
                if ((bool)chkAllItems.IsChecked)
                {
                    foreach (ScenarioCheckListItem sc in scenItems)
                    {
                        if (!sc.IsSelected)
                        {
                            chkAllItems.IsChecked = false;
                            return;
                        }
                    }
                }
                else
                {
                    bool allChecked = true;
                    foreach (ScenarioCheckListItem sc in scenItems)
                    {
                        if (!sc.IsSelected)
                        {
                            allChecked = false;
                            break;
                        }
                    }
                    chkAllItems.IsChecked = allChecked;
                }
        }

    }
}
