using System.Windows;

namespace RficProjectWizard
{
    public partial class App : Application
    {
    }
}
