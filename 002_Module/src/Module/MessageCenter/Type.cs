namespace Module.MessageCenter
{
    /// <summary>
    /// Kind of a robot message: MessageEntity.MessageType holds one of these as an int. Each value
    /// is the index of its code range in Resources/MessageTable.
    /// </summary>
    public enum Type
    {
        Debug,
        Notfication,
        Warning,
        Error
    }
}
