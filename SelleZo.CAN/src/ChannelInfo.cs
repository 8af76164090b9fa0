namespace SelleZo.CAN {
using System;
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// Represents a CAN channel.
/// </summary>
[ComDefaultInterface(typeof(IChannelInfo))]
[Guid("f4a2443a-b213-40f2-9e88-49d381da0b17")]
[ClassInterface(ClassInterfaceType.None)]
[Serializable()]
public class ChannelInfo : IChannelInfo {
        string mChannelName;
        string mDisplayName;
    IDevice mCanDevice;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="ChannelInfo"/> class.
    /// </summary>
    /// <param name="channelName">The internal name of the channel.</param>
    /// <param name="displayName">Name of the channel presented to the user.</param>
    /// <param name="canDevice">The canDevice.</param>
    public ChannelInfo(string channelName, string displayName, IDevice canDevice) {
        mCanDevice = canDevice;
        mChannelName = channelName;
        mDisplayName = displayName;
    }
    
    /// <summary>
    /// Gets the name of the channel as understood by the CAN device.
    /// </summary>
    /// <returns></returns>
    public virtual string ChannelName {
        get {
            return mChannelName;
        }
    }
    
    /// <summary>
    /// Gets the friendly name of the channel.
    /// </summary>
    /// <returns></returns>
    public virtual string DisplayName {
        get {
            return mDisplayName;
        }
    }
    
    /// <summary>
    /// Returns the IDevice associated with this channel.
    /// </summary>
    public virtual IDevice OwnerDevice {
        get {
            return mCanDevice;
        }
    }
    
    /// <summary>
    /// Opens the underlying channel.
    /// </summary>
    /// <returns></returns>
    public virtual IChannel OpenChannel() {
        // Opening is delegated to the owning device using the internal channel name, not the
        // display name.
        return mCanDevice.OpenChannel(mChannelName);
    }
}


/// <summary>
/// Represents a strongly typed collection of ChannelInfo structures.
/// </summary>
[Serializable()]
public sealed class ChannelInfoCollection : CollectionBase 
{
    /// <summary>
    /// Returns the ChannelInfo at the specified index.
    /// </summary>
    public ChannelInfo this[int index]
    {
        get
        {
            // The cast cannot fail because every insert and set is type-checked in the overrides
            // below.
            return (ChannelInfo)this.List[index];
        }
    }

    /// <summary>
    /// Adds a ChannelInfo to the collection.
    /// </summary>
    public void Add(ChannelInfo ci)
    {
        // InnerList bypasses the OnInsert and OnValidate checks, so Add and AddRange accept any
        // object, including null.
        this.InnerList.Add(ci);
    }

    /// <summary>
    /// Removes the specified ChannelInfo from the collection.
    /// </summary>
    public void Remove(ChannelInfo ci)
    {
        // Removing through InnerList skips OnRemove; a missing item is ignored.
        this.InnerList.Remove(ci);
    }

    /// <summary>
    /// Adds a range of ChannelInfos to the collection.
    /// </summary>
    public void AddRange(ICollection c)
    {
        this.InnerList.AddRange(c);
    }

    /// <summary>
    /// Retrieves a ChannelInfo from the collection by name. Throws exception if not found.
    /// </summary>
    public ChannelInfo this[string name]
    {
        get
        {
            foreach(ChannelInfo thisCI in this.List)
            {
                // Names are compared ignoring case, and the first match wins when two channels
                // share a name.
                if (thisCI.ChannelName.ToLower() == name.ToLower()) return thisCI;
            }

            // throw exception if we didn't find the channel...
            throw new ArgumentOutOfRangeException("name", name, "Channel not found.");
        }
    }

    /// <summary>
    /// Returns the index of the specified value.
    /// </summary>
    public int IndexOf(ChannelInfo value)
    {
        return List.IndexOf(value);
    }

    /// <summary>
    /// Determines if the collection contains the specified value.
    /// </summary>
    public bool Contains(ChannelInfo value)
    {
        return List.Contains(value);
    }

    //
    // Overridden CollectionBase methods.
    //
     
    protected override void OnInsert(int index, object value)
    {
        // Ensure the value at the index being set as of the ChannelInfo type...
        if (value.GetType() != typeof(ChannelInfo)) 
            throw new ArgumentException("value must be of type ChannelInfo.", "value");
    }

    protected override void OnRemove(int index, object value)
    {
        // Ensure the value at the index being set as of the ChannelInfo type...
        if (value.GetType() != typeof(ChannelInfo))
            throw new ArgumentException("value must be of type ChannelInfo.", "value");
    }

    protected override void OnSet(int index, object oldValue, object newValue) 
    {
        // Ensure the value being set is of type ChannelInfo...
        if (newValue.GetType() != typeof(ChannelInfo))
            throw new ArgumentException("value must be of type ChannelInfo.", "newValue");
    }

    protected override void OnValidate(object value) 
    {
        // Ensure the value at the index being set as of the ChannelInfo type...
        if (value.GetType() != typeof(ChannelInfo))
            throw new ArgumentException("value must be of type ChannelInfo.");
    }


}




}
