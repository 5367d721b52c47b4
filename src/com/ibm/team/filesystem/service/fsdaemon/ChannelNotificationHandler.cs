namespace com.ibm.team.filesystem.service.fsdaemon {
    /// <summary>
    /// Callback used to notify listeners of an underlying event.
    /// </summary>
    /// <param name="sender">The object that is producing the event</param>
    /// <param name="msg">Out of band information from the sender</param>
    public delegate void ChannelNotificationHandler(object sender, NotificationEventArgs msg);
}
