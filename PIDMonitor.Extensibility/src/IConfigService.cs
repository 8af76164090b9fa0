/*
 * Declares a service that hands out a System.Configuration Configuration object.
 */
using System.Configuration;

namespace PIDMonitor.Extensibility
{
    public interface IConfigService
    {
        Configuration GetConfiguration();
    }
}
