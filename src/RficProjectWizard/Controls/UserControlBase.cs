/*
 * Base class for the wizard's user controls that registers one bubbling routed event,
 * RunProjectPathDialog, and exposes it as a normal CLR event.
 */
using System.Windows;
using System.Windows.Controls;

namespace RficProjectWizard.Controls
{
    public class UserControlBase : UserControl
    {
        /// <summary>
        /// The routed event is registered once per owner type, and the static readonly field keeps
        /// that single registration.
        /// </summary>
        public static readonly RoutedEvent ProjectPathDialogEvent = EventManager.RegisterRoutedEvent("RunProjectPathDialog",
                                                                                                     RoutingStrategy.Bubble,
                                                                                                     typeof(RoutedEventHandler),
                                                                                                     typeof(UserControlBase));
        /// <summary>
        /// The add and remove accessors route through AddHandler and RemoveHandler, so handlers
        /// also receive the event when it bubbles from child controls.
        /// </summary>
        public event RoutedEventHandler RunProjectPathDialog
        {
            add { AddHandler(ProjectPathDialogEvent, value); }
            remove { RemoveHandler(ProjectPathDialogEvent, value); }
        }

    }
}
