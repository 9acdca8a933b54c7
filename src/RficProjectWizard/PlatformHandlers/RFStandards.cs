/*
 * Keeps one tick per RF standard; each setter raises PropertyChanged with its property name only
 * when the value really changes, so a listener can rebuild the scenario list once per change.
 * GetStandardList turns the ticks into the names that ScenarioManager matches against each catalog
 * scenario's Standard attribute.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PlatformHandlers
{
    /// <summary>
    /// The RF standards ticked on the page. None stands for the scenarios of no RF standard.
    /// </summary>
    public class RFStandards : INotifyPropertyChanged
    {
        private bool _specAn;
        private bool _nr5g;
        private bool _lte;
        private bool _wlan;
        private bool _none;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot make the call fail.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool SpecAn
        {
            get { return _specAn; }
            set
            {
                // Setting the same value again raises nothing, so two sets of true notify once;
                // the other four setters follow the same rule.
                if (value != _specAn)
                {
                    _specAn = value;
                    OnPropertyChanged("SpecAn");
                }
            }
        }

        public bool NR5G
        {
            get { return _nr5g; }
            set
            {
                if (value != _nr5g)
                {
                    _nr5g = value;
                    OnPropertyChanged("NR5G");
                }
            }
        }

        public bool LTE
        {
            get { return _lte; }
            set
            {
                if (value != _lte)
                {
                    _lte = value;
                    OnPropertyChanged("LTE");
                }
            }
        }

        public bool WLAN
        {
            get { return _wlan; }
            set
            {
                if (value != _wlan)
                {
                    _wlan = value;
                    OnPropertyChanged("WLAN");
                }
            }
        }

        public bool None
        {
            get { return _none; }
            set
            {
                if (value != _none)
                {
                    _none = value;
                    OnPropertyChanged("None");
                }
            }
        }

        /// <summary>
        /// The names of the ticked standards, as the scenario catalog names them.
        /// </summary>
        public List<string> GetStandardList
        {
            get
            {
                // Builds a new list on every read, always in the order SpecAn, NR5G, LTE, WLAN,
                // None whatever order the boxes were ticked in; with SpecAn and None ticked it is
                // ["SpecAn", "None"], and with nothing ticked it is empty.
                var standards = new List<string>();
                if (SpecAn)
                {
                    standards.Add("SpecAn");
                }
                if (NR5G)
                {
                    standards.Add("NR5G");
                }
                if (LTE)
                {
                    standards.Add("LTE");
                }
                if (WLAN)
                {
                    standards.Add("WLAN");
                }
                if (None)
                {
                    standards.Add("None");
                }
                return standards;
            }
        }
    }
}
