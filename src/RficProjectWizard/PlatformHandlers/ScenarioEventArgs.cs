/*
 * Event data for ScenarioManager: a bare path-change signal, and a changed property's name.
 */
using System;

namespace PlatformHandlers
{
    public class TargetProjectPathChangedEventArgs : EventArgs
    {
    }

    public class ScenPropEventArgs : EventArgs
    {
        public string PropertyName { get; set; }
    }
}
