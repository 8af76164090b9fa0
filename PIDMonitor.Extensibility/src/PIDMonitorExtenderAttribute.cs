/*
 * Attribute for classes only, at most one per class and not passed on to subclasses, carrying a
 * display name fixed by the constructor and a settable WarnOnRemove flag that defaults to false.
 */
using System;

namespace PIDMonitor.Extensibility
{
    [AttributeUsage(AttributeTargets.Class, Inherited=false, AllowMultiple=false)]
    public sealed class PIDMonitorExtenderAttribute : Attribute
    {
        private string displayName;
        public string DisplayName
        {
            get
            {
                return displayName;
            }
        }

        public bool WarnOnRemove
        {
            get { return warnOnRemove; }
            set { warnOnRemove = value; }
        }
        private bool warnOnRemove = false;

        public PIDMonitorExtenderAttribute(string displayName)
        {
            this.displayName = displayName;
        }
    }
}
