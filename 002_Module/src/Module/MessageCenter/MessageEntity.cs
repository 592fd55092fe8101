using System.Collections.Generic;
using COMMON;

namespace Module.MessageCenter
{
    /// <summary>
    /// One robot message, read from its 32-bit ID: bits 16-31 are the module (a device number of the
    /// working-device list) and the low 16 bits the message code. The code's range in the message
    /// table gives the message type.
    /// </summary>
    public class MessageEntity
    {
        /// <summary>
        /// Code ranges (first, last) of the message table, one per Type in Type order.
        /// </summary>
        public static List<MyTuple<int, int>> scopeValues = new List<MyTuple<int, int>>();

        public string MessageId { get; private set; }

        public int ModuleId { get; private set; }

        public int MessageCode { get; private set; }

        /// <summary>
        /// A Type as int; -1 when no range of the table holds the code.
        /// </summary>
        public int MessageType { get; private set; }

        /// <summary>
        /// The text for the message ID in the current language.
        /// </summary>
        public string Description { get; private set; }

        public MessageEntity(int id)
        {
            MessageId = "0x" + id.ToString("X8");
            ModuleId = (id >> 16) & 0xFFFF;
            MessageCode = id & 0xFFFF;
            MessageType = -1;
            for (int i = 0; i < scopeValues.Count; i++)
            {
                if (MessageCode >= scopeValues[i].Item1 && MessageCode <= scopeValues[i].Item2)
                {
                    MessageType = i;
                    break;
                }
            }
            Description = Languages.GetTextByKey(MessageId);
        }
    }
}
