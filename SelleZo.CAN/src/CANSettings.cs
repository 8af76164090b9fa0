/*
 * A configuration section with two string attributes, deviceName and channelName, read and written
 * through the element's indexer.
 */
using System.Configuration;

namespace SelleZo.CAN
{
    public class CANSettings : ConfigurationSection
    {
        #region Properties
        [ConfigurationProperty("deviceName")]
        public string DeviceName
        {
            get { return (string)this["deviceName"]; }
            set { this["deviceName"] = value; }
        }

        [ConfigurationProperty("channelName")]
        public string ChannelName
        {
            get { return (string)this["channelName"]; }
            set { this["channelName"] = value; }
        }
        #endregion
    }
}
