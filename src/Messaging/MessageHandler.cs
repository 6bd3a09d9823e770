/*
 * A single shared handler keeps an ordered list of message processors and broadcasts each sent
 * message to them in registration order. A message whose DoneWhenProcessed flag is set stops at
 * the first processor that returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SkySonde_Processor.Messaging
{
    public sealed class MessageHandler
    {
        /// <summary>
        /// Created once during type initialization, so every caller gets the same list.
        /// </summary>
        private static readonly MessageHandler instance = new MessageHandler();
        private List<IMessageProcessor> messageProcessorList = new List<IMessageProcessor>();

        #region Constructors
        private MessageHandler() { }
        #endregion

        #region Properties
        public static MessageHandler Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion

        #region Public Methods
        public void RegisterMessageProcessor(IMessageProcessor messageProcessor)
        {
            // Contains uses equality, so registering the same processor twice keeps only one
            // entry.
            if (!messageProcessorList.Contains(messageProcessor))
            {
                messageProcessorList.Add(messageProcessor);
            }
        }

        public void ClearMessageProcessorList()
        {
            messageProcessorList.Clear();
        }

        public void SendMessage(Message message)
        {
            bool handled = false;

            // Registering or clearing processors from inside ProcessMessage changes the list
            // during this foreach, and List throws when that happens.
            foreach (IMessageProcessor messageProcessor in messageProcessorList)
            {
                // With A returning false, B returning true and C still to come, handled becomes
                // true at B and stays true afterward.
                handled = handled | messageProcessor.ProcessMessage(message);
                // If the flag is set, C is skipped; otherwise C still receives the message.
                if (message.DoneWhenProcessed & handled)
                {
                    break;
                }
            }
        }
        #endregion
    }
}
