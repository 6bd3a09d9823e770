/*
 * A message carries a category, a name, an optional payload and a flag that tells MessageHandler
 * to stop broadcasting once a processor reports it handled.
 */
namespace SkySonde_Processor.Messaging
{
    public class Message
    {
        public MessageCategory MessageCategoryValue { get; protected set; }
        public string MessageName { get; protected set; }
        /// <summary>
        /// When false, SendMessage passes the message to every registered processor even after one
        /// has handled it.
        /// </summary>
        public bool DoneWhenProcessed { get; protected set; }

        /// <summary>
        /// This is the only property that can be set after construction, so a payload can be
        /// attached later.
        /// </summary>
        public object MessageData { get; set; }

        // Constructors
        public Message(MessageCategory messageCategory, string messageName)
        {
            MessageCategoryValue = messageCategory;
            MessageName = messageName;
            DoneWhenProcessed = false;
            MessageData = null;
        }

        /// <summary>
        /// The payload starts null, as in the shorter constructor.
        /// </summary>
        public Message(MessageCategory messageCategory, string messageName, bool doneWhenHandled)
        {
            MessageCategoryValue = messageCategory;
            MessageName = messageName;
            DoneWhenProcessed = doneWhenHandled;
            MessageData = null;
        }

        public Message(MessageCategory messageCategory, string messageName, bool doneWhenHandled, object messageData)
        {
            MessageCategoryValue = messageCategory;
            MessageName = messageName;
            DoneWhenProcessed = doneWhenHandled;
            MessageData = messageData;
        }
    }
}
