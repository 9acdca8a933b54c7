namespace RficProjectWizard.ViewModels
{
    /// <summary>
    /// One scenario in the page's check list. The item template shows the item itself, so
    /// ToString gives the scenario's name.
    /// </summary>
    public class ScenarioCheckListItem
    {
        public string Name { get; set; }
        public bool IsSelected { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
